using UnityEngine;
using CommonBratalia;

namespace Common
{
    public class PenNameLabelSettingManager : SingletonBase<PenNameLabelSettingManager>
    {
        public void SaveSetting(int dispTypeIndex ) {
            SaveManager.Instance.SaveInt("key_pen_name_label_display", dispTypeIndex);
        }

        public int LoadSetting() {
            // Used when the player has never saved a display type.
            int defaultValue = (int)HomeScene.PenNameLabelManager.DispType.ShowAll;
            return SaveManager.Instance.LoadInt("key_pen_name_label_display", defaultValue);
        }
    }
}
