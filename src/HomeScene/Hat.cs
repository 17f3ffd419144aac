/*
 * Stores a hat's id and, for plane hats, re-aims the flat hat every second frame so it keeps a
 * fixed world-facing pose; dimentional hats are never re-aimed and follow their parent's rotation.
 */
using UnityEngine;

namespace HomeScene
{
    public class Hat : MonoBehaviour
    {
        private enum Type
        {
            plane = 0,
            dimentional = 1
        }

        [SerializeField] private Type type = Type.plane;

        private Transform mTran = null;
        private int id = 0;
        public int Id { get { return id; } }

        private const int billboardInterval = 2;

        /// <summary>
        /// Must run before the first Update of a plane hat, because Update reads mTran.
        /// </summary>
        public void Init(int id)
        {
            this.id = id;
            mTran = gameObject.transform;
        }

        public void InitPos()
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }

        private void Update()
        {
            if (type == Type.plane)
            {
                // Re-aims only on even frames and only while the euler angles differ from x 90, y
                // 180.
                if (Time.frameCount % billboardInterval == 0 && (mTran.rotation.eulerAngles.x != 90 || mTran.rotation.eulerAngles.y != 180))
                {
                    // Faces world -Z first, then tilts 90 degrees about the hat's own X axis.
                    mTran.LookAt(mTran.position + Vector3.back);
                    mTran.localRotation *= Quaternion.Euler(90, 0, 0);
                }
            }
        }
    }
}
