/*
 * Kinds of pooled objects; each value keys one Pool and its PoolManager setting.
 */
using UnityEngine;

namespace CommonBratalia
{
    public class PoolDefine
    {
        public enum PooledObjType
        {
            Penguin01,
            Penguin02,
            Penguin03,
            Meal,
            Product,
            ProductSmall,
            Unchi,
        }
    }
}
