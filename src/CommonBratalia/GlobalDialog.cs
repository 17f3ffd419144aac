/*
 * Shows a single canvas in one of two layouts: confirmGroup with OK and close, or selectGroup with
 * yes and no. display stores the two callbacks, and Awake wires OK and yes to the first one and
 * close and no to the second. Only the latest pair is kept, so a second Display call before any
 * press replaces the earlier callbacks.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CommonBratalia
{
    /// <summary>
    /// 共通ダイアログ。画像と本文に、OK・閉じるボタン（または2択ボタン）
    /// どのボタンもダイアログを閉じてからコールバックを呼ぶ
    /// </summary>
    public class GlobalDialog : SingletonMonoBehaviour<GlobalDialog>
    {
        /// <summary>
        /// Default look for the dialog image: white at 200 by 200. The sprite-only overload uses
        /// these defaults.
        /// </summary>
        [Serializable]
        public class ImageElement
        {
            public Sprite sprite;
            public Color color = Color.white;
            public Vector2 size = new Vector2(200, 200);
        }

        [SerializeField] private GameObject canvas;
        [SerializeField] private Image image;
        [SerializeField] private TextMeshProUGUI mainText;
        [SerializeField] private GameObject confirmGroup;
        [SerializeField] private Button okButton;
        [SerializeField] private TextMeshProUGUI okText;
        [SerializeField] private Button closeButton;
        [SerializeField] private GameObject selectGroup;
        [SerializeField] private Button yesButton;
        [SerializeField] private TextMeshProUGUI yesText;
        [SerializeField] private Button noButton;
        [SerializeField] private TextMeshProUGUI noText;

        private Action cbFirst;
        private Action cbSecond;

        /// <summary>
        /// The listeners read cbFirst and cbSecond when a button is clicked, not when they are
        /// added, so they always use the callbacks from the latest display. The canvas starts
        /// hidden.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            okButton.onClick.AddListener(() => close(cbFirst));
            yesButton.onClick.AddListener(() => close(cbFirst));
            closeButton.onClick.AddListener(() => close(cbSecond));
            noButton.onClick.AddListener(() => close(cbSecond));
            canvas.SetActive(false);
        }

        public void DisplayConfirmDialog(Sprite sprite, string main, string okBtnText, Action cbOk, Action cbClose)
        {
            var elem = new ImageElement();
            elem.sprite = sprite;
            DisplayConfirmDialog(elem, main, okBtnText, cbOk, cbClose);
        }

        /// <summary>
        /// The layout and callbacks are set first, and then the OK label.
        /// </summary>
        public void DisplayConfirmDialog(ImageElement imageElement, string main, string okBtnText, Action cbOk, Action cbClose)
        {
            display(imageElement, main, cbOk, cbClose, true);
            okText.SetText(okBtnText);
        }

        public void DisplaySelectDialog(ImageElement imageElement, string main, string yesBtnText, string noBtnText, Action cbYes, Action cbNo)
        {
            display(imageElement, main, cbYes, cbNo, false);
            yesText.SetText(yesBtnText);
            noText.SetText(noBtnText);
        }

        /// <summary>
        /// Shows or hides the canvas without touching the stored callbacks.
        /// </summary>
        public void SetActiveCanvas(bool isActive)
        {
            canvas.SetActive(isActive);
        }

        private void display(ImageElement imageElement, string main, Action cbFirst, Action cbSecond, bool isConfirm)
        {
            this.cbFirst = cbFirst;
            this.cbSecond = cbSecond;
            image.sprite = imageElement.sprite;
            image.color = imageElement.color;
            image.GetComponent<RectTransform>().sizeDelta = imageElement.size;
            mainText.SetText(main);
            confirmGroup.SetActive(isConfirm);
            selectGroup.SetActive(!isConfirm);
            canvas.SetActive(true);
        }

        /// <summary>
        /// The canvas is hidden before the callback runs, so a callback that opens another dialog
        /// leaves it visible.
        /// </summary>
        private void close(Action cb)
        {
            canvas.SetActive(false);
            if (cb != null)
            {
                cb();
            }
        }
    }
}
