/*
 * Drops meals from a pool at random spots and charges normal coins for them, saving after a delay.
 * CreateMeal places a pooled meal at a random x and z between -15 and 15, at height 20. It charges
 * one coin while money is above the fixed meal cost, and starts a three-second save timer unless
 * one is already running, so quick drops share a single save.
 */
using Common;
using CommonBratalia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HomeScene
{

    // あげるごはんマネージャー
    // プールを介してごはんの生成を制御する
    public class MealManager : MonoBehaviour
    {
        private PoolManager poolMan;

        // initialize
        public void Init(PoolManager poolMan)
        {
            this.poolMan = poolMan;
        }

        public void CreateMeal()
        {
            var obj = poolMan.GetPooledObject(PoolDefine.PooledObjType.Meal);
            // When the pool has nothing to give, no meal appears and no coin is charged.
            if (obj == null)
            {
                return;
            }
            var meal = obj.GetComponent<Meal>();

            obj.transform.position = new Vector3(RandomManager.Instance.FloatRandomRange(-15f, 15f), 20f, RandomManager.Instance.FloatRandomRange(-15f, 15f));
            // ノーマルコイン消費
            var money = MoneyManager.Instance;
            if (money.CurrNormalMoney.Value > HomeSetting.FixNormalCoinMealCost)
            {
                money.SubNormalMoney(1, false);
                if (!isRunningSaveWaitRoutine)
                {
                    if (saveWaitRoutine != null)
                    {
                        StopCoroutine(saveWaitRoutine);
                    }
                    saveWaitRoutine = StartCoroutine(corWaitSave());
                }
            }

            meal.Init();
        }

        /// <summary>
        /// Keeps the timer from restarting, so coins spent during the wait are covered by the save
        /// already pending.
        /// </summary>
        bool isRunningSaveWaitRoutine = false;
        Coroutine saveWaitRoutine;
        IEnumerator corWaitSave()
        {
            isRunningSaveWaitRoutine = true;
            yield return new WaitForSeconds(3f);
            save();
            isRunningSaveWaitRoutine = false;
        }

        private void save()
        {
            SaveManager.Instance.Save();
            Debug.Log("所持金セーブ ノーマルコイン: " + MoneyManager.Instance.CurrNormalMoney.Value + "枚");
        }

    }


}
