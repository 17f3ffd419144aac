/*
 * Provides the in-game texts for the chosen language through a lazily created shared instance.
 * That instance is built by reading the saved language, picking the matching YAML text asset under
 * Resources, and deserializing it into a new IngameTextManager whose properties hold the text
 * groups. ChangeLanguage replaces the shared instance and saves the choice, so later reads of
 * Instance return the new language.
 */
using System.IO;
using UnityEngine;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace CommonBratalia
{
    public class IngameTextManager
    {
        private static IngameTextManager instance;
        public static IngameTextManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // Created on first access, so the save data must be readable by then, because
                    // the language is loaded from it.
                    instance = createWithSetting();
                }
                return instance;
            }
        }

        public IngameText.ItemShopText ItemShop { get; private set; }
        public IngameText.DialogText Dialog { get; private set; }
        public IngameText.SSShareSNSText SSShareSNS { get; private set; }
        public IngameText.TutorialText Tutorial { get; private set; }
        public IngameText.CreditText Credit { get; private set; }


        private static IngameTextManager createWithSetting()
        {
            Language language = loadSettingLanguage();

            return createWithSetting(language);
        }

        private static IngameTextManager createWithSetting(Language language)
        {
            switch (language)
            {
                case Language.Japanese:
                    {
                        return create(FilePathJP);
                    }
                case Language.Chinese:
                    {
                        return create(FilePathCh);
                    }
                case Language.English:
                    {
                        return create(FilePathEn);
                    }
                // Reached when the saved int matches no enum value, since casting an int to an
                // enum never fails; English text is used then.
                default:
                    {
                        Debug.LogError("本来通るはずのない処理");
                        return create(FilePathEn);
                    }
            }
        }

        private static Language loadSettingLanguage()
        {
            // 0 is the default when nothing is saved, and it casts to Japanese.
            var lang = SaveManager.Instance.LoadInt(SaveKeyDefine.KEY_SETTING_LANGUAGE, 0);
            Debug.Log("言語設定ロード: " + (Language)lang);
            return (Language)lang;
        }

        public void ChangeLanguage(Language language)
        {
            // Only the shared instance is replaced; the object this is called on, and any
            // reference kept from earlier, still holds the old text.
            instance = createWithSetting(language);
            saveSettingLanguage(language);
        }


        private static IngameTextManager create(string filePath)
        {
            TextAsset ta = Resources.Load(filePath) as TextAsset;
            var input = new StringReader(ta.text);
            var builder = new DeserializerBuilder();

            // No naming convention is set, so YAML keys are matched to property names as they are
            // written.
            var deserializer = builder.Build();

            return deserializer.Deserialize<IngameTextManager>(input);
        }

        /// <summary>
        /// Paths are relative to a Resources folder and carry no file extension, as Resources.Load
        /// expects.
        /// </summary>
        private static readonly string FilePathJP = "Yamls/IngameTextJP";
        private static readonly string FilePathCh = "Yamls/IngameTextCh";
        private static readonly string FilePathEn = "Yamls/IngameTextEn";

        public enum Language
        {
            Japanese,
            Chinese,
            English
        }

        /// <summary>
        /// Reads the saved setting, not the language of the loaded instance; the two match after
        /// ChangeLanguage because it saves at once.
        /// </summary>
        public Language CurrSettingLanguage()
        {
            var lang = SaveManager.Instance.LoadInt(SaveKeyDefine.KEY_SETTING_LANGUAGE, 0);
            return (Language)lang;
        }

        private void saveSettingLanguage(Language language)
        {
            Debug.Log("言語設定セーブ: " + language);
            SaveManager.Instance.SaveInt(SaveKeyDefine.KEY_SETTING_LANGUAGE, (int)language);
        }
    }
}
