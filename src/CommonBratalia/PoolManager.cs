/*
 * Builds one Pool per configured PoolSetting and hands out pooled objects by type. Init starts a
 * coroutine that pre-creates countPreInit objects per pool, one per frame, calls the callback when
 * done, and then starts a loop that trims surplus inactive objects every checkSpan seconds.
 * GetPooledObject reuses an inactive object, or else creates one while the pool is under countMax.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace CommonBratalia
{
    /// <summary>
    /// オブジェクトプーリング管理
    /// </summary>
    public class PoolManager : MonoBehaviour
    {
        [Serializable]
        public class PoolSetting
        {
            public PoolDefine.PooledObjType pooledObjType;

            public GameObject pooledPrefab;

            /// <summary>
            /// Objects created up front; also the floor that the trim loop never goes below.
            /// </summary>
            public int countPreInit;

            /// <summary>
            /// -1 removes the cap; otherwise GetPooledObject creates objects only while the pool
            /// holds fewer than this.
            /// </summary>
            public int countMax;

            public string parentName;
        }
        [SerializeField]
        List<PoolSetting> poolSettings;

        private List<Pool> poolList = new List<Pool>();

        [SerializeField]
        float checkSpan = 1f;

        public void Init(Action cb)
        {
            StartCoroutine(initRoutine(cb));
        }

        private IEnumerator initRoutine( Action cb )
        {
            foreach (var poolSetting in this.poolSettings)
            {
                var pool = new Pool();
                pool.Init(poolSetting.pooledObjType, poolSetting.countPreInit, poolSetting.countMax, poolSetting.parentName);
                poolList.Add(pool);

                for (int cnt = 0; cnt < poolSetting.countPreInit; cnt++)
                {
                    var g = Instantiate(poolSetting.pooledPrefab);
                    pool.Add(g);
                    // Yielding after each instance spreads creation over frames, so a pool of 20
                    // takes 20 frames.
                    yield return  null;

                }
            }

            // The callback runs only after every pool is filled; before that, the pool for a type
            // may not exist yet.
            cb();
            yield return null ;

            StartCoroutine(checkPoolRoutine());
        }

        /// <summary>
        /// プーリングしてるオブジェクトを返す
        ///  引数はpooledObjType。どのオブジェクトを返すか指定。
        /// </summary>
        /// <param name="pooledObjType"></param>
        /// <returns></returns>
        public GameObject GetPooledObject(PoolDefine.PooledObjType pooledObjType)
        {
            Pool pool = poolList.Find(p => p.pooledObjType == pooledObjType);
            GameObject gameObject = pool.GetGameObject();
            if (gameObject != null)
            {
                return gameObject;
            }

            PoolSetting poolSetting = poolSettings.Find(ps => ps.pooledObjType == pooledObjType);

            if( poolSetting.countMax == -1 ){
                var g = Instantiate(poolSetting.pooledPrefab);

                pool.Add(g);
                return g;
            }

            // The count includes both active and inactive objects: countMax 5 with 5 objects all
            // in use gives null with a warning.
            if (pool.GetObjCountInPool() < poolSetting.countMax)
            {
                var g = Instantiate(poolSetting.pooledPrefab);
                pool.Add(g);
                return g;
            }

            Debug.LogWarning("許容を超えた数のオブジェクトを生成しようとしています。");
            return null;
        }

        /// <summary>
        /// 定期的にプールをチェックし、余っている分を削除
        /// </summary>
        /// <returns>The pool routine.</returns>
        private IEnumerator checkPoolRoutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(checkSpan);

                foreach (var poolSetting in this.poolSettings)
                {
                    Pool pool = poolList.Find( p => p.pooledObjType == poolSetting.pooledObjType );

                    // Each pass removes at most one inactive object per pool, and only while the
                    // pool is larger than countPreInit: an idle pool of 6 with countPreInit 3
                    // shrinks to 3 over three passes.
                    if( pool.GetObjCountInPool() <= poolSetting.countPreInit ){
                        continue;
                    }

                    GameObject gameObject = pool.GetGameObject();
                    if (gameObject != null)
                    {
                        pool.Remove(gameObject);
                        Destroy( gameObject);
                        yield return null;
                    }
                }
            }
        }
    }
}
