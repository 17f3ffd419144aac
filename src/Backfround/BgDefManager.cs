/*
 * Sets up the background once, at Start: it asks OneDayTimeManager whether it is day and applies
 * the matching BGM, gradient colors, light intensity and content object. Day plays its BGM at full
 * volume with light intensity 0.66; night plays its BGM at volume 0.03 with intensity 0.466.
 */
using CommonBratalia;
using UnityEngine;
using HomeScene;

namespace Backfround {
    public class BgDefManager : BgBase
    {
        [SerializeField] private GameObject dayContents;
        [SerializeField] private GameObject nightContents;

        void Start() {
            bool isDay = OneDayTimeManager.Instance.IsDay();
            if (isDay) {
                setDayContents();
            }
            else {
                setNightContents();
            }
        }

        void setDayContents() {
            SoundManager.Instance.PlayBgm(SoundBgmDefine.DayBgm,true);
            setDayGradColor();
            switchContents(true);
            LightManager.Instance.
                SetIntensity(0.66f);
        }

        void setNightContents() {
            SoundManager.Instance.PlayBgm(SoundBgmDefine.NightBgm, true, 0.03f);
            setNightGradColor();
            switchContents(false);
            LightManager.Instance.
                SetIntensity(0.466f);
        }

        /// <summary>
        /// The two content objects are always toggled opposite to each other, so exactly one of
        /// them is active.
        /// </summary>
        void switchContents(bool isDay) {
            dayContents.SetActive(isDay);
            nightContents.SetActive(!isDay);
        }
    }
}
