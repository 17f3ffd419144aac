/*
 * Shows one item slot as a button with a background chosen by item type, the item's icon and an
 * equipped mark, and on click plays a confirm sound and reports the stored number and id to a put
 * or remove callback. Init must run before SetActive or UpdateBtn, because it caches the
 * GameObject and background Image they use.
 */
using System;
using Common;
using CommonBratalia;
using UnityEngine;
using UnityEngine.UI;

namespace ItemSlotScene
{
    public class SlotButton : MonoBehaviour
    {
        [SerializeField] Button button;
        [SerializeField] GameObject mark;
        [SerializeField] Image itemImage;

        GameObject go;
        Image backImage;
        int no = 0;
        int id = 0;
        bool isEquip = false;

        public Action<int, int> cbPut;
        public Action<int, int> cbRemove;

        public void Init()
        {
            go = gameObject;
            backImage = button.GetComponent<Image>();
            // The owner must assign cbPut and cbRemove before any click.
            button.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                onButton();
            });
        }

        public void SetInteractable(bool isInteractable)
        {
            button.interactable = isInteractable;
        }

        public void SetActive(bool isActive)
        {
            go.SetActive(isActive);
        }

        public void UpdateBtn(int no, int id, bool isEquip)
        {
            this.no = no;
            this.id = id;
            this.isEquip = isEquip;

            // The item number picks both the item parameters and the background sprite, while id
            // is only passed back through the callbacks.
            var param = ItemDataBase.Instance.GetItemParam(no);
            var sprite = ItemBackDataBase.Instance.GetButtonSprite(param.type);
            backImage.sprite = sprite;
            itemImage.sprite = param.sprite;

            mark.SetActive(isEquip);

            SetActive(true);
        }

        void onButton()
        {
            if (isEquip == false)
            {
                cbPut(no, id);
            }
            else
            {
                // The flag is cleared here, so the next click calls cbPut unless UpdateBtn sets it
                // again.
                isEquip = false;
                cbRemove(no, id);
                mark.SetActive(false);
            }
        }
    }
}
