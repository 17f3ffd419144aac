/*
 * Shows a screenshot texture on a panel, optionally with an entrance animation. Init must run
 * first: it hides the panel and wires the back button to play a cancel sound, hide the panel, then
 * call cbBack if it is set.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonBratalia;
using System.Collections;

namespace Common
{
    public class ScreenShotResultUI : MonoBehaviour
    {
        [SerializeField] RawImage ssRawImage;
        [SerializeField] GameObject contents;
        [SerializeField] GameObject imageContents;
        [SerializeField] Button backButton;

        public System.Action cbBack;

        public void Init() {
            SetActive(false);

            backButton.onClick.AddListener(()=>{
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonCancel);
                SetActive(false);

                if(cbBack != null){
                    cbBack();
                }
            });
        }

        public void SetActiveContents(bool isActive){
            contents.SetActive(isActive);
        }

        public void SetActive(bool isActive) {
            gameObject.SetActive(isActive);
        }

        public void SetSSRawImage(Texture2D tex){
            ssRawImage.texture = tex;
            SetActive(true);
        }

        public void SetSSRawImageWithAnimation(Texture2D tex, System.Action cb){
            SetSSRawImage(tex);

            StartCoroutine(corDisplay(cb));
        }

        /// <summary>
        /// The back button stays hidden for the whole animation, so the panel cannot be closed
        /// early. It reappears after three seconds, and then cb runs if it is not null.
        /// </summary>
        IEnumerator corDisplay(System.Action cb){
            backButton.gameObject.SetActive(false);
            yield return null;
            
            tweenPunchScale(imageContents);
            
            yield return new WaitForSeconds(3f);

            backButton.gameObject.SetActive(true);

            if(cb != null){
                cb();
            }
        }

        /// <summary>
        /// Any running tween on obj is stopped first, so repeated calls do not stack. ScaleFrom
        /// then grows the object from scale 0.9 back to its current scale over 0.42 seconds.
        /// </summary>
        void tweenPunchScale(GameObject obj ){
            iTween.Stop(obj);

            iTweenExtention.SerialPlay(obj, 
				(iTweenAction)iTween.ScaleFrom,
				iTween.Hash("x", 0.9f, "y", 0.9f, "EaseType", iTween.EaseType.easeOutSine, "time", 0.42f)
			);
        }

    }
}
