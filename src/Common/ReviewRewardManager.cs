/*
 * Stores whether the review reward was taken, and when the review reward prompt may be shown
 * again. The next display time is saved as now plus a number of days and compared with the current
 * time.
 */
using UnityEngine;
using CommonBratalia;
using System;

namespace Common
{
    /// <summary>
    /// レビューをしたかのチェック
    /// </summary>
    public class ReviewRewardManager : MonoBehaviour
    {
        public bool IsPlayerGetReward() {
            // Returns false until SavePlayerGetReward has stored a value.
            return SaveManager.Instance.LoadBool(SaveKeyDefine.KEY_PLAYER_REVIEW_REWARD_GET, false);
        }

        public void SavePlayerGetReward(bool isGet) {
            SaveManager.Instance.SaveBool(SaveKeyDefine.KEY_PLAYER_REVIEW_REWARD_GET, isGet);
        }
        
        /// <summary>
        /// もう一度表示する必要があるか?
        /// </summary>
        /// <returns></returns>
        public bool IsReviewRewardDisplayDate() {
            TimeManager time = TimeManager.Instance;
            string displayDateStr = SaveManager.Instance.LoadString(SaveKeyDefine.KEY_REVIEW_REWARD_DISPLAY_DATETIME);
            // An empty string means no date was ever saved, so the prompt is due.
            if (displayDateStr == string.Empty)
            {
                return true;
            }
            DateTime displayDate = time.ToDateTime(displayDateStr);

            Debug.Log("レビューリワード取得可能日時:" + displayDate);
            // Strictly after: at exactly the saved moment the prompt is not due yet.
            if(time.Now() > displayDate)
            {
                return true;
            }
            return false;
        }
        public void SaveReviewRewardDisplayDate(int addDay)
        {
            TimeManager time = TimeManager.Instance;
            DateTime now = time.Now();
            // Example: addDay 3 at 12:00 on one day stores 12:00 three days later. A negative
            // addDay stores a past time, so the prompt is due immediately.
            DateTime displayDate = now.AddDays(addDay);
            string displayDateStr = time.ToStringForSave(displayDate);

            SaveManager.Instance.SaveString(SaveKeyDefine.KEY_REVIEW_REWARD_DISPLAY_DATETIME, displayDateStr);
        }
    }
}
