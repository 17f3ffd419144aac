/*
 * Picks random points on the ground plane around a centre. The y value is kept from the centre,
 * and only x and z are offset.
 */
using UnityEngine;

namespace CommonBratalia
{
    /// <summary>
    /// 3D空間のベクトル計算
    /// </summary>
    public class VectorManager3D : SingletonBase<VectorManager3D>
    {
        /// <summary>
        /// centerを中心とした半径radius以内の、地面(XZ平面)上のランダムな位置
        /// </summary>
        public Vector3 RandomLocationXZ(Vector3 center, float radius)
        {
            return RandomLocationXZwithMin(center, 0f, radius);
        }

        /// <summary>
        /// centerからの距離がmin以上max以下の、地面(XZ平面)上のランダムな位置
        /// </summary>
        public Vector3 RandomLocationXZwithMin(Vector3 center, float min, float max)
        {
            // The angle is drawn between 0 and 2π and the distance uniformly between min and max,
            // so points fall more densely per area near the inner radius. For example, centre
            // (0,5,0), angle 0 and distance 3 give (3,5,0).
            var rm = RandomManager.Instance;
            float angle = rm.FloatRandomRange(0f, Mathf.PI * 2f);
            float distance = rm.FloatRandomRange(min, max);
            return new Vector3(center.x + Mathf.Cos(angle) * distance, center.y, center.z + Mathf.Sin(angle) * distance);
        }
    }
}
