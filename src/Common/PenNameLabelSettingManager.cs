using UnityEngine;
using CommonBratalia;

namespace Common
{
    /// <summary>
    /// Stores and reads the pen name label display mode as an int index. ShowAll is used when
    /// nothing has been saved.
    /// </summary>
    public class PenNameLabelSettingManager : SingletonBase<PenNameLabelSettingManager>
    {
        public void SaveSetting(int dispTypeIndex ) {
            SaveManager.Instance.SaveInt(SaveKeyDefine.KEY_PEN_NAME_LABEL_DISPLAY, dispTypeIndex);
        }

        public int LoadSetting() {
            int defaultValue = (int)HomeScene.PenNameLabelManager.DispType.ShowAll;
            return SaveManager.Instance.LoadInt(SaveKeyDefine.KEY_PEN_NAME_LABEL_DISPLAY, defaultValue);
        }
    }
}
