/*
 * Shows an emotion sprite over a penguin, makes it bounce, and hides it after a while. ShowEmotion
 * stops any running display and picks the sprite and flip rules, then starts two coroutines.
 * corEmotion scales the sprite through the requested number of bounces, waits the display time,
 * and calls HideEmotion. corPosCheck runs alongside it every 0.1 s and moves the sprite to the
 * side anchor that matches the body's facing. Init must run first, because it caches the sprite
 * transform.
 */
using System.Collections;
using UnityEngine;

namespace HomeScene
{
    /// <summary>
    /// ペンギンの気持ちを表現する
    /// </summary>
    public class PenguinEmotion : MonoBehaviour
    {
        /// <summary>表示する感情スプライト</summary>
        [SerializeField]
        SpriteRenderer emotionSpriteRen;
        /// <summary>
        /// Cached from emotionSpriteRen in Init; it is null before Init runs.
        /// </summary>
        Transform spriteTran;
        /// <summary>感情表示位置用 右・左の順</summary>
        [SerializeField]
        Transform[] trans;//0:right,1:left
        /// <summary>体本体のトランスフォーム</summary>
        [SerializeField]
        Transform bodyTran;

        /// <summary>感情アニメーションのコルーチン</summary>
        Coroutine emotionRoutine;
        /// <summary>
        /// Kept so that ShowEmotion and HideEmotion can stop the position loop along with the
        /// animation.
        /// </summary>
        Coroutine posCheckRoutine;

        /// <summary>今感情を表示しているか?</summary>
        bool isDisplay;

        /// <summary>残り表示時間</summary>
        float[] RemainSecs = new float[] { 1f, 2f, 6.6f };

        /// <summary>弾む時の大きさ乗率</summary>
        float[] BoundScaleMags = new float[] { 0.01f, 0.001f };

        /// <summary>弾み大きさ</summary>
        Vector3 scaleVec = new Vector3(1, 1, 1);

        /// <summary>
        /// 画像反転させるか?
        /// シャイと睡眠は反転させず、それ以外はさせる
        /// </summary>
        bool isFlip;

        /// <summary>横位置変更</summary>
        /// <remarks>
        /// 睡眠の時は吹き出しの位置を左右逆にする
        /// </remarks>
        bool isSideChange;

        /// <summary>位置チェック用の待機モノ</summary>
        WaitForSeconds posCheckWait = new WaitForSeconds(0.1f);

        /// <summary>
        /// 体弾み速度
        /// </summary>
        public enum BoundSpeed
        {
            Normal,
            Slow,
        }

        public enum DispPos
        {
            Right,
            Left,
        }

        public enum DispTime
        {
            Short,
            Mid,
            Long,
        }

        public enum Type
        {
            Like,
            AwareNormal,
            Question,
            Shy,
            Sad,
            Sleep,
            Angry,
            AwareDouble,
            Happy,
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            spriteTran = emotionSpriteRen.transform;
            setActive(false);
        }

        /// <summary>
        /// 感情スプライトを表示する
        /// </summary>
        public void ShowEmotion(Type emoType, int boundCnt = 1, DispTime dispTime = DispTime.Short, BoundSpeed boundSpeed = BoundSpeed.Normal)
        {
            // A new emotion replaces the current one instead of running alongside it.
            if (isDisplay && emotionRoutine != null) { StopCoroutine(emotionRoutine); }
            if (posCheckRoutine != null) { StopCoroutine(posCheckRoutine); }
            isDisplay = true;

            var sprite = PenguinEmotionBase.Instance.GetSprite(emoType);

            emotionSpriteRen.sprite = sprite;

            emotionSpriteRen.flipX = false;

            if (emoType == Type.Shy || emoType == Type.Sleep)
            {
                isFlip = false;
            }
            else
            {
                isFlip = true;
            }

            // Only Sleep swaps the bubble to the opposite side.
            isSideChange = emoType == Type.Sleep;

            // Starts at the right anchor; corPosCheck moves it on its first pass.
            emotionSpriteRen.transform.position = trans[(int)DispPos.Right].position;
            setActive(true);

            if (emotionRoutine != null) { StopCoroutine(emotionRoutine); }
            if (posCheckRoutine != null) { StopCoroutine(posCheckRoutine); }

            emotionRoutine = StartCoroutine(corEmotion(boundCnt, dispTime, boundSpeed));
            posCheckRoutine = StartCoroutine(corPosCheck());
        }

        /// <summary>
        /// 感情アニメーション
        /// </summary>
        IEnumerator corEmotion(int boundCnt, DispTime dispTime, BoundSpeed boundSpeed)
        {
            // DispTime picks the hold time, for example Long holds 6.6 s. BoundSpeed picks the
            // growth step: 0.01 for Normal and 0.001 for Slow.
            var remainSec = RemainSecs[(int)dispTime];
            var scaleMag = BoundScaleMags[(int)boundSpeed];
            WaitForSeconds wait = new WaitForSeconds(1);

            spriteTran.localScale = Vector3.one * 0.3f;

            // Slow bounces peak lower (1.1) than Normal ones (1.4).
            var maxScale = boundSpeed == BoundSpeed.Slow ? 1.1f : 1.4f;

            // 回数分跳ねる
            for (int i = 1; i <= boundCnt; i++)
            {
                scaleVec = Vector3.one * scaleMag;
                // The step doubles each frame. Normal, from 0.3: 0.31, 0.33, 0.37, 0.45, 0.61,
                // 0.93, 1.57, so it passes 1.4 on the seventh frame.
                while (spriteTran.localScale.x < maxScale)
                {
                    yield return null;
                    spriteTran.localScale += scaleVec;
                    scaleVec += scaleVec;
                }

                while (spriteTran.localScale.x > 1)
                {
                    yield return null;
                    spriteTran.localScale -= scaleVec;
                    scaleVec -= scaleVec;
                }
                // Snaps to exactly 1 so that overshoot from the step size does not carry into the
                // next bounce.
                spriteTran.localScale = Vector3.one;

                // The one-second pause comes only between bounces, not after the last one.
                if (i != boundCnt)
                {
                    yield return wait;
                }
            }

            yield return new WaitForSeconds(remainSec);

            HideEmotion();
        }

        /// <summary>
        /// 位置変更コルーチン
        /// </summary>
        IEnumerator corPosCheck()
        {
            while (isDisplay)
            {
                // A y rotation under 180° counts as the body facing right.
                bool isBodyRight = bodyTran.rotation.eulerAngles.y < 180f;

                emotionSpriteRen.flipX = isFlip && isBodyRight;

                if (isSideChange)
                {
                    isBodyRight = !isBodyRight;
                }

                // A body facing right puts the bubble at the left anchor; isSideChange flips this
                // for Sleep.
                spriteTran.position = isBodyRight ? trans[(int)DispPos.Left].position : trans[(int)DispPos.Right].position;
                yield return posCheckWait;
            }
        }

        /// <summary>
        /// スプライトを非表示にする
        /// </summary>
        public void HideEmotion()
        {
            // Also called from corEmotion itself, so a finished animation stops the position loop
            // too.
            if (emotionRoutine != null) { StopCoroutine(emotionRoutine); }
            if (posCheckRoutine != null) { StopCoroutine(posCheckRoutine); }

            setActive(false);
            // Clearing isDisplay also ends the corPosCheck loop condition.
            isDisplay = false;
        }

        void setActive(bool isActive)
        {
            emotionSpriteRen.gameObject.SetActive(isActive);
        }
    }
}
