/*
 * Drives the advert-reward button: Init wires the click, and SetInteractable switches between a
 * live state (enabled colour, wobbling image, pulsing mark) and a waiting state. While the time
 * label is shown, Update blinks the colon and refreshes the hours/minutes countdown to the time
 * set through SetCanPushDate. The countdown stays blank until that date is set.
 */
using CommonBratalia;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    public class AdPresentUI : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private Image presentImage;
        [SerializeField] private GameObject cmMark;
        [SerializeField] private GameObject timeLabel;
        [SerializeField] private TMPro.TextMeshProUGUI timeText;
        [SerializeField] private GameObject coron;
        /// <summary>
        /// Indexed by PresentImageColorType, so it needs at least two entries: enabled colour
        /// first, disabled colour second.
        /// </summary>
        [SerializeField] private Color[] presentImageColors;
        [SerializeField] private GameObject errorMark;

        private enum PresentImageColorType
        {
            Enable = 0,
            Disable = 1,
        }

        private static iTweenAction ws;
        private static iTweenAction wt;
        /// <summary>
        /// MaxValue means no date has been set yet, and updateCanPushTimeRemain skips its work
        /// until then.
        /// </summary>
        private DateTime canPushDateTime = DateTime.MaxValue;

        public void Init(Action cb)
        {
            // The button disables itself before invoking cb, so further clicks are ignored until
            // someone calls SetInteractable(true).
            this.button.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                this.SetInteractable(false);
                cb();
            });

            // The button starts hidden-error and non-interactable until the caller decides it is
            // available.
            SetActiveErrorMark(false);
            SetInteractable(false);
        }

        public void SetCanPushDate(DateTime dt)
        {
            // Adding a minute makes the truncated minute count read as rounded up: 89.5 real
            // minutes left is stored as 90.5, which shows as "01 30".
            canPushDateTime = dt.AddMinutes(1);

            updateCanPushTimeRemain();
        }

        private void Update()
        {
            // Nothing animates or refreshes while the countdown label is hidden.
            if (!this.timeLabel.activeSelf)
            {
                return;
            }

            // The colon is a separate object and flips every 60 frames, about once a second at 60
            // fps.
            if (Time.frameCount % 60 == 0)
            {
                this.coron.SetActive(!this.coron.activeSelf);
            }

            // 1秒に一回
            if (Time.frameCount % 60 * 60 == 0)
            {
                updateCanPushTimeRemain();
            }
        }

        private void updateCanPushTimeRemain()
        {
            if (canPushDateTime == DateTime.MaxValue)
            {
                return;
            }

            // The difference is truncated to whole minutes, then split, for example 135 into hours
            // 2 and minutes 15, shown as "02 15".
            int totalMinutes = (int)((canPushDateTime - TimeManager.Instance.Now()).TotalMinutes);
            int minutes = (totalMinutes % 60);
            int hours = (totalMinutes / 60);

            this.timeText.SetText(string.Format("{0:D2} {1:D2}", hours, minutes));
        }

        public void SetActive(bool isActive)
        {
            this.gameObject.SetActive(isActive);
        }

        public void SetInteractable(bool isInteractable)
        {
            this.button.interactable = isInteractable;
            this.setEnablePresentImage(isInteractable);
            this.setActiveCmMark(isInteractable);
            // Enabling hides the countdown, but disabling leaves the label as it was, so the
            // caller shows it separately.
            if (isInteractable)
            {
                this.SetActiveTimeLabel(false);
            }
        }

        private void setActiveCmMark(bool isActive)
        {
            this.cmMark.SetActive(isActive);

            if (isActive)
            {
                this.tweenScaleRepeat(this.cmMark);
            }
            else
            {
                iTween.Stop(this.cmMark);
            }
        }

        private void setEnablePresentImage(bool isEnable)
        {
            this.presentImage.color = isEnable ? this.presentImageColors[(int)PresentImageColorType.Enable] : this.presentImageColors[(int)PresentImageColorType.Disable];

            if (isEnable)
            {
                this.tweenRotateRepeat(this.presentImage.gameObject);
            }
            else
            {
                iTween.Stop(this.presentImage.gameObject);
                // A stopped punch rotation can leave the image tilted, so the rotation is reset to
                // upright.
                this.presentImage.transform.rotation = Quaternion.identity;
            }
        }

        public void SetActiveTimeLabel(bool isActive)
        {
            this.timeLabel.SetActive(isActive);
        }

        public void SetActiveErrorMark(bool isActive)
        {
            this.errorMark.SetActive(isActive);
        }

        private void tweenScaleRepeat(GameObject obj)
        {
            // Stopping first keeps repeated calls from stacking a second tween on the same object.
            iTween.Stop(obj);
            // Scales down to 0.8 over 0.78 seconds and back, ping-ponging without end.
            obj.SerialPlay((iTweenAction)iTween.ScaleTo, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.78f, "EaseType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
        }

        private void tweenRotateRepeat(GameObject obj)
        {
            iTween.Stop(obj);
            // Punches the z rotation by 22 over 1.3 seconds and restarts the punch in a loop.
            obj.SerialPlay((iTweenAction)iTween.PunchRotation, iTween.Hash("z", 22, "time", 1.3f, "loopType", iTween.LoopType.loop));
        }
    }
}
