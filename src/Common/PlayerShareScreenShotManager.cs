/*
 * Offers a share dialog for a screenshot and, at most once per calendar day, marks that the player
 * confirmed a share that earns a reward. Init must run first so the image path and population are
 * set for sharing. Check resets the confirmation flag, calls the callback with false at once, then
 * shows a dialog whose buttons both call it with true. Only the OK button opens the native share
 * sheet. When a reward is available, OK also sets IsPlayerConfirmShare. Recording the reward time
 * is left to the caller through SaveSSShareBonusGetTime.
 */
using UnityEngine;
using CommonBratalia;
using System;
using SocialConnector;

namespace Common
{
    public class PlayerShareScreenShotManager : MonoBehaviour
    {
        private string imagePath;
        /// <summary>
        /// Set only when OK is pressed while a reward is available. Reset at the start of every
        /// Check.
        /// </summary>
        private bool isPlayerConfirmShare;

        private HomeScene.Population population;

        public bool IsPlayerConfirmShare { get { return isPlayerConfirmShare; } }

        public void Init(string imagePath, HomeScene.Population population) {
            Debug.Log("スクリーンショットシェアマネージャ 初期化処理");
            this.imagePath = imagePath;
            this.population = population;
        }

        public void Check(Texture2D tex, Action<bool> cb) {
            isPlayerConfirmShare = false;
            bool canGetReward = CanGetReward();
            Debug.Log("シェアボーナスチェック。取得可能:" + canGetReward);
            // Called with false before the dialog opens, so the caller receives two calls per
            // Check: false first, then true after either button.
            cb(false);

            GlobalDialog.ImageElement presentImageElem = new GlobalDialog.ImageElement();
            presentImageElem.color = Color.white;
            // The sprite's pivot is its bottom-left corner, and it is shown at 200 by 200 units.
            presentImageElem.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            presentImageElem.size = Vector2.one * 200;
            // The reward text is filled with the rare coin sprite tag and the number 3.
            string txt = canGetReward ? string.Format(IngameTextManager.Instance.Dialog.SSShareReward.Main, EmojiTag.RareCoin, 3) : IngameTextManager.Instance.Dialog.SSShare.Main;
            string okBtnTxt = canGetReward ? IngameTextManager.Instance.Dialog.SSShareReward.OKBtn : IngameTextManager.Instance.Dialog.SSShare.OKBtn;
            GlobalDialog.Instance.DisplayConfirmDialog(
                presentImageElem,
                txt,
                okBtnTxt,
                () =>
                {
                    SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                    showSocialConnector();

                    if(canGetReward)
                    {
                        isPlayerConfirmShare = true;
                    }

                    cb(true);    //確認済み
                },
                () =>
                {
                    SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonCancel);
                    cb(true);    //確認済み
                }
            );
        }

        public bool CanGetReward() {
            // Both the stored share time and now come from TimeManager, so the once-per-day rule
            // uses the same clock as the rest of the game.
            DateTime getTime = playerSSShareBonusGetDateTime();
            DateTime now = TimeManager.Instance.Now();
            bool isPass = now > getTime;
            // Like the login bonus, year, month and day are compared.
            bool diffDate = getTime.Year != now.Year || getTime.Month != now.Month || (getTime.Day != now.Day);
            bool reserveActionFlg = isPass && diffDate;
            return reserveActionFlg;
        }

        private void showSocialConnector() {
            // The share text is filled with the current penguin count and normal money. The URL
            // stays empty.
            string text = string.Format(IngameTextManager.Instance.SSShareSNS.Text, population.PenguinCount, MoneyManager.Instance.CurrNormalMoney);
            string url = string.Empty;
            string path = imagePath;

            Debug.Log("ソーシャルコネクタにつなぐ path:" + path);
            Debug.Log("SNSシェアテキスト:\n" + text + "\nSNSシェアURL:\n" + url);

            Debug.Log("ソーシャルコネクタ起動");
            SocialConnector.SocialConnector.Share(text, url, path);
        }

        private void showSocialWorker()
        {
            string text = string.Format(IngameTextManager.Instance.SSShareSNS.Text, population.PenguinCount, MoneyManager.Instance.CurrNormalMoney);
            string url = string.Empty;
            string path = imagePath;

            Debug.Log("ソーシャルワーカにつなぐ path:" + path);
            Debug.Log("SNSシェアテキスト:\n" + text + "\nSNSシェアURL:\n" + url);

            Debug.Log("ソーシャルワーカ起動");
            SWorker.SocialWorker.PostTwitter(text, url, path, null);
        }

        DateTime playerSSShareBonusGetDateTime() {
            string registerStr = SaveManager.Instance.LoadString(SaveKeyDefine.KEY_PLAYER_SS_SHARE_BONUS_GET_DATETIME);
            TimeManager time = TimeManager.Instance;
            if (registerStr == string.Empty)
            {
                // With no saved time, it returns this moment minus one day. Example: now is 10:00,
                // giving 10:00 the day before, so CanGetReward returns true on the first share.
                return time.Now().AddDays(-1);
            }
            return time.ToDateTime(registerStr);
        }

        public void SaveSSShareBonusGetTime() {
            TimeManager time = TimeManager.Instance;
            string dateTimeStr = time.ToStringForSave(time.Now());
            // Saves the current moment, which blocks further rewards until the calendar date
            // changes.
            SaveManager.Instance.SaveString(SaveKeyDefine.KEY_PLAYER_SS_SHARE_BONUS_GET_DATETIME, dateTimeStr);
        }
    }
}
