/*
 * A small collectible that reuses Product's physics reset and fade-in but has no color type,
 * reporting only its position when tapped.
 */
using UnityEngine;

namespace HomeScene {
	public class ProductSmall : Product {
		private System.Action<Vector3> cbGet;

		/// <summary>
		/// Hides the base Init; it never sets a type or fixed flag and keeps its own position-only
		/// callback.
		/// </summary>
		public void Init( System.Action<Vector3> cbGet, bool isFadeAppear ) {
			this.cbGet = cbGet;

			setCompsAndSetActive();

			if ( isFadeAppear ) {
				setAlpha( 0f );
				fadeAppear();
			} else {
				setAlpha( 1f );
			}
		}

		/// <summary>
		/// 触られた時のコールバック用
		/// </summary>
		public override void Touched() {
			gameObject.SetActive(false);
			cbGet.Invoke( mTran.position );
		}
	}
}
