/*
 * Turns the first touch from MultiPlatformTouchUtils into virtual hooks for each phase, plus
 * double-tap, long-press and drag-delta detection, for subclasses to override. Each frame, Update
 * first advances the double-tap window, even with no touch down. It then dispatches the touch
 * phase, updates deltaPos, and only after that runs the long-press check, which reads the deltaPos
 * just computed.
 */
using UnityEngine;

namespace CommonBratalia 
{
    public class TouchManager : MonoBehaviour
    {
        Vector3 prevTouchPos;

        bool isDoubleTapCheck;
        /// <summary>
        /// Seconds since the first tap opened the double-tap window; the window closes once this
        /// reaches 0.3.
        /// </summary>
        float doubleTapCheckSec;
        const float DoubleTapSecond = 0.3f;

        bool isLongTouchCheck;
        float longTouchCheckSec;
        const float LongTouchSecond = 0.78f;
        /// <summary>
        /// Measured in touch-position units; a per-frame movement larger than 3 cancels the long
        /// press.
        /// </summary>
        const float LongTouchPermitDelta = 3f;

        /// <summary>
        /// This event is raised only on Moved frames, with the movement since the previous tracked
        /// position.
        /// </summary>
        public event System.Action<Vector2> cbGetDeltaPos;
        Vector3 deltaPos = Vector3.zero;

        void Update()
        {
            // ダブルタップ判定時間の計測
            if (isDoubleTapCheck)
            {
                doubleTapCheckSec += Time.deltaTime;
            }

            // Example: a second Began arriving 0.2 s after the first tap fires OnDoubleTap; at
            // 0.35 s the window has already closed here, so that tap opens a new window instead.
            if (isDoubleTapCheck && doubleTapCheckSec >= DoubleTapSecond)
            {
                isDoubleTapCheck = false;
            }

            // タッチされていない
            if (MultiPlatformTouchUtils.touchCount == 0)
            {
                return;
            }

            var touchInfo = MultiPlatformTouchUtils.GetTouchWithGUI(0);
            var touchPos = MultiPlatformTouchUtils.GetTouchPosition(0);

            // 1本指が触れた
            if (touchInfo == TouchInfo.Began)
            {
                OnOneTouchBegan(touchPos);

                checkDoubleTap(touchPos);
            }

            // 1本指が触れたまま移動中
            if (touchInfo == TouchInfo.Moved)
            {
                OnOneTouchMoved(touchPos);
            }

            // 1本指が触れたが動きがない
            if (touchInfo == TouchInfo.Stationary)
            {
                OnOneTouchStayed(touchPos);
            }

            // 1本指が触れていたのが離れた
            if (touchInfo == TouchInfo.Ended)
            {
                OnOneTouchEnded(touchPos);
            }

            // 1本指が触れていたが中断された
            if (touchInfo == TouchInfo.Canceled)
            {
                OnOneTouchCanceled(touchPos);
            }

            //移動量計測
            checkDeltaPos(touchInfo, touchPos);

            //長押しタッチの計測
            checkLongTouch(touchInfo, touchPos);
        }

        void checkDoubleTap(Vector3 touchPos)
        {
            if (isDoubleTapCheck == false)
            {
                //ダブルタップ判定開始
                isDoubleTapCheck = true;
                doubleTapCheckSec = 0f;
            }
            else if (isDoubleTapCheck && 
                doubleTapCheckSec < DoubleTapSecond)
            {
                //ダブルタップ判定中に指が触れた場合
                //判定成功
                isDoubleTapCheck = false;
                OnDoubleTap(touchPos);
            }
        }

        void checkDeltaPos(TouchInfo info, Vector3 touchPos)
        {
            // deltaPos is measured with or without a subscriber, since the long press reads it.
            if (info == TouchInfo.Moved)
            {
                // This is the movement since the last frame that reported Began, Moved or
                // Stationary; Ended and Canceled frames leave prevTouchPos unchanged.
                deltaPos = touchPos - prevTouchPos;
                if (cbGetDeltaPos != null)
                {
                    cbGetDeltaPos(deltaPos);
                }
                prevTouchPos = touchPos;
            }
            else if (info == TouchInfo.Began || 
                    info == TouchInfo.Stationary)
            {
                // Began and Stationary set deltaPos to zero, so the long-press check sees no
                // movement on those frames.
                deltaPos = Vector3.zero;
                prevTouchPos = touchPos;
            }
        }

        void checkLongTouch(TouchInfo info, Vector3 touchPos)
        {
            // Every new touch restarts the long-press timer from zero, and a Began frame adds no
            // time.
            if (info == TouchInfo.Began)
            {
                // 長押し判定開始
                isLongTouchCheck = true;
                longTouchCheckSec = 0f;
                return;
            }

            if (isLongTouchCheck == false)
            {
                return;
            }

            if (info == TouchInfo.Ended || info == TouchInfo.Canceled)
            {
                isLongTouchCheck = false;
                return;
            }

            // Example: a Moved frame with delta magnitude 5 cancels the long press; magnitude 2
            // counts as still and adds its frame time; exactly 3 neither cancels nor adds time.
            if (deltaPos.magnitude > LongTouchPermitDelta)
            {
                //ちゃんと静止してないので、ストップ
                isLongTouchCheck = false;
                return;
            }

            if (info == TouchInfo.Stationary) {
                longTouchCheckSec += Time.deltaTime;
            }
            else if (info == TouchInfo.Moved &&
                    deltaPos.magnitude < LongTouchPermitDelta)
            {
                //あんまり動いていないので、静止してるのと同じ扱い
                longTouchCheckSec += Time.deltaTime;
            }

            // After more than 0.78 s of accumulated still time, the press fires once, and the
            // check stays off until the next Began.
            if (longTouchCheckSec > LongTouchSecond)
            {
                //長押し成立
                isLongTouchCheck = false;
                OnLongTouchBegin(touchPos);
            }
        }

        protected virtual void OnOneTouchBegan(Vector3 touchPos)
        {
        }

        protected virtual void OnOneTouchMoved(Vector3 touchPos)
        {
        }

        protected virtual void OnOneTouchStayed(Vector3 touchPos)
        {
        }

        protected virtual void OnOneTouchEnded(Vector3 touchPos)
        {
        }

        protected virtual void OnOneTouchCanceled(Vector3 touchPos)
        {
        }

        protected virtual void OnDoubleTap(Vector3 touchPos)
        {
        }

        protected virtual void OnLongTouchBegin(Vector3 touchPos)
        {
        }
    }
}
