/*
 * Shows a title image chosen by the current language and fades it out before destroying itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CommonBratalia;

namespace HomeScene {
    public class Title : MonoBehaviour {
		[SerializeField] private Image image;
		[SerializeField] private Sprite[] sprites;

		void Start () {
			IngameTextManager.Language lang = IngameTextManager.Instance.CurrSettingLanguage();
			// The sprites array is indexed by the Language enum value, so it must follow the
			// enum's order.
			image.sprite = sprites[ (int) lang ];
		}

		public void StartFadeout() {
			StartCoroutine( corFadeout() );
		}

		/// <summary>
		/// フェードアウト
		/// </summary>
		private IEnumerator corFadeout() {
			float dur = 1f;
			const float endAlpha = 0f;
            // For a starting alpha of 1, deltaAlpha is -1/60, so about 60 steps of 1/60 s fade it
            // over roughly one second.
            float diffAlpha = endAlpha - image.color.a;
			float coefDiv = 60f;
            float div = dur * coefDiv;
            float deltaAlpha = diffAlpha / div;
			var wait = new WaitForSeconds( 1f / coefDiv );

			var setColor = image.color;

			var isDone = false;
			while ( !isDone ) {
				if ( setColor.a <= endAlpha ) {
					isDone = true;
				}
				setColor.a += deltaAlpha;
				image.color = setColor;
			
				yield return wait;
			}

			setColor.a = endAlpha;
			image.color = setColor;

			// Destroys the object once faded, so StartFadeout works only once per instance.
			Destroy( gameObject );

		}
    }
}
