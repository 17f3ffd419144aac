/*
 * Works out a penguin's life stage and whether it is dead from the time elapsed since a stored
 * timestamp. It uses the durations in the penguin's DNA element, which are in minutes and are
 * converted to seconds with HomeSetting.SecsPerMin. IsDeath and IsDeathByHungry decide whether a
 * saved or living penguin is dead. GetPenguinType picks the pooled prefab for the current age, and
 * GetChangeFormDurSec gives the end of each stage counted from birth.
 */
using System;
using UnityEngine;

namespace HomeScene
{
    /// <summary>
    /// ペン共通ユーティリティ
    /// </summary>
    public class PenguinUtil : MonoBehaviour
    {
        /// <summary>
        /// Dead when the minutes passed exceed DurationToDie or, failing that, when the seconds
        /// passed exceed the same limit converted to seconds; the second test checks the limit at
        /// second granularity.
        /// </summary>
        public bool IsDeath(DateTime createdTime, PenguinDnaElement dnaElement)
        {
            int min = CommonBratalia.TimeManager.Instance.DiffMinutes(createdTime);

            if (min > dnaElement.DurationToDie)
            {
                return true;
            }

            int sec = CommonBratalia.TimeManager.Instance.DiffSeconds(createdTime);

            if (sec > dnaElement.DurationToDie * HomeSetting.SecsPerMin)
            {
                return true;
            }

            return false;
        }

        public bool IsDeathByHungry(DateTime mealGetTime)
        {
            int day = CommonBratalia.TimeManager.Instance.DiffDays(mealGetTime);

            // The test is strictly greater, so exactly HomeSetting.Day7 days since the last meal
            // still counts as alive.
            return day > HomeSetting.Day7;
        }

        /// <summary>
        /// 生誕日時と現在時刻から、現在の形のペンギンのタイプを返す
        /// </summary>
        /// <param name="createdTime">生誕日時</param>
        /// <param name="dnaElement">ペンギンDNA</param>
        /// <returns></returns>
        public CommonBratalia.PoolDefine.PooledObjType GetPenguinType(DateTime createdTime, PenguinDnaElement dnaElement)
        {
            int sec = CommonBratalia.TimeManager.Instance.DiffSeconds(createdTime);
            sec += 1;    // ペンギンprefabスポーン時間を換算

            // Adult is tested first, so an age past both limits gives Penguin03. With
            // DurationToChild 2 and DurationToAdult 10, an age between the two limits gives
            // Penguin02.
            if (sec > dnaElement.DurationToAdult * HomeSetting.SecsPerMin)
            {
                return CommonBratalia.PoolDefine.PooledObjType.Penguin03;
            }
            if (sec > dnaElement.DurationToChild * HomeSetting.SecsPerMin)
            {
                return CommonBratalia.PoolDefine.PooledObjType.Penguin02;
            }

            return CommonBratalia.PoolDefine.PooledObjType.Penguin01;

        }

        /// <summary>
        /// 現在のtypeから次のtypeに移行する時間（秒）を返す
        /// 成体の場合は、死ぬ時間（秒）を返す
        /// </summary>
        /// <param name="nowType"></param>
        /// <param name="dnaElement"></param>
        /// <returns></returns>
        public float GetChangeFormDurSec(CommonBratalia.PoolDefine.PooledObjType nowType, PenguinDnaElement dnaElement)
        {
            // Each value is the stage's end counted from birth, not the time left in the stage.
            switch (nowType)
            {
                case CommonBratalia.PoolDefine.PooledObjType.Penguin01:
                    return dnaElement.DurationToChild * HomeSetting.SecsPerMin;
                case CommonBratalia.PoolDefine.PooledObjType.Penguin02:
                    return dnaElement.DurationToAdult * HomeSetting.SecsPerMin;
                case CommonBratalia.PoolDefine.PooledObjType.Penguin03:
                    return dnaElement.DurationToDie * HomeSetting.SecsPerMin;
                default:
                    Debug.LogWarning("引数エラー");
                    break;
            }

            // -1 signals a type that is not a penguin stage.
            return -1.0f;
        }
    }
}
