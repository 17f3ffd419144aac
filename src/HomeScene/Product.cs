/*
 * Defines a pooled, tappable collectible whose color type and coin callback are set by Init each
 * time it is handed out. Init resets the physics body, activates the object and sets a shader
 * alpha, either fully visible or faded in by a coroutine that raises alpha each frame. While that
 * fade runs, taps and contact with the bottom plane are ignored; otherwise a tap hides the object
 * and reports its type, fixed flag and position to the callback, and touching the bottom plane
 * hides it silently.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HomeScene {
	public class Product : MonoBehaviour {
		[SerializeField] private MeshRenderer mRen;
		public enum ProductType {
			Blue,
			Red,
			Purple,
			Yellow
		}

		/// <summary>
		/// Kept from Init and passed back through cbGet on touch, so the receiver can pick the coin
		/// amount.
		/// </summary>
		private ProductType myType;
		protected Transform mTran;

		private Rigidbody rigidBody;
		public Rigidbody GetRigidBody{ get{ return rigidBody; } }

		private System.Action<ProductType, bool, Vector3> cbGet;

		/// <summary>
		/// Passed back unchanged in the callback; ProductManager uses it to choose between the
		/// fixed and normal coin tables.
		/// </summary>
		private bool isFixedType;
		/// <summary>
		/// True only while corFade runs; it blocks Touched and the bottom-plane hide so a
		/// half-faded object can't be collected or lost.
		/// </summary>
		private bool isFadeAppearing;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="productType">Product type.</param>
		/// <param name="isFixedType">Is fixed type.</param>
		/// <param name="cbGet">Cb get.</param>
		/// <param name="isFadeAppear">Is fade appear.</param>
		public void Init( ProductType productType, bool isFixedType, System.Action<ProductType, bool, Vector3> cbGet, bool isFadeAppear ) {
			myType = productType;
			this.cbGet = cbGet;
			this.isFixedType = isFixedType;

			setCompsAndSetActive();

			if ( isFadeAppear ) {
				setAlpha( 0f );
				fadeAppear();
			} else {
				setAlpha( 1f );
			}
		}

		/// <summary>
		/// コンポーネント取得、アクティブ化
		/// </summary>
		protected void setCompsAndSetActive() {
			// Cached once, since pooled objects call this again on every reuse.
			if ( mTran == null ) {
				mTran = gameObject.transform;
			}

			if ( rigidBody == null ) {
				rigidBody = gameObject.GetComponent<Rigidbody>();
			}
			// Zeroing velocity clears motion left over from the object's previous use in the pool.
			rigidBody.freezeRotation = true;
			rigidBody.velocity = Vector3.zero;

			gameObject.SetActive(true);
		}

		/// <summary>
		/// マテリアル変更
		/// </summary>
		public void ChangeMat( Material mat ) {
			mRen.material = mat;
		}

		public void ChangeMatTexture( Texture tex ) {
			// A property block sets the texture per renderer without changing the shared material,
			// so pooled objects can show different textures.
			MaterialPropertyBlock property = new MaterialPropertyBlock();

			property.SetTexture( Shader.PropertyToID("_MainTex"), tex );
			mRen.SetPropertyBlock( property );
		}

		public Transform GetTran { get { return mTran; } }

		/// <summary>
		/// 触られた時のコールバック用
		/// </summary>
		public virtual void Touched() {
			if ( isFadeAppearing ) {
				Debug.LogWarning( "フェーディング中なので処理をリターンしました。" );
				return;
			}

			gameObject.SetActive(false);
			cbGet.Invoke( myType, isFixedType, mTran.position );
		}

		protected void setAlpha( float alpha ) {
			// Uses materials[0], so the shader's _Alpha property must be on the first material.
			mRen.materials[0].SetFloat( "_Alpha", alpha ); 
		}

		protected void fadeAppear() {
			// An inactive object can't start a coroutine, so it is shown fully opaque instead.
			if ( gameObject == null || !gameObject.activeSelf ) {
				setAlpha( 1f );
				return;
			}

			StartCoroutine( corFade() );
		}

		private IEnumerator corFade() {
			isFadeAppearing = true;

			float alpha = 0f;
			// Alpha starts at 0 and adds 0.02 per frame, so the fade takes about 50 frames.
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

			// Snaps to exactly 1, since repeated float additions may not land on it.
			setAlpha( 1f );
			isFadeAppearing = false;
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
