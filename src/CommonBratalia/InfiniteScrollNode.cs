using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CommonBratalia {

	/// <summary>
	/// InfiniteScrollView を使用する場合に作成
	/// スクロールを繰り返すノードの一つの挙動
	/// </summary>
	public class InfiniteScrollNode : UIBehaviour {

		private int nodeIndex = 0; //生成された固有のナンバー

		private RectTransform mRectTran;


		#region プロパティ

		/// <summary>
		/// 自身のトランスフォーム
		/// RectTransform型をキャスト変換済み
		/// </summary>
		public RectTransform RectTran {
			get {
				// Cached on first access; Unity's overloaded null check also fetches it again if
				// the cached component was destroyed.
				if (mRectTran == null) {
					mRectTran = gameObject.GetComponent<RectTransform>();
				}
				return mRectTran;
			}
		}

		#endregion

		#region メソッド

		/// <summary>
		/// 自身のアクティブ状態を切り替えます
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		public void SetActive(bool isActive) {
			// Affects the whole GameObject, so its Unity callbacks stop while the node is
			// inactive.
			gameObject.SetActive(isActive);
		}


		/// <summary>
		/// ノード生成時にのみ呼び出されます
		/// ランダムなノードの生成時のステータス決定に使用する
		/// ノードには指定が出来ないので、派生したクラスを作成して制御する
		/// </summary>
		public virtual void InitNode() {
			
		}

		/// <summary>
		/// ノードの再活性化時に呼び出されます
		/// </summary>
		/// <param name="itemIndex">Item index.</param>
		public virtual void UpdateNode(int itemIndex) {
			
		}

		#endregion

	}
}
