/*
 * A meal dropped into the home. Init resets a pooled object's layer and physics and shows it.
 * Collisions then switch it to the meal layer when it lands on the field, or hide it when it
 * reaches the bottom plane.
 */
using UnityEngine;

namespace HomeScene
{
    // あげるごはん
    public class Meal : MonoBehaviour
    {
        private Transform mTransform;
        // 落下物
        private Rigidbody rigidBody;
        private int defaultLayer;

        // ごはん初期化
        public void Init()
        {
            // The transform and layer are cached only on the first Init, so defaultLayer is the
            // layer from before any landing.
            if (mTransform == null)
            {
                mTransform = this.gameObject.transform;
                defaultLayer = this.gameObject.layer;
            }
            // A reused meal falls on its own layer again, not the landed one.
            this.gameObject.layer = defaultLayer;
            if (rigidBody == null)
            {
                rigidBody = this.gameObject.GetComponent<Rigidbody>();
            }
            // Rigidbodyの速度を0で固定
            rigidBody.velocity = Vector3.zero;
            // 回転速度を0で固定
            rigidBody.angularVelocity = Vector3.zero;
            // 回転を固定
            rigidBody.freezeRotation = true;
            // ごはんをactive
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Both tags are checked on every contact, and a contact can match at most one of them.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.tag == HomeSetting.TagField)
            {
                // ごはんレイヤーを少し高めの壁とヒットしないように。
                this.gameObject.layer = (int)HomeSetting.ObjectLayer.Meal;
            }

            // 範囲外に出たもの
            if (collision.gameObject.tag == HomeSetting.TagBottomPlane)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
