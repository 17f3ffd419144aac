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
            var key = "key_player_last_login_datetime";
            var dtstr = CommonBratalia.SaveManager.Instance.LoadString(key);
            var tMgr = CommonBratalia.TimeManager.Instance;
            // An empty string means no login was saved yet, so a first run reads as logging in
            // right now.
            if (dtstr == string.Empty)
            {
                return tMgr.Now();
            }
            return tMgr.ToDateTime(dtstr);
        }

        // 前回ログインから何分
        public int MinsFromLastLogin()
        {
            var lastLogin = this.LastLoginDateTime();
            var diff = TimeManager.Instance.DiffMinutes(lastLogin);
            return diff;
        }

        // ログイン時刻の保存
        public void SaveLoginTime()
        {
            var key = "key_player_last_login_datetime";
            var tMgr = TimeManager.Instance;
            var dtstr = tMgr.ToStringForSave(tMgr.Now());
            CommonBratalia.SaveManager.Instance.SaveString(key, dtstr);
        }

        // 最後にログインボーナスを受け取った日時
        public DateTime LoginBonusGetDateTime()
        {
            var key = "key_player_login_bonus_get_datetime";
            var dtstr = CommonBratalia.SaveManager.Instance.LoadString(key);
            var tMgr = CommonBratalia.TimeManager.Instance;

            // With nothing saved, a first run looks as if the bonus was taken a day earlier.
            if (dtstr == string.Empty)
            {
                return tMgr.Now().AddDays(-1);
            }
            return tMgr.ToDateTime(dtstr);
        }

        // ログインボーナス時刻の保存
        public void SaveLoginBonusGetTime()
        {
            // This key must match the one read in LoginBonusGetDateTime.
            var key = "key_player_login_bonus_get_datetime";
            var tMgr = TimeManager.Instance;
            var dtstr = tMgr.ToStringForSave(tMgr.Now());
            CommonBratalia.SaveManager.Instance.SaveString(key, dtstr);
        }

        // ログイン回数取得
        public int LoadLoginCount()
        {
            var key = "key_player_login_count";
            // The count defaults to 1, so the first AddLoginCountAndSave stores 2.
            return CommonBratalia.SaveManager.Instance.LoadInt(key, 1);
        }

        // ログイン回数の加算と保存
        public void AddLoginCountAndSave()
        {
            // This reads the saved value instead of keeping a field, so each call adds exactly one
            // to what is stored.
            var currCount = this.LoadLoginCount();
            currCount++;
            Debug.Log("ログイン合計回数:" + currCount);
            var key = "key_player_login_count";
            CommonBratalia.SaveManager.Instance.SaveInt(key, currCount);
        }
    }
}
