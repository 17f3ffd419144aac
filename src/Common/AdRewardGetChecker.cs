/*
 * Limits how often the ad reward button can be pressed each day. It keeps a daily press count and
 * the last press time in SaveManager storage. SaveUserGetAdReward records a press. CanPushBtn
 * first clears the count when the stored date is not today, then compares the count with the
 * limit. CanPushDateTime uses the count to pick a wait from waitMins and adds it to the last press
 * time. The day-rollover reset happens only in CanPushBtn, so CanPushDateTime reads whatever count
 * is stored.
 */
using UnityEngine;
using System;
using CommonBratalia;

namespace Common
{
    /// <summary>
    /// 広告動画リワードボタンタップ可能チェッカー
    /// </summary>
    public class AdRewardGetChecker
    {
        private static AdRewardGetChecker instance;
        /// <summary>
        /// Created lazily on first access. init has to run before any check, because maxGetCount
        /// stays zero until then.
        /// </summary>
        public static AdRewardGetChecker Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AdRewardGetChecker();
                    instance.init();
                }
                return instance;
            }
        }

        private int maxGetCount;
        /// <summary>
        /// Minutes to wait after the last recorded press, indexed by the day's count. The array
        /// length is also the daily limit of nine presses. Example: with a count of 4, the next
        /// press opens 5 minutes after the last one.
        /// </summary>
        private readonly int[] waitMins = new int[] {
            0,
            1,
            1,
            2,
            5,
            13,
            55,
            144,
           233
        };
        private void init() {
            maxGetCount = waitMins.Length;
        }

        /// <summary>
        /// ユーザーが上限動画を受け取ったのが今
        /// </summary>
        public void SaveUserGetAdReward()
        {
            var save = SaveManager.Instance;
            var time = TimeManager.Instance;
            int count = save.LoadInt(SaveKeyDefine.KEY_AD_REWARD_GET_COUNT_ONEDAY, 0);
            // With a stored date and a nonzero count, a press on a new day sets the count to 0
            // instead of adding one. With no stored date, or a zero count, the press adds one.
            if(IsSavedLastDate() && count > 0) {
                if (getSavedDate() != time.Now().Date)
                {
                    count = 0;
                }
                else {
                    ++count;
                }
            }
            else{
                ++count;
            }
            // The full time of day is stored, not just the date, because CanPushDateTime adds
            // minutes to it.
            string dateTimeStr = time.ToStringForSave(time.Now());
            save.SetInt(SaveKeyDefine.KEY_AD_REWARD_GET_COUNT_ONEDAY, count);
            save.SaveString(SaveKeyDefine.KEY_AD_REWARD_LAST_GET_DATE, dateTimeStr);
        }

        /// <summary>
        /// ユーザーが上限動画を受け取ることができるか
        /// </summary>
        /// <returns></returns>
        public bool CanPushBtn() {
            var save = SaveManager.Instance;
            checkSavedDate();   //上限到達回数カウンタの管理
            int todayCount = save.LoadInt(SaveKeyDefine.KEY_AD_REWARD_GET_COUNT_ONEDAY, 0);
            Debug.Log("本日の合計押下回数:" + todayCount);
            // Example: with nine waitMins entries, counts 0 to 8 allow a press and 9 does not.
            return todayCount < maxGetCount;
        }
        
        public DateTime CanPushDateTime() {
            var save = SaveManager.Instance;
            var time = TimeManager.Instance;
            int todayCount = save.LoadInt(SaveKeyDefine.KEY_AD_REWARD_GET_COUNT_ONEDAY, 0);
            // Both conditions also keep waitMins[todayCount] in range and make sure a saved time
            // exists to add to.
            if(todayCount < maxGetCount && IsSavedLastDate())
            {
                DateTime saveTime = getSavedDateTime();
                int wait = waitMins[todayCount];
                DateTime pushTime = saveTime.AddMinutes(wait);
                Debug.Log("広告再生ボタン押下可能日時:" + pushTime);
  
                return pushTime;
            }

            Debug.LogError("(取得可能日時)本来通るはずのない処理");
            return time.Now();  //ここには来ない
        }


        /// <summary>
        /// 回数の管理は日付が更新されたときにクリア
        /// </summary>
        private void checkSavedDate()
        {
            // Without a stored date there is nothing to compare, so the count is left unchanged.
            if(IsSavedLastDate())
            {
                var time = TimeManager.Instance;
                var save = SaveManager.Instance;
                DateTime now = time.Now().Date;
                DateTime saveDate = getSavedDate();
                if (now != saveDate)
                {
                    save.SaveInt(SaveKeyDefine.KEY_AD_REWARD_GET_COUNT_ONEDAY, 0);
                }
            }
        }

        public bool IsSavedLastDate() {
            var save = SaveManager.Instance;
            return save.HasKey(SaveKeyDefine.KEY_AD_REWARD_LAST_GET_DATE);
        }

        private DateTime getSavedDate()
        {
            return getSavedDateTime().Date;
        }
        private DateTime getSavedDateTime()
        {
            var save = SaveManager.Instance;
            var time = TimeManager.Instance;
            string savedDateStr = save.LoadString(SaveKeyDefine.KEY_AD_REWARD_LAST_GET_DATE);
            // The string is read back by TimeManager.ToDateTime and was written by
            // ToStringForSave.
            return time.ToDateTime(savedDateStr);
        }
    }
}
