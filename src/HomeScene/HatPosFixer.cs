/*
 * Shifts a hat once at Start by an inspector offset chosen from the pooled type of the nearest
 * parent Penguin.
 */
using static CommonBratalia.PoolDefine;
using UnityEngine;
using UnityEngine.UI;

namespace HomeScene
{
    public class HatPosFixer : MonoBehaviour
    {
        /// <summary>
        /// Offsets are added, not assigned, so the prefab's local position stays the base; the zero
        /// defaults mean no shift.
        /// </summary>
        [SerializeField] private Vector3 addPosEgg = new Vector3(0, 0, 0);
        [SerializeField] private Vector3 addPosChild = new Vector3(0, 0, 0);
        [SerializeField] private Vector3 addPosAdult = new Vector3(0, 0, 0);

        void Start()
        {
            var penguin = GetComponentInParent<Penguin>();
            // With no Penguin above, or any type other than the three listed, the position is left
            // unchanged.
            if (penguin != null)
            {
                switch (penguin.MyType)
                {
                    case PooledObjType.Penguin01:
                        transform.localPosition += addPosEgg;
                        break;
                    case PooledObjType.Penguin02:
                        transform.localPosition += addPosChild;
                        break;
                    case PooledObjType.Penguin03:
                        transform.localPosition += addPosAdult;
                        break;
                }
            }
        }
    }
}
