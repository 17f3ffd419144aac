using Common;
using CommonBratalia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace LanguageSelectScene
{
    /// <summary>
    /// 言語選択。IngameTextManager.Languageの並びでボタンを置き、選んだらゲームへ戻る
    /// </summary>
    public class LanguageSelectManager : MonoBehaviour
    {
        [SerializeField] private Button[] languageButtons;

        void Start()
        {
            for (int i = 0; i < languageButtons.Length; i++)
            {
                var language = (IngameTextManager.Language)i;
                languageButtons[i].onClick.AddListener(() =>
                {
                    SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                    IngameTextManager.Instance.ChangeLanguage(language);
                    SceneManager.LoadScene(SceneName.Home);
                });
            }
        }
    }
}
