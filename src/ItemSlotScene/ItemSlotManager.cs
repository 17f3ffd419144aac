using System;
using System.Collections.Generic;
using CommonBratalia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ItemSlotScene
{
    /// <summary>
    /// アイテムボックス。所持アイテムをページごとにスロットボタンで並べる
    /// </summary>
    public class ItemSlotManager : SceneBase
    {
        private const int SlotCountPerPage = 12;

        [SerializeField] private SlotButton slotButtonPrefab;
        [SerializeField] private Transform slotParent;
        [SerializeField] private Button boxBackButton;
        [SerializeField] private Button nextPageButton;
        [SerializeField] private Button prevPageButton;
        [SerializeField] private TextMeshProUGUI pageText;

        public event Action cbBackBtn;
        public Action<int, int> cbPut;
        public Action<int, int> cbRemove;

        private List<SlotButton> slotButtons = new List<SlotButton>();

        public int CurrPage { get; private set; }

        public void Init()
        {
            for (int i = 0; i < SlotCountPerPage; i++)
            {
                SlotButton slot = Instantiate(slotButtonPrefab);
                slot.transform.SetParent(slotParent, false);
                slot.name = "slot" + i;
                slot.Init();
                slot.cbPut = (no, id) => cbPut(no, id);
                slot.cbRemove = (no, id) => cbRemove(no, id);
                slotButtons.Add(slot);
            }

            boxBackButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonCancel);
                cbBackBtn();
            });
            nextPageButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                UpdateBtns(CurrPage + 1);
            });
            prevPageButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                UpdateBtns(CurrPage - 1);
            });

            UpdateBtns(0);
        }

        /// <summary>
        /// 指定ページの所持アイテムでボタンを更新する。装備中のものには印
        /// </summary>
        public void UpdateBtns(int page)
        {
            var items = ItemDataListManager.Instance.ItemList;
            int pageCount = Math.Max(1, (items.Count + SlotCountPerPage - 1) / SlotCountPerPage);
            CurrPage = Mathf.Clamp(page, 0, pageCount - 1);

            for (int i = 0; i < slotButtons.Count; i++)
            {
                int index = CurrPage * SlotCountPerPage + i;
                if (index < items.Count)
                {
                    ItemData item = items[index];
                    slotButtons[i].UpdateBtn(item.No, item.Id, item.State == (int)ItemDataManager.State.Equip);
                }
                else
                {
                    slotButtons[i].SetActive(false);
                }
            }

            prevPageButton.interactable = CurrPage > 0;
            nextPageButton.interactable = CurrPage < pageCount - 1;
            pageText.SetText((CurrPage + 1) + "/" + pageCount);
        }

        public void SetInteractableSlotBtns(bool isInteractable)
        {
            foreach (var slot in slotButtons)
            {
                slot.SetInteractable(isInteractable);
            }
        }
    }
}
