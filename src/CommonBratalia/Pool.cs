/*
 * Keeps a list of GameObjects of one PooledObjType under a shared parent object found by name. Add
 * parks an object inactive at a hidden spot, and GetGameObject hands out the first inactive one,
 * so an object counts as free exactly while it is inactive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CommonBratalia
{
    public class Pool
    {
        public PoolDefine.PooledObjType pooledObjType { get; private set; }
        string parentName;

        private List<GameObject> list = new List<GameObject>();
        private readonly Vector3 hideLoc = new Vector3(-99, -99, -99);
        public void Init(PoolDefine.PooledObjType pooledObjType, int countPreInit, int countMax, string parentName)
        {
            this.pooledObjType = pooledObjType;
            this.parentName = parentName;
            // An empty parent with that name is made only if GameObject.Find, which sees active
            // objects only, returns nothing.
            if (GameObject.Find(parentName) == null)
            {
                GameObject parentObj = new GameObject();
                parentObj.name = parentName;
            }
        }

        public void Add(GameObject gameObject)
        {
            Transform trans = gameObject.transform;
            trans.SetParent(GameObject.Find(parentName).transform);
            gameObject.SetActive(false);
            trans.position = hideLoc;
            list.Add(gameObject);
        }

        public void Remove(GameObject gameObject)
        {
            // Only drops the list entry; the object is neither destroyed nor moved.
            list.Remove(gameObject);
        }

        /// <summary>
        /// 非アクティブのオブジェクトを返す
        /// </summary>
        /// <returns></returns>
        public GameObject GetGameObject()
        {
            // Searches in insertion order. The caller must activate the result, or the next call
            // returns the same object; null means every pooled object is in use.
            foreach (GameObject go in list)
            {
                if (!go.activeSelf)
                {
                    return go;
                }
            }
            return null;
        }

        public int GetObjCountInPool()
        {
            return list.Count;
        }
    }

}
