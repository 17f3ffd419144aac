/*
 * Decides whether a login bonus is due and, if so, waits for an ad to be ready before showing a
 * two-choice dialog. The bonus is due when the current time is after the stored bonus time and
 * falls on a different calendar date. Callers receive the player's choice through the confirm and
 * watch-ad callbacks. This component does not change any stored values.
 */
using UnityEngine;
using System.Collections;
using CommonBratalia;
using System;

namespace Common
{
    public class LoginBonusManager : MonoBehaviour
    {

        public void RequestShowDialog(Action cb, Action cbConfirm, Action cbWatchAd)
        {
            DateTime getTime = PlayerLoginDateTimeManager.Instance.LoginBonusGetDateTime();
            DateTime now = TimeManager.Instance.Now();
            bool isPass = now > getTime;
            // Year, month and day are compared, so the same day in an earlier year is a new date.
            bool diffDate = getTime.Year != now.Year || getTime.Month != now.Month || (getTime.Day != now.Day);
            // Example: stored bonus time 23:00 on one day and now 00:10 the next day gives true.
            // Now earlier than the stored time gives false.
            bool reserveActionFlg = isPass && diffDate;

            if(reserveActionFlg)
            {
                // The dialog appears only after AdManager reports an ad movie ready, so the
                // watch-ad choice is never offered before playback is possible.
                StartCoroutine(corCheckAdReady(() =>
                {
                    GlobalDialog.Instance.DisplaySelectDialog(
                        CommonImageDataBase.Instance.BlueCoin,
                        IngameTextManager.Instance.Dialog.LoginBonus.Main,
                        IngameTextManager.Instance.Dialog.LoginBonus.Confirm,
                        IngameTextManager.Instance.Dialog.LoginBonus.WatchAd,
                        () => onConfirm(cbConfirm),    //Yes用
                        () => onWatchAd(cbWatchAd)     //No用
                        );
                    // Runs right after the dialog is shown, not when the player answers. It is
                    // never called when no bonus is due.
                    cb();
                }));
            }
            else {
                Debug.Log("ログインボーナス取得不可!  取得が過去か:" + isPass + "   日付は異なるか:" + diffDate);
                return;
            }
        }
        public void SetActiveDialog(bool isActive) {
            GlobalDialog.Instance.SetActiveCanvas(isActive);    //他のダイアログで上から覆いやがる
        }

        void onConfirm(Action cb) {
            // The callback is invoked directly, so passing null throws NullReferenceException when
            // the player picks this button.
            cb();   //ここでは数値の状態は触らない
        }
        void onWatchAd(Action cb) {
            cb();   //ここでは数値の状態は触らない
        }
        private IEnumerator corCheckAdReady(Action cb) {
            // One WaitForSeconds is reused for every poll, which checks once per second for as
            // long as no ad is ready.
            WaitForSeconds wait = new WaitForSeconds(1);
            AdManager adMan = AdManager.Instance;
            while (!adMan.IsReadyAdMovie)
            {
                Debug.Log("ログインボーナスマネージャ: 再生準備完了を待機中...");
                yield return wait;
            }
            Debug.Log("ログインボーナスマネージャ: 再生準備完了");
            cb();
        }

    }
}
