using System;
using CommonBratalia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TutorialScene
{
    /// <summary>
    /// チュートリアル。説明をページで送り、確認したら記録する
    /// </summary>
    public class TutorialManager : SceneBase
    {
        [SerializeField] private TextMeshProUGUI descriptionText;
        [SerializeField] private TextMeshProUGUI pageText;
        [SerializeField] private Button nextButton;
        [SerializeField] private Button prevButton;
        [SerializeField] private Button confirmButton;
        [SerializeField] private Button languageButton;

        public Action cbConfirm;
        public Action cbLanguage;

        private int currPage;

        public void Init()
        {
            nextButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                showPage(currPage + 1);
            });
            prevButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonCancel);
                showPage(currPage - 1);
            });
            confirmButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                SaveManager.Instance.SaveBool(SaveKeyDefine.KEY_PLAYER_CONFIRM_TUTORIAL, true);
                SetActive(false);
                if (cbConfirm != null)
                {
                    cbConfirm();
                }
            });
            languageButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                cbLanguage();
            });

            showPage(0);
        }

        private void showPage(int page)
        {
            string[] descriptions = IngameTextManager.Instance.Tutorial.Descriptions;
            currPage = Mathf.Clamp(page, 0, descriptions.Length - 1);
            descriptionText.SetText(descriptions[currPage]);
            pageText.SetText((currPage + 1) + "/" + descriptions.Length);
            prevButton.interactable = currPage > 0;
            nextButton.interactable = currPage < descriptions.Length - 1;
        }
    }
}
