/*
 * Pooled droppings that reset physics on Init and can fade in through a shader alpha, like the
 * collectibles. Washed waits briefly, pushes the object away from the world origin, waits for any
 * fade-in to end, then hides it. Contact with the bottom plane also hides it unless it is still
 * fading in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HomeScene {
	public class Unchi : MonoBehaviour {
		public enum UnchiType {
			Normal,
			Gold
		}

		private Transform mTran;
		public Transform GetTran{ get { return mTran; } }

		private Rigidbody rigidBody;
		public Rigidbody GetRigidBody { get { return rigidBody; } }

		private MeshRenderer mRen;

		private bool isFadeAppearing;

		/// <summary>
		/// Cached so repeated waits don't allocate new objects.
		/// </summary>
		private WaitForSeconds waitStart = new WaitForSeconds( 0.36f );
		private WaitForSeconds waitWash = new WaitForSeconds( 1f );
		private WaitForSeconds waitFade = new WaitForSeconds( 0.6f );

		public void Init( bool isFadeAppear ) {
			if ( mTran == null ) {
				mTran = gameObject.transform;
			}

			if ( rigidBody == null ) {
				rigidBody = gameObject.GetComponent<Rigidbody>();
			}
			rigidBody.freezeRotation = true;
			rigidBody.velocity = Vector3.zero;

			gameObject.SetActive(true);

			// Looked up after the object is activated, because setAlpha below needs the renderer.
			if ( mRen == null ) {
				mRen = gameObject.GetComponent<MeshRenderer>();
			}

			if ( isFadeAppear ) {
				setAlpha( 0f );
				fadeAppear();
			} else {
				setAlpha( 1f );
			}
		}


		protected void setAlpha( float alpha ) {
			mRen.materials[0].SetFloat( "_Alpha", alpha ); 
		}

		protected void fadeAppear() {
			if ( gameObject == null || !gameObject.activeSelf ) {
				setAlpha( 1f );
				return;
			}

			StartCoroutine( corFade() );
		}

		private IEnumerator corFade() {
			isFadeAppearing = true;

			float alpha = 0f;
			// Same ramp as Product: 0.02 per frame, about 50 frames.
			float deltaA = 0.02f;  
            while ( alpha < 1f ) {
                if ( gameObject == null || !gameObject.activeSelf ) {
					Debug.LogWarning( "コルーチン中に強制終了" );
					yield break;
				}

				alpha += deltaA;
				setAlpha( alpha );

                yield return null; 
            }

			setAlpha( 1f );
			isFadeAppearing = false;
        }

		public void Washed() {
			// An inactive object can't run the wash coroutine, so it is left as it is.
			if ( gameObject == null || !gameObject.activeSelf ) {
				return;
			}

			StartCoroutine( corWash() );
		}

		private IEnumerator corWash() {
			yield return waitStart;

			Vector3 pos = rigidBody.position;
			// Pushes outward along the direction from the origin to the object; an object exactly
			// at the origin gets a zero vector and no push.
			rigidBody.AddForce( pos.normalized * 2000 );

			yield return waitWash;

			// Polls every 0.6 s until the fade-in ends, so the object is not hidden while corFade
			// still runs on it.
			while ( isFadeAppearing ) {
				yield return waitFade;
			}

			gameObject.SetActive( false );
		}

		void OnCollisionEnter( Collision collision ) {
			if ( collision.gameObject.tag == HomeSetting.TagBottomPlane ) {
				if ( isFadeAppearing ) {
					return;
				}

				gameObject.SetActive(false);
			}
		}

	}
}
