/*
 * Fades fadeImage's alpha linearly over the given time and then calls the callback. Only one fade
 * runs at a time. The image is switched on when each fade starts and switched off only after an
 * opening fade ends.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CommonBratalia
{
    /// <summary>
    /// 全画面フェード。フェードが終わってからコールバックを呼ぶ
    /// </summary>
    public class FadeManager : SingletonMonoBehaviour<FadeManager>
    {
        [SerializeField] private Image fadeImage;

        private Coroutine fadeRoutine;

        /// <summary>
        /// 黒から画面を開ける
        /// </summary>
        public void Open(Action cb, float time)
        {
            fade(1f, 0f, time, cb);
        }

        /// <summary>
        /// 画面を黒で閉じる
        /// </summary>
        public void Close(Action cb, float time)
        {
            fade(0f, 1f, time, cb);
        }

        private void fade(float from, float to, float time, Action cb)
        {
            // A new fade stops the one already running, so the earlier fade's callback is never
            // called.
            if (fadeRoutine != null)
            {
                StopCoroutine(fadeRoutine);
            }
            fadeImage.gameObject.SetActive(true);
            fadeRoutine = StartCoroutine(corFade(from, to, time, cb));
        }

        private IEnumerator corFade(float from, float to, float time, Action cb)
        {
            float elapsed = 0f;
            // When time is zero or less, the loop is skipped. The alpha then goes straight to its
            // target and the callback runs inside the fade call itself.
            while (elapsed < time)
            {
                // Elapsed time is added after the yield, so the first frame shows the from value.
                // For example, with time 0.5 and elapsed 0.25, opening gives alpha 0.5.
                setAlpha(Mathf.Lerp(from, to, elapsed / time));
                yield return null;
                elapsed += Time.deltaTime;
            }
            setAlpha(to);

            // 開き終わったら画面を覆わない
            if (to == 0f)
            {
                fadeImage.gameObject.SetActive(false);
            }

            if (cb != null)
            {
                cb();
            }
        }

        private void setAlpha(float alpha)
        {
            Color color = fadeImage.color;
            color.a = alpha;
            fadeImage.color = color;
        }
    }
}
