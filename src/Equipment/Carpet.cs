/*
 * A movable floor item with its own id and a state of None, Fixed or PickUp. Init must run first:
 * it caches the transform that Move uses, resets position and rotation, and stores the renderer's
 * starting shared material, which Fix restores. Move maps a 2D offset onto the ground plane, x to
 * x and y to z.
 */
using UnityEngine;
using CommonBratalia;

namespace Equipment {
	public class Carpet : MonoBehaviour {
		Transform mTran;
		public Transform MTran => mTran;

		public enum State {
			None,
			Fixed,
			PickUp
		}

		public State CurState { get; private set; }

		[SerializeField] private MeshRenderer mRenderer;
		private Material matDefault;

		int id;
		public int Id => id;

		public void Init(int id) {
			mTran = transform;
			mTran.position = Vector3.zero;
			mTran.rotation = Quaternion.identity;

			this.id = id;
			matDefault = mRenderer.sharedMaterial;
		}

		public void SetMaterial(Material mat) {
			// The shared material is compared, since reading .material would make a new copy.
			if (mRenderer.sharedMaterial == mat)
				return;
			mRenderer.material = mat;
		}

		void setDefaultMat() {
			mRenderer.material = matDefault;
		}

		public void Move(Vector2 addVector) {
			Vector3 addVec3;
			addVec3.x = addVector.x;
			addVec3.y = 0f;
			addVec3.z = addVector.y;

			mTran.position += addVec3;
		}

		public void PickUp() {
			// PickUp only changes the state and leaves the material unchanged; Fix also restores
			// the default material.
			CurState = State.PickUp;
		}

		public void Fix() {
			CurState = State.Fixed;
			setDefaultMat();
		}
	}
}
