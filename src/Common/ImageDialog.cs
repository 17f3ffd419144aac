/*
 * Shows an image with a title and description, fades it in and out on its CanvasGroup, then hides
 * the object and runs an optional callback. Show must run on this component because the coroutine
 * drives the whole sequence.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using CommonBratalia;
using System;

namespace Common
{
    public class ImageDialog : MonoBehaviour
    {

        [SerializeField]
        private TextMeshProUGUI titleText;

        [SerializeField]
        private TextMeshProUGUI descriptionText;

        [SerializeField]
        private Image image;

        [SerializeField]
        private CanvasGroup canvasGroup;    //背景CanvasのGroup

        public void Init() {
            setActive(false);
        }

        public void Show(Sprite sprite, string titleTxt, string descriptionTxt, float delay = 0f, Action cb = null)
        {
            canvasGroup.alpha = 0f;
            image.sprite = sprite;
            titleText.SetText(titleTxt);
            descriptionText.SetText( descriptionTxt);
            // The object is activated before StartCoroutine, because Unity cannot start a
            // coroutine on an inactive GameObject.
            setActive(true);
            StartCoroutine(corShow(delay, cb));
        }

        IEnumerator corShow(float delay, Action cb = null) {
            yield return new WaitForSeconds(delay);
            // Each frame adds 0.05, so a fade takes about 20 frames. Speed therefore depends on
            // frame rate, not on time.
            while (canvasGroup.alpha < 1f)
            {
                canvasGroup.alpha += 0.05f;
                yield return null;
            }
            // Full opacity is held for 2 seconds before the fade out starts.
            yield return new WaitForSeconds(2.0f);

            while (canvasGroup.alpha > 0f)
            {
                canvasGroup.alpha -= 0.05f;
                yield return null;
            }
            // Forced to exactly 0 so the next Show begins from a known value.
            canvasGroup.alpha = 0f;
            setActive(false);

            if(cb != null) {
                cb();
            }
        }

        private void setActive(bool isActive) {
            gameObject.SetActive(isActive);
        }
    }
}
