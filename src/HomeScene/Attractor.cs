/*
 * Moves a marker that starts hidden. MoveBegin puts it on the Attractor layer, Move follows the
 * given point with y held at 0, and MoveEnd returns it to the Default layer and lifts it to y 2.
 */
using UnityEngine;

namespace HomeScene
{
	/// <summary>
	/// アトラクター
	/// </summary>
	public class Attractor : MonoBehaviour
	{
		private Transform mTran;

		private MeshRenderer meshRenderer;

		//移動用
		private Vector3 moveVec = Vector3.zero;

		public void Init()
		{
			mTran = transform;

			meshRenderer = GetComponent<MeshRenderer>();
			// Init must run before any other call, because it caches the transform and the
			// renderer that the other methods use.
			meshRenderer.enabled = false;
		}

		/// <summary>
		/// レンダー可視化
		/// </summary>
		public void RenderEnable(bool isEnable)
		{
			meshRenderer.enabled = isEnable;
		}

		/// <summary>
		/// 移動
		/// </summary>
		public void MoveBegin(Vector3 pos)
		{
			gameObject.layer = (int)HomeSetting.ObjectLayer.Attractor;
			move(pos);
		}

		/// <summary>
		/// 移動
		/// </summary>
		public void Move(Vector3 pos)
		{
			move(pos);
		}

		void move(Vector3 pos)
		{
			moveVec.x = pos.x;
			moveVec.y = 0;
			moveVec.z = pos.z;
			mTran.position = moveVec;
		}

		/// <summary>
		/// 移動
		/// </summary>
		public void MoveEnd()
		{
			gameObject.layer = (int)HomeSetting.ObjectLayer.Default;
			moveVec.x = mTran.position.x;
			moveVec.y = 2f;
			moveVec.z = mTran.position.z;
			mTran.position = moveVec;
		}
	}
}
