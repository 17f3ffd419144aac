using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using UnityEngine.Events;
using CommonBratalia;

namespace Common
{
    /// <summary>
    /// レビューリワード
    /// </summary>
    public class ReviewRewardUI : MonoBehaviour
    {
        [SerializeField] Button button;
        [SerializeField] GameObject panel;
        [SerializeField] ReviewRewardManager reviewRewardManager;
        [Header("各OSのID")]
        [SerializeField] int iosID;
        [SerializeField] string androidID;

        const int ItemNo = 8;

        readonly WaitForSeconds wait = new WaitForSeconds(0.06f);

        public ReviewRewardManager ReviewRewardManager{
            get{
                return reviewRewardManager;
            }
        }

        public void Init(System.Action cbReceive){
            // 飴8000の画像に変更
            var itemParam = ItemDataBase.Instance.GetItemParam(ItemNo);
            Sprite itemSprite = itemParam.sprite;

            // ダイアログのOKが押された時の処理
            System.Action cbOK = ()=>{
                // 受取コールバック実行
                StartCoroutine(corGetReward(cbReceive));           
            };

            // ダイアログが閉じられたときの処理
            System.Action cbClose = ()=>{
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonCancel);

                reviewRewardManager.SaveReviewRewardDisplayDate(3);

            };


            button.onClick.AddListener(()=>{
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);

                button.gameObject.SetActive(false);
                panel.SetActive(false);

                // ダイアログ
                GlobalDialog.Instance.DisplayConfirmDialog(itemSprite,
                                                IngameTextManager.Instance.Dialog.ReviewReward.Main,
                                                IngameTextManager.Instance.Dialog.ReviewReward.OKBtn,
                                                cbOK,
                                                cbClose);
            });

        }

        IEnumerator corGetReward(System.Action cbReceive){
            SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
            
            // 受取コールバック実行
            cbReceive();

            yield return wait;

            openReviewPage();
            GlobalDialog.Instance.SetActiveCanvas(false);
        }

        public void SetActive(bool isActive){
            gameObject.SetActive(isActive);
        }

        public void CheckReviewReward(){
            // リワードの取得有無
            bool isGetReward = reviewRewardManager.IsPlayerGetReward();
            
            // ゲーム起動回数
            int loginCount = PlayerLoginDateTimeManager.Instance.LoadLoginCount();

            // 10回の起点
            bool kickCount = loginCount > 9;

            // ダイアログ表示許可日時
            bool displayDate = reviewRewardManager.IsReviewRewardDisplayDate();

            // この3つを満たした時にSetActive(true)する
            bool isActivePrefab = !isGetReward && kickCount && displayDate;

            if(isActivePrefab){
                SetActive(true);
            }
            else{
                Debug.Log("レビューリワード: リワード取得済:" + isGetReward  +"  ログイン回数を満たした:" + kickCount + "  日時許可:" + displayDate); 
                Debug.Log("条件を満たしていないので、レビューリワード削除");
                Destroy(gameObject);
            }
        }

        void openReviewPage()
        {
#if UNITY_ANDROID
            Application.OpenURL("market://details?id=" + androidID);
#else 
            Application.OpenURL("itms-apps://itunes.apple.com/app/id" + iosID + "?action=write-review");
#endif
        }
    }
}
