using System;
using CommonBratalia;
using UnityEngine;
using UnityEngine.UI;

namespace HomeScene
{
    /// <summary>
    /// アイテム配置画面のボタン。帽子はペンギン選択、家具とカーペットは回転
    /// </summary>
    public class ItemPutUI : MonoBehaviour
    {
        [SerializeField] private Button cancelButton;
        [SerializeField] private Button decideButton;
        [SerializeField] private GameObject penSelectGroup;
        [SerializeField] private Button nextPenButton;
        [SerializeField] private Button prevPenButton;
        [SerializeField] private GameObject rotateGroup;
        [SerializeField] private Button rightRotButton;
        [SerializeField] private Button leftRotButton;

        public Action cbCancel;
        public Action cbDecide;
        public Action cbNextPen;
        public Action cbPrevPen;
        public Action cbRightRot;
        public Action cbLeftRot;

        /// <summary>
        /// This uses activeSelf, the object's own flag, not whether its parents are active.
        /// </summary>
        public bool IsActive { get { return gameObject.activeSelf; } }

        /// <summary>
        /// Each call adds listeners again, so calling Init twice fires every callback twice. The
        /// callbacks are not null-checked and must be assigned before any press.
        /// </summary>
        public void Init()
        {
            cancelButton.onClick.AddListener(() =>
            {
                // The sound plays before the callback runs.
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonCancel);
                cbCancel();
            });
            decideButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                cbDecide();
            });
            nextPenButton.onClick.AddListener(() => cbNextPen());
            prevPenButton.onClick.AddListener(() => cbPrevPen());
            rightRotButton.onClick.AddListener(() => cbRightRot());
            leftRotButton.onClick.AddListener(() => cbLeftRot());
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public void Setup(ItemPutManager.Mode mode)
        {
            // Hat mode shows only pen selection. Every other mode shows only rotation.
            penSelectGroup.SetActive(mode == ItemPutManager.Mode.Hat);
            rotateGroup.SetActive(mode != ItemPutManager.Mode.Hat);
            // Each setup re-enables decide, so a disabled state does not carry over from an
            // earlier placement.
            SetInteractableDecideBtn(true);
        }

        public void SetInteractableDecideBtn(bool isInteractable)
        {
            decideButton.interactable = isInteractable;
        }
    }
}
