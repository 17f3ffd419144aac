/*
 * Connects HomeTouchManager's long-touch begin, move and end callbacks to the single Attractor, so
 * one long press moves it.
 */
using UnityEngine;

namespace HomeScene
{
	/// <summary>
	/// アトラクタ管理マネージャ
	/// </summary>
	public class AttractorManager : MonoBehaviour
	{
		[SerializeField]
		private Attractor attractor;

		public void Init()
		{
			attractor.Init();

			HomeTouchManager htm = HomeTouchManager.Instance;

			// Plain assignment replaces any callbacks set earlier on these three fields.
			htm.cbLongTouchBegin = OnBeginAttract;
			htm.cbLongTouchMove = OnMoveAttract;
			htm.cbLongTouchEnd = OnEndAttract;
		}

		public void OnBeginAttract(Vector3 pos)
		{
			attractor.MoveBegin(pos);
		}

		public void OnMoveAttract(Vector3 pos)
		{
			attractor.Move(pos);
		}

		public void OnEndAttract()
		{
			attractor.MoveEnd();
		}
	}
}
