/*
 * Controls the ad-present button: whether it is shown, when it can be pressed, and its countdown
 * label and error mark. Init waits until AdManager reports an ad is ready. It then enables the
 * button at once if no last date is saved, or otherwise starts a countdown to the next allowed
 * press. While the countdown runs, isWaiting stops SetInteractableUI from enabling the button
 * early, and isPlayerGetMax keeps the UI hidden once the reward limit is reached.
 */
using CommonBratalia;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Common {
    public class AdPresentManager : MonoBehaviour {
        [SerializeField] private AdPresentUI adPresentUI;
        
        //押せるようになる時間
        private DateTime canPushDateTime;
        /// <summary>
        /// Both polling coroutines reuse this single one-second wait.
        /// </summary>
        WaitForSeconds wait = new WaitForSeconds(1f);
        private Coroutine routineCanPushCheck;

        private bool isPlayerGetMax;

        private bool isWaiting;

        public void Init(Action cb) {
            adPresentUI.Init(cb);
            StartCoroutine(corCheckAdReady(() => {
                checkCanPush();
            }));
        }

        public void SetActiveUI(bool isActive) {
            if (isPlayerGetMax) {
                isActive = false;
            }
            
            adPresentUI.SetActive(isActive);
        }
        


        /// <summary>
        /// A false request takes effect at once; on this path a true request waits until an ad is
        /// ready, and each true call starts its own polling coroutine.
        /// </summary>
        public void SetInteractableUI(bool isInteractable) {
            
            if (isInteractable == false) {
                //押せない場合は即座に往復
                adPresentUI.SetInteractable(false);
                return;
            }
            //ここから先は押せる場合

            if (isWaiting) {
                //数秒待ち中の場合は何もしない
                adPresentUI.SetInteractable(false);
                return;
            }
            
            if (isInteractable) {
                StartCoroutine(corCheckAdReady(() => {
                    adPresentUI.SetInteractable(true);
                }));
                
            }
            
        }

        /// <summary>
        /// 再生可能になるのを待つ
        /// ホーム画面で呼んで
        /// </summary>
        public void StartCanPushTimeCheck() {
            var checker = AdRewardGetChecker.Instance;
            // At the limit, the button is hidden and no countdown starts, and SetActiveUI keeps it
            // hidden from then on.
            if (!checker.CanPushBtn()) {
                Debug.Log("限界回数に達した");
                isPlayerGetMax = true;
                adPresentUI.SetActive(false);
                return;
            }
            
            
            canPushDateTime = checker.CanPushDateTime();
            adPresentUI.SetCanPushDate(canPushDateTime);
            
            adPresentUI.SetActiveTimeLabel(true);

            // Any countdown that is already running is stopped, so only one coroutine updates the
            // button.
            if (routineCanPushCheck != null) {
                StopCoroutine(routineCanPushCheck);
            }
            routineCanPushCheck = StartCoroutine(corCheckCanPushDate());

        }

        void checkCanPush() {
            if (!AdRewardGetChecker.Instance.IsSavedLastDate()) {
                adPresentUI.SetInteractable(true);
            }
            else {
                StartCanPushTimeCheck();
            }
        }

        IEnumerator corCheckCanPushDate() {
            isWaiting = true;
            var timeMan = TimeManager.Instance;
            // This polls once a second; if canPushDateTime has already passed, the button is
            // enabled on the first pass without waiting.
            while (canPushDateTime > timeMan.Now()) {
                yield return wait;
            }
            adPresentUI.SetInteractable(true);
            adPresentUI.SetActiveTimeLabel(false);
            isWaiting = false;
        }

        IEnumerator corCheckAdReady(Action cb) {
            var adMan = AdManager.Instance;
            // The error mark stays on for every second that no ad is ready and is cleared just
            // before cb runs.
            while (!adMan.IsReadyAdMovie) {
                Debug.Log("再生準備完了を待機中...");
                adPresentUI.SetActiveErrorMark(true);
                yield return wait;
            }
            Debug.Log("再生準備完了");
            adPresentUI.SetActiveErrorMark(false);
            cb();
        }
        
    }
}
