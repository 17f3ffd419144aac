/*
 * Drives the home screen's button bar and status markers, turning clicks into events that other
 * code subscribes to. Start wires each button to play a sound effect and then raise its event, and
 * finally hides the whole UI. Other code then shows, enables or disables buttons through the
 * public setters. Two flags gate later calls: isPermitWashBtn blocks changes to the wash button,
 * and isPermitPenNameEditBtn blocks changes to the name-edit button. The meal coin label follows
 * the current normal-money value through a subscription that ends when this object is destroyed.
 */
using System;
using Common;
using CommonBratalia;
using ItemSlotScene;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace HomeScene
{
    public class HomeUI : MonoBehaviour
    {
        /// <summary>
        /// Each value before Num is used as an index into footerButtons, so the serialized array
        /// must list the buttons in this order; Num is the button count.
        /// </summary>
        public enum FooterBtnType
        {
            Meal = 0,
            Wash,
            Shop,
            Box,

            Num,
        }
        [SerializeField]
        UnityEngine.UI.Button[] footerButtons;

        [SerializeField]
        GameObject mealUseCoinLabel;

        [SerializeField]
        GameObject shopAttentionMark;

        [SerializeField]
        GameObject boxAttentionMark;

        [SerializeField]
        GameObject cameraAttentionMark;

        [SerializeField]
        Button infoButton;

        [SerializeField]
        Button cameraButton;

        [SerializeField]
        Button penNameEditButton;

        [SerializeField]
        Button zoomOutButton;

        [SerializeField]
        Button nameDispTypeChangeButton;

        [Header("NameDispTypeSprite")]
        [SerializeField]
        private Sprite[] nameDispSprites;

        /// <summary>
        /// ごはんボタン
        /// </summary>
        public event System.Action cbMealBtn;

        /// <summary>
        /// お手入れボタン
        /// </summary>
        public event System.Action cbCleanBtn;

        /// <summary>
        /// ショップボタン
        /// </summary>
        public event System.Action cbShopBtn;

        /// <summary>
        /// ボックスボタン
        /// </summary>
        public event System.Action cbBoxBtn;

        /// <summary>
        /// クレジットボタン
        /// </summary>
        public event System.Action cbCreditBtn;

        /// <summary>
        /// カメラボタン
        /// </summary>
        public event System.Action cbCameraBtn;

        /// <summary>
        /// ペンギン名編集ボタン
        /// </summary>
        public event System.Action cbPenNameEditBtn;
        /// <summary>
        /// 名前表示切替ボタン
        /// </summary>
        public event System.Action cbPenNameChangeDispType;
        /// <summary>
        /// ズームアウト
        /// </summary>
        public event System.Action cbZoomOutBtn;

        /// <summary>
        /// While false, interactableWashBtn ignores every request, so only PermitWashBtn can unlock
        /// the wash button again.
        /// </summary>
        private bool isPermitWashBtn = true;
        /// <summary>
        /// Set only by checkShowHideBtnImage; while false, InteractablePenNameEditBtn calls have no
        /// effect.
        /// </summary>
        private bool isPermitPenNameEditBtn = true;

        void Start()
        {
            // Wash starts disabled, and Meal, Shop and Box start disabled too; Box also stays
            // disabled whenever the item count is zero.
            InteractableBtn(FooterBtnType.Wash, false);

            InteractableUsualBtns(false);

            footerButtons[(int)FooterBtnType.Meal].onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                cbMealBtn.Invoke();
            });

            footerButtons[(int)FooterBtnType.Wash].onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.Kin);
                // Clicking wash disables the wash button before raising cbCleanBtn, so it can't be
                // pressed twice until someone re-enables it.
                onButtonWash();
            });

            footerButtons[(int)FooterBtnType.Shop].onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);

                // The checked state is saved only when the mark is showing, so once saved, the
                // check in Start keeps the mark hidden on later loads.
                if (shopAttentionMark.activeSelf)
                {
                    setActiveAttentionShop(false);
                    PlayerCheckShopManager.Instance.SavePlayerChecked(true);
                }

                cbShopBtn.Invoke();
            });

            footerButtons[(int)FooterBtnType.Box].onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                SetActiveAttentionBox(false);
                cbBoxBtn.Invoke();
            });

            infoButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                // Hides the button's parent object, not just the button, so the whole info button
                // group disappears after one press.
                infoButton.transform.parent.gameObject.SetActive(false);
                cbCreditBtn.Invoke();   //クレジット表示
            });

            //Camera
            cameraButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                // The camera button locks itself here and stays locked until
                // InteractableCameraBtn(true) is called.
                cameraButton.interactable = false;
                cbCameraBtn.Invoke();   //カメラ表示
            });

            //PenName Edit
            penNameEditButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                cbPenNameEditBtn.Invoke();   //ペンギン名編集表示
            });

            nameDispTypeChangeButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
                cbPenNameChangeDispType.Invoke();   //名前表示切替

                // Reloads the saved setting after the event is raised, so the sprite and
                // edit-button state reflect whatever the handler stored.
                checkShowHideBtnImage();
            });

            //ズームアウト
            zoomOutButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonCancel);

                cbZoomOutBtn.Invoke();
            });

            //コインのラベルを表示するかチェック
            MoneyManager moneyManager = MoneyManager.Instance;
            // The label is shown only when money is strictly above the meal cost; for example,
            // with a cost of 10, a balance of 10 hides it and 11 shows it.
            moneyManager.CurrNormalMoney.TakeUntilDestroy(this)
                                        .Subscribe(val => mealUseCoinLabel.SetActive(val > HomeSetting.FixNormalCoinMealCost));

            //attention
            SetActiveAttentionBox(false);

            bool isPlayerChecked = PlayerCheckShopManager.Instance.IsPlayerChecked();
            // The shop mark is shown only while the player has not yet opened the shop.
            setActiveAttentionShop(!isPlayerChecked);

            checkShowHideBtnImage();

            // After all wiring, the whole UI starts hidden along with its optional buttons; other
            // code must call SetActive(true) to show it.
            SetActive(false);
            SetActiveCameraBtn(false);
            SetActivePenguinNameEditBtn(false);//非アクティブ状態から始める
            SetActiveZoomOutBtn(false);         //非アクティブ状態から始める
            SetActiveNameShowHideBtn(false);    //非アクティブ状態から
        }

        //通常のボタンをインタラクティブ可視にする
        public void InteractableUsualBtns(bool isInteractable)
        {
            InteractableBtn(FooterBtnType.Box, isInteractable);
            InteractableBtn(FooterBtnType.Shop, isInteractable);
            InteractableBtn(FooterBtnType.Meal, isInteractable);
        }

        /// <summary>
        /// カメラボタンをインタラクティブ可視にする
        /// </summary>
        public void InteractableCameraBtn(bool isInteractable)
        {
            cameraButton.interactable = isInteractable;
        }

        /// <summary>
        /// Ignored while the saved display type is 0, because checkShowHideBtnImage has then
        /// revoked permission.
        /// </summary>
        public void InteractablePenNameEditBtn(bool isInteractable)
        {
            if (!isPermitPenNameEditBtn) { return; }
            penNameEditButton.interactable = isInteractable;
        }

        /// <summary>
        /// カメラボタンをアクティブ非アクティブにする
        /// </summary>
        public void SetActiveCameraBtn(bool isActive)
        {
            // Toggles the button's parent object, so any sibling objects under the same parent are
            // shown or hidden with it.
            cameraButton.transform.parent.gameObject.SetActive(isActive);
        }

        public void SetActivePenguinNameEditBtn(bool isActive)
        {
            penNameEditButton.transform.parent.gameObject.SetActive(isActive);
        }

        public void SetActiveZoomOutBtn (bool isActive)
        {
            zoomOutButton.transform.parent.gameObject.SetActive(isActive);
        }

        public void SetActiveNameShowHideBtn (bool isActive)
        {
            nameDispTypeChangeButton.transform.parent.gameObject.SetActive(isActive);
        }

        private void checkShowHideBtnImage()
        {
            PenNameLabelSettingManager manager = PenNameLabelSettingManager.Instance;
            // The loaded value is used directly as an index into nameDispSprites, so the array
            // needs one sprite per possible setting value.
            int currDispTypeNum = manager.LoadSetting();
            Sprite currSprite = nameDispSprites[currDispTypeNum];
            nameDispTypeChangeButton.image.sprite = currSprite;

            // Display type 0 disables name editing and clears the permission flag; any other value
            // enables editing and restores the flag.
            bool isActive = currDispTypeNum != 0;
            penNameEditButton.interactable = isActive;
            isPermitPenNameEditBtn = isActive;
        }

        /// <summary>
        /// The button is updated before the flag. So PermitWashBtn(false) disables it and then
        /// locks it. PermitWashBtn(true) from a locked state passes through the still-false flag,
        /// so the button stays as it was until a later InteractableBtn call.
        /// </summary>
        public void PermitWashBtn(bool isPermit)
        {
            InteractableBtn(FooterBtnType.Wash, isPermit);
            isPermitWashBtn = isPermit;
        }

        void onButtonWash()
        {
            InteractableBtn(FooterBtnType.Wash, false);
            cbCleanBtn.Invoke();
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        void setActiveAttentionShop(bool isActive)
        {
            shopAttentionMark.SetActive(isActive);
        }

        public void SetActiveAttentionBox(bool isActive)
        {
            boxAttentionMark.SetActive(isActive);
        }

        public void SetActiveAttentionCam(bool isActive)
        {
            cameraAttentionMark.SetActive(isActive);
        }

        /// <summary>
        /// Box and Wash go through their own rules; Meal and Shop set interactable directly.
        /// </summary>
        public void InteractableBtn(FooterBtnType type, bool isInteractable)
        {
            if(type == FooterBtnType.Box){
                interactableBoxBtn(isInteractable);
                return;
            }

            if(type == FooterBtnType.Wash){
                interactableWashBtn(isInteractable);
                return;
            }
            
            footerButtons[(int)type].interactable = isInteractable;
        }

        void interactableBoxBtn(bool isInteractable)
        {
            int itemCount = ItemDataListManager.Instance.GetItemCount();
            // Even a request to enable is overridden here, so the Box button can never be pressed
            // while there are no items.
            if(itemCount == 0){ //アイテム数が0場合は、無条件でボタンを無効に
                isInteractable = false;
            }

            footerButtons[(int)FooterBtnType.Box].interactable = isInteractable;
        }

        void interactableWashBtn(bool isInteractable)
        {
            // Returns early, leaving the button unchanged, when wash is not permitted.
            if(!isPermitWashBtn){ return; }     //お手入れボタンが許可されていなければ、なにもかえられない

            footerButtons[(int)FooterBtnType.Wash].interactable = isInteractable;
        }
    } // HomeUI
} //namespace
