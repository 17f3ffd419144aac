using UnityEngine;

namespace Equipment
{
	/// <summary>
	/// 装備家具のオブジェクトコンポーネント
	/// </summary>
	public class Furniture : MonoBehaviour
	{
		/// <summary>
		/// ステート
		/// </summary>
		public enum State
		{
			None,	//指定無し
			Fixed,	//固定
			PickUp,		//ピックアップ
		}

		protected Transform mTran;

		[SerializeField]
		protected Transform colTran;

		[SerializeField]
		protected MeshRenderer mRenderer;

		[SerializeField]
		private BoxCollider boxCollider;
		[SerializeField]
		private CapsuleCollider capsuleCollider;
		[SerializeField]
		private SphereCollider sphereCollider;

		protected Material matDefault;

		private Vector3 halfExtent;

		protected int id;

		public Transform MTran { get { return mTran; } }

		public State CurState { get; private set; }

		/// <summary>
		/// Holds 0 until Init assigns it.
		/// </summary>
		public int Id
		{
			get
			{
				return id;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public virtual void Init(int id)
		{
			mTran = transform;

			//変な角度で登場するのを防ぐ
			mTran.position = Vector3.zero;
			mTran.rotation = Quaternion.identity;

			// Adds a new Rigidbody on each call, so Init should run only once per object.
			Rigidbody rb = colTran.gameObject.AddComponent<Rigidbody>();
			rb.isKinematic = true;

			// Only the first collider that is set is used, in the order box, capsule, sphere. The
			// same order is kept in colliderIsTrigger and CheckCollision.
			if (boxCollider != null)
			{
				// 箱の大きさを求める
				// Rotation is reset while the extents are read, because bounds are world-aligned.
				// A rotated box would give an oversized half extent.
				Quaternion rot = colTran.rotation;
				colTran.rotation = Quaternion.identity;

				halfExtent = boxCollider.bounds.extents;

				colTran.rotation = rot;
			}

			this.id = id;

			//元の色を取得
			matDefault = mRenderer.sharedMaterial;
		}

		/// <summary>
		/// マテリアルを渡す
		/// </summary>
		public void SetMaterial(Material mat)
		{
			//同じものなら返す
			if (mRenderer.sharedMaterial == mat)
				return;

			mRenderer.material = mat;
		}

		/// <summary>
		/// マテリアルを初期状態に戻す
		/// </summary>
		void setDefaultMat()
		{
			mRenderer.material = matDefault;
		}

		/// <summary>
		/// 家具の移動
		/// </summary>
		public void Move(Vector2 addVector)
		{
			Vector3 vec;
			vec.x = addVector.x;
			vec.y = 0;
			// The 2D input maps onto the floor plane. Its y becomes world z, and the height never
			// changes.
			vec.z = addVector.y;
			mTran.position += vec;
		}

		/// <summary>
		/// 家具のピックアップ
		/// </summary>
		public void PickUp()
		{
			colliderIsTrigger(true);
			// Colliders become triggers before checks run, so the QueryTriggerInteraction.Ignore
			// box query skips this object itself.
			CurState = State.PickUp;
		}

		/// <summary>
		/// 家具の固定
		/// </summary>
		public void Fix()
		{
			CurState = State.Fixed;
			colliderIsTrigger(false);
			// Fixing always restores the material saved in Init, undoing any highlight set through
			// SetMaterial.
			setDefaultMat();
		}

		/// <summary>
		/// コライダーのトリガー設定
		/// </summary>
		protected virtual void colliderIsTrigger(bool isTrigger)
		{
			//ボックスコライダー
			if (boxCollider != null)
			{
				boxCollider.isTrigger = isTrigger;
			}
			//カプセルコライダー
			else if (capsuleCollider != null)
			{
				capsuleCollider.isTrigger = isTrigger;
			}
			//スフィアコライダー
			else if (sphereCollider != null)
			{
				sphereCollider.isTrigger = isTrigger;
			}
		}

		/// <summary>
		/// 他の家具と衝突しているかどうかチェック
		/// 衝突してたらtrue
		/// </summary>
		public virtual bool CheckCollision()
		{
			if (CurState != State.PickUp)
			{
				Debug.LogError("ピックアップされてなかよ");
			}

			int layermask = 1280;

			bool isHit = false;

			//ボックスコライダー
			if (boxCollider != null)
			{
				isHit = checkBox(layermask);
			}
			//カプセルコライダー
			else if (capsuleCollider != null)
			{
				isHit = checkCapsule(layermask);
			}
			//スフィアコライダー
			else if (sphereCollider != null)
			{
				isHit = checkSphere(layermask);
			}

			return isHit;
		}

		/// <summary>
		/// ボックスコリジョンの衝突チェック
		/// </summary>
		bool checkBox(int layermask)
		{
			return Physics.CheckBox(colTran.TransformPoint(boxCollider.center), halfExtent, colTran.rotation, layermask, QueryTriggerInteraction.Ignore);
		}

		/// <summary>
		/// カプセルコリジョンの衝突チェック
		/// </summary>
		bool checkCapsule(int layermask)
		{
			// The end points are the centres of the rounded caps, half the height less the radius
			// from the centre along local up, and the radius is scaled as the collider's is.
			// Triggers are ignored, as in the box check, so the picked-up piece skips itself.
			return Physics.CheckCapsule(
				colTran.TransformPoint(capsuleCollider.center - (Vector3.up * (capsuleCollider.height / 2.0f - capsuleCollider.radius))),
				colTran.TransformPoint(capsuleCollider.center + (Vector3.up * (capsuleCollider.height / 2.0f - capsuleCollider.radius))),
				capsuleCollider.radius * Mathf.Max(Mathf.Abs(colTran.lossyScale.x), Mathf.Abs(colTran.lossyScale.z)),
				layermask, QueryTriggerInteraction.Ignore);
		}

		/// <summary>
		/// スフィアコリジョンの衝突チェック
		/// </summary>
		bool checkSphere(int layermask)
		{
			return Physics.CheckSphere(
				colTran.TransformPoint(sphereCollider.center),
				sphereCollider.radius * Mathf.Max(Mathf.Abs(colTran.lossyScale.x), Mathf.Abs(colTran.lossyScale.y), Mathf.Abs(colTran.lossyScale.z)),
				layermask, QueryTriggerInteraction.Ignore);
		}
	}
}
