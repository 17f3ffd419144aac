/*
 * Shows a prompt with default text, a placeholder and a length limit. OK hides the canvas and
 * passes the field's current text to cbDecide, and cancel hides it and calls cbCancel. Both
 * callbacks are called without null checks, so Display needs non-null callbacks before either
 * button is pressed.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CommonBratalia
{
    /// <summary>
    /// 文字入力ダイアログ。入力はmaxLength文字まで
    /// </summary>
    public class GlobalTextEditDialog : SingletonMonoBehaviour<GlobalTextEditDialog>
    {
        [SerializeField] private GameObject canvas;
        [SerializeField] private TextMeshProUGUI mainText;
        [SerializeField] private TMP_InputField inputField;
        [SerializeField] private TextMeshProUGUI placeHolderText;
        [SerializeField] private Button textOkButton;
        [SerializeField] private TextMeshProUGUI textOkText;
        [SerializeField] private Button textCancelButton;

        private Action<string> cbDecide;
        private Action cbCancel;

        protected override void Awake()
        {
            base.Awake();
            textOkButton.onClick.AddListener(() =>
            {
                canvas.SetActive(false);
                cbDecide(inputField.text);
            });
            textCancelButton.onClick.AddListener(() =>
            {
                canvas.SetActive(false);
                cbCancel();
            });
            canvas.SetActive(false);
        }

        public void Display(string main, string okText, string defaultText, string placeHolder, int maxLength, Action<string> cbDecide, Action cbCancel)
        {
            this.cbDecide = cbDecide;
            this.cbCancel = cbCancel;
            mainText.SetText(main);
            textOkText.SetText(okText);
            placeHolderText.SetText(placeHolder);
            // In TMP_InputField a characterLimit of 0 means no limit.
            inputField.characterLimit = maxLength;
            inputField.text = defaultText;
            canvas.SetActive(true);
        }

        public void SetActiveCanvas(bool isActive)
        {
            canvas.SetActive(isActive);
        }
    }
}
