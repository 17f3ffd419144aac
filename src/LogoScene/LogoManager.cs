using System.Collections;
using Common;
using CommonBratalia;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LogoScene
{
    /// <summary>
    /// 最初のシーン。初回起動時のみ端末の言語に合わせ、ロゴを見せてからホームへ
    /// </summary>
    public class LogoManager : MonoBehaviour
    {
        private const float DisplaySec = 1.5f;

        void Start()
        {
            setLanguageFirstTime();
            StartCoroutine(corLoadHome());
        }

        private void setLanguageFirstTime()
        {
            var save = SaveManager.Instance;
            if (save.HasKey(SaveKeyDefine.KEY_IS_DONE_SET_LANGUAGE))
            {
                return;
            }
            IngameTextManager.Instance.ChangeLanguage(deviceLanguage());
            save.SaveBool(SaveKeyDefine.KEY_IS_DONE_SET_LANGUAGE, true);
        }

        private static IngameTextManager.Language deviceLanguage()
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Japanese:
                    return IngameTextManager.Language.Japanese;
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    return IngameTextManager.Language.Chinese;
                default:
                    return IngameTextManager.Language.English;
            }
        }

        private IEnumerator corLoadHome()
        {
            yield return new WaitForSeconds(DisplaySec);
            SceneManager.LoadScene(SceneName.Home);
        }
    }
}
