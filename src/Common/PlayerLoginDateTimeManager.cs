/*
 * Keeps three login records in save data: the last login time, the last login-bonus time and the
 * login count. Times go in and out as strings through TimeManager's save format. Each Save method
 * stamps TimeManager's current time, and the readers fall back to a default when nothing has been
 * stored yet.
 */
using CommonBratalia;
using System;
using UnityEngine;

namespace Common
{
    public class PlayerLoginDateTimeManager
    {
        private static PlayerLoginDateTimeManager instance;
        public static PlayerLoginDateTimeManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayerLoginDateTimeManager();
                }
                return instance;
            }
        }

        // ザ・前回ログイン日時
        public DateTime LastLoginDateTime()
        {
            var dtstr = CommonBratalia.SaveManager.Instance.LoadString(SaveKeyDefine.KEY_PLAYER_LAST_LOGIN_DATETIME);
            var tMgr = CommonBratalia.TimeManager.Instance;
            // An empty string means no login was ever saved, so a first run counts as having
            // logged in just now.
            if (dtstr == string.Empty)
            {
                return tMgr.Now();
            }
            return tMgr.ToDateTime(dtstr);
        }

        // 前回ログインから何分
        public int MinsFromLastLogin()
        {
            // Reads the stored time first, so a save with no entry measures from the current
            // moment.
            var lastLogin = this.LastLoginDateTime();
            return TimeManager.Instance.DiffMinutes(lastLogin);
        }

        // ログイン時刻の保存
        public void SaveLoginTime()
        {
            var tMgr = TimeManager.Instance;
            var dtstr = tMgr.ToStringForSave(tMgr.Now());
            CommonBratalia.SaveManager.Instance.SaveString(SaveKeyDefine.KEY_PLAYER_LAST_LOGIN_DATETIME, dtstr);
        }

        // 最後にログインボーナスを受け取った日時
        public DateTime LoginBonusGetDateTime()
        {
            var dtstr = CommonBratalia.SaveManager.Instance.LoadString(SaveKeyDefine.KEY_PLAYER_LOGIN_BONUS_GET_DATETIME);
            var tMgr = CommonBratalia.TimeManager.Instance;

            // With no bonus ever taken, the date reads as exactly one day ago rather than as now.
            if (dtstr == string.Empty)
            {
                return tMgr.Now().AddDays(-1);
            }
            return tMgr.ToDateTime(dtstr);
        }

        // ログインボーナス時刻の保存
        public void SaveLoginBonusGetTime()
        {
            var tMgr = TimeManager.Instance;
            var dtstr = tMgr.ToStringForSave(tMgr.Now());
            CommonBratalia.SaveManager.Instance.SaveString(SaveKeyDefine.KEY_PLAYER_LOGIN_BONUS_GET_DATETIME, dtstr);
        }

        // ログイン回数取得
        public int LoadLoginCount()
        {
            // The count starts at 1 before anything is saved, so the first AddLoginCountAndSave
            // stores 2.
            return CommonBratalia.SaveManager.Instance.LoadInt(SaveKeyDefine.KEY_PLAYER_LOGIN_COUNT, 1);
        }

        // ログイン回数の加算と保存
        public void AddLoginCountAndSave()
        {
            var currCount = this.LoadLoginCount();
            currCount++;
            Debug.Log("ログイン合計回数:" + currCount);
            CommonBratalia.SaveManager.Instance.SaveInt(SaveKeyDefine.KEY_PLAYER_LOGIN_COUNT, currCount);
        }
    }
}
