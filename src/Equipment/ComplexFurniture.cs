/*
 * Furniture made of several box colliders. Init records each box's unrotated half extents, and
 * CheckCollision tests each box at its current world pose against the layer mask, stopping at the
 * first overlap. Init replaces the base Init, so the base halfExtent stays unset.
 */
using UnityEngine;

namespace Equipment
{
	/// <summary>
	/// 複雑な箱
	/// </summary>
	public class ComplexFurniture : Furniture
	{
		[SerializeField]
		private BoxCollider[] boxColliders;

		private Vector3[] halfExtents;

		public override void Init(int id)
		{
			mTran = transform;

			//変な角度で登場するのを防ぐ
			mTran.position = Vector3.zero;
			mTran.rotation = Quaternion.identity;

			Rigidbody rb = colTran.gameObject.AddComponent<Rigidbody>();
			rb.isKinematic = true;

			// 箱の大きさを求める
			halfExtents = new Vector3[boxColliders.Length];

			Quaternion rot = colTran.rotation;
			// Bounds are world-aligned, so rotation is cleared while reading and then restored; a
			// 1×1 box turned 45° would read about 0.71 instead of 0.5.
			colTran.rotation = Quaternion.identity;

			for (int i = 0; i < boxColliders.Length; ++i)
			{
				halfExtents[i] = boxColliders[i].bounds.extents;
			}

			colTran.rotation = rot;

			this.id = id;

			//元の色を取得
			matDefault = mRenderer.sharedMaterial;
		}

		/// <summary>
		/// コライダーのトリガー設定
		/// </summary>
		protected override void colliderIsTrigger(bool isTrigger)
		{
			for (int i = 0; i < boxColliders.Length; ++i)
			{
				boxColliders[i].isTrigger = isTrigger;
			}
		}

		/// <summary>
		/// 他の家具と衝突しているかどうかチェック
		/// 衝突してたらtrue
		/// </summary>
		public override bool CheckCollision()
		{
			if (CurState != State.PickUp)
			{
				Debug.LogError("ピックアップされてなかよ");
			}

			int layermask = 1280;

			bool isHit = false;

			for (int i = 0; i < boxColliders.Length; ++i)
			{
				// Triggers are ignored, so the picked-up piece, whose boxes are set to triggers,
				// does not hit itself.
				isHit = Physics.CheckBox(colTran.TransformPoint(boxColliders[i].center), halfExtents[i], colTran.rotation, layermask, QueryTriggerInteraction.Ignore);
				if (isHit)
				{
					break;
				}
			}

			return isHit;
		}
	}
}
