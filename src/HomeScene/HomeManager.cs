/*
 * Drives the home scene's start-up and its moves between screens. Start opens a fade and runs two
 * coroutines side by side. corLoad sets up singletons, starts five additive scene loads and wires
 * button callbacks, then chains carpet, pool, furniture and population setup, which ends by
 * setting isLoadDone. corDisplay polls that flag, waits two more seconds, hooks the camera zoom
 * callbacks and moves the camera home, handing it setup to pick between the tutorial and the login
 * bonus. Present, login-bonus, screenshot-share and review rewards all pass through getReward.
 */
using CommonBratalia;
using CreditScene;
using HomeScene;
using ItemSlotScene;
using ItemShopScene;
using PresentScene;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Common;
using EventNotice;
using TutorialScene;

namespace HomeScene
{
	public class HomeManager : MonoBehaviour 
	{
		[SerializeField] CommonBratalia.PoolManager poolManager;
		[SerializeField] Population population;
		[SerializeField] HomeUI homeUI;
		[SerializeField] MealManager mealManager;
		[SerializeField] ItemPutManager itemPutManager;
		[SerializeField] MoneyScore moneyScore;
		[SerializeField] ImageDialog imageDialog;
		[SerializeField] Common.AdPresentManager adPresentMan;
		[SerializeField] HomeCameraBehavior homeCamBehavior;
		[SerializeField] Title title;
		[SerializeField] Common.LoginBonusManager loginBonusManager;
		[SerializeField] PlayerShareScreenShotManager playerShareScreenShotManager;
		[SerializeField] ReviewRewardUI reviewRewardUI;
		[SerializeField] ScreenShotManager screenShotManager;
		[SerializeField] ScreenShotResultUI screenShotResultUI;
		[SerializeField] AttractorManager attractorMan;
		[SerializeField] PenNameEditManager penNameEditMan;
		[SerializeField] PenNameLabelManager penNameLabelMan;

		[Header("Debug UIs Parent")]
		[SerializeField] RectTransform debugParentTran;
		[Header("Debug Buttons")]

		ItemSlotManager itemSlotMan;
		ItemShopManager itemShopMan;
		PresentManager presentMan;
		EventNoticeManager eventNoticeMan;
		TutorialManager tutoMan;
		/// <summary>
		/// Taken from the present scene once it loads; the login-bonus and screenshot-share rewards
		/// read their coin sprite from it.
		/// </summary>
		RewardImageBase rewardImageBase;
		/// <summary>
		/// Set only as the last step of corLoad's furniture callback; corDisplay waits on it and
		/// resumeCheck acts only once it is true.
		/// </summary>
		bool isLoadDone;
		void Start() 
		{
			// Runs before the fade and coroutines, so the debug UI is gone before anything else
			// starts.
			initDebugUI();

			FadeManager.Instance.Open(null, 0.6f);
			StartCoroutine(corLoad());
			// Both coroutines run at once; corDisplay shows nothing until corLoad has set
			// isLoadDone.
			StartCoroutine(corDisplay());
		}
		private IEnumerator corDisplay() 
		{
			var wait = new WaitForSeconds(0.1f);
			var waitAfterLoaded = new WaitForSeconds(2.0f);
			while (isLoadDone == false) yield return wait;
			yield return waitAfterLoaded;

			title.StartFadeout();

			// Set only after loading. The camera, name-edit, zoom-out and name show/hide buttons
			// are shown only while zoomed in.
			homeCamBehavior.cbZoomed = (isZoom) => {
				homeUI.SetActiveCameraBtn(isZoom);
				homeUI.SetActivePenguinNameEditBtn(isZoom);
				homeUI.SetActiveZoomOutBtn(isZoom);
				homeUI.SetActiveNameShowHideBtn(isZoom);

				//ズームアウトからペンネームを表示する際にフォーカスのギャップを埋める。
				if(isZoom) penNameLabelMan.UpdateFocus();
			};
			homeCamBehavior.cbZoomBeginPen = (penguin) => {
				penNameEditMan.SetTargetPen(penguin);
				penNameLabelMan.UpdateFocus();
			};
			homeCamBehavior.cbFinishZoomPen = ()=> {
				penNameEditMan.ClearTargetPen();
				penNameLabelMan.UpdateFocus();
			};
			// Init runs after the callbacks are assigned. setup runs as MoveToHomePos's callback,
			// so the tutorial or login bonus step follows the camera move.
			homeCamBehavior.Init();
			homeCamBehavior.MoveToHomePos(setup);
		}
		private IEnumerator corLoad() 
		{
			QualityManager.Instance.SetTargetFps(60, false);
			// Touch input stays blocked from here until permitControl runs, from setup or from the
			// tutorial's confirm callback.
			HomeTouchManager.Instance.SetPermit(false);

			// 広告スクリプト

			// {広告マネージャー}
			AdManager.Instance.cbFinished = onFinishedPlayAdMovie;
			AdManager.Instance.cbFailed = onFailedPlayAdMovie;
			AdManager.Instance.cbUserClose = onUserCloseAdMovie;
			AdManager.Instance.cbStarted = onStartAdMovie;
			// All four ad callbacks are assigned before Init. A finished AdPresent ad opens the
			// present scene, and a closed LoginBonus ad grants the login bonus.
			AdManager.Instance.Init();

			// {広告プレゼント}
			adPresentMan.Init(()=> {
				// The ad-present button opens a confirm dialog: OK plays an AdPresent reward ad,
				// cancel makes the button usable again.
				GlobalDialog.Instance.DisplayConfirmDialog(
					CommonImageDataBase.Instance.Present,
					IngameTextManager.Instance.Dialog.AdPresent.Main,
					IngameTextManager.Instance.Dialog.AdPresent.OKBtn,
					()=> {
						SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
						AdManager.Instance.PlayAdMovie(AdManager.RewardType.AdPresent);
					},
					()=> {
						SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonCancel);
						adPresentMan.SetInteractableUI(true);
				});
			});
			// Hidden until permitControl shows it.
			adPresentMan.SetActiveUI(false);

			// Each yield return null in corLoad gives up one frame between setup stages.
			yield return null;

			// アイテムスクリプトマネージャー
			ItemNameTable.Instance.Init();
			ItemDataBase.Instance.Init();
			RewardDataBase.Instance.Init();

			var itemDataListMan = ItemDataListManager.Instance;
			itemDataListMan.LoadItemDataList();
			// Any added item lights the box attention icon.
			itemDataListMan.cbAddItem = ()=> homeUI.SetActiveAttentionBox(true);

			// ゴールドやルビーのセーブ
			MoneyManager.Instance.Load();

			// ゴールコインやルビー残高の表示UI
			moneyScore.Init();
			// Hidden until permitControl.
			moneyScore.SetActive(false);

			// 画像表示ダイアログの呼び出し
			imageDialog.Init();

			// Once a screenshot is saved, its path and the population go to the share manager.
			screenShotManager.Init((imagePath)=>{
				playerShareScreenShotManager.Init(imagePath, population);
			});

			// スクリーンショットの結果表示
			screenShotResultUI.cbBack = ()=>{
				// The share reward is granted and the camera attention icon cleared only if the
				// player confirmed sharing; the camera button is re-enabled either way.
				if(playerShareScreenShotManager.IsPlayerConfirmShare) {
					onGetSSShareReward(RewardDataBase.Instance.GetSSShareReward());
					// ボタンにsetactive通知アイコン
					homeUI.SetActiveAttentionCam(false);
				}
				homeUI.InteractableCameraBtn(true);
			};
			screenShotResultUI.Init();
		
			yield return null;

			// アイテムスロット
			SceneLoader.Instance.LoadSceneAsyncAdditive(SceneName.ItemSlot, (sceneBase)=> {
				// corLoad does not wait for these loads. It moves on, and each manager field is
				// set only when its callback runs.
				itemSlotMan = sceneBase as ItemSlotManager;
				// Back from the slot screen restores the home UI, event notice and ad-present
				// button that the box button hid.
				itemSlotMan.cbBackBtn += ()=> {
					itemSlotMan.SetActive(false);
					homeUI.gameObject.SetActive(true);
					if(eventNoticeMan != null) eventNoticeMan.SetActive(true);
					adPresentMan.SetActiveUI(true);
				};
				// Choosing an item closes the slot screen and hands the item to itemPutManager for
				// placement; removal goes straight to itemPutManager.
				itemSlotMan.cbPut = readyPutItem;
				itemSlotMan.cbRemove = itemPutManager.RemoveItem;
				itemSlotMan.Init();
				itemSlotMan.SetActive(false);
			});

			// アイテムショップ
			SceneLoader.Instance.LoadSceneAsyncAdditive(SceneName.ItemShop, (sceneBase)=> {
				itemShopMan = sceneBase as ItemShopManager;
				itemShopMan.cbBackBtn += ()=> {
					itemShopMan.SetActive(false);
					homeUI.gameObject.SetActive(true);
					if(eventNoticeMan != null) eventNoticeMan.SetActive(true);
					adPresentMan.SetActiveUI(true);
				};
				// The shop's tutorial button reopens the tutorial scene.
				itemShopMan.cbTutoBtn += ()=> {
					tutoMan.SetActive(true);
				};
				itemShopMan.cbBuy = onBuyItem;
				itemShopMan.Init();
				itemShopMan.SetActive(false);
			});

			// プレゼント
			SceneLoader.Instance.LoadSceneAsyncAdditive(SceneName.Present, (sceneBase)=> {
				presentMan = sceneBase as PresentManager;
				// Opening a present grants its reward through onGetReward, which also restarts the
				// ad-present timer.
				presentMan.cbOpened = onGetReward;
				presentMan.Init();
				presentMan.SetActive(false);
				rewardImageBase = presentMan.RewardImageBase;
			});

			// イベント告知
			SceneLoader.Instance.LoadSceneAsyncAdditive(SceneName.EventNotice, (sceneBase)=> {
				eventNoticeMan = sceneBase as EventNoticeManager;
				// While an event notice shows, the home UI and ad-present button are hidden;
				// cbHide brings them back.
				eventNoticeMan.cbShow = ()=> {
					homeUI.SetActive(false);
					adPresentMan.SetActiveUI(false);
				};
				eventNoticeMan.cbHide = ()=> {
					homeUI.SetActive(true);
					adPresentMan.SetActiveUI(true);
				};
				eventNoticeMan.Init();
				if(eventNoticeMan != null) eventNoticeMan.SetActive(false);
			});

			// チュートリアル
			SceneLoader.Instance.LoadSceneAsyncAdditive(SceneName.Tutorial, (sceneBase)=> {
				tutoMan = sceneBase as TutorialManager;
				// cbConfirm is set only while the tutorial is unconfirmed, so the first
				// confirmation is what calls permitControl. On later launches setup calls it
				// directly.
				if(!isConfirmedTutorial()) tutoMan.cbConfirm = permitControl;
				tutoMan.cbLanguage = transitionToLanguageSettingScene;
				tutoMan.Init();
				tutoMan.SetActive(false);
			});

			yield return null;

			// The camera attention icon shows whether the screenshot-share reward can be collected
			// now.
			homeUI.SetActiveAttentionCam(playerShareScreenShotManager.CanGetReward());

			homeUI.cbMealBtn += createMeal;
			homeUI.cbCleanBtn += ()=> {
				UnchiManager.Instance.Wash();
			};
			// Opening the shop hides the home UI, event notice and ad-present button; the shop's
			// back callback shows them again.
			homeUI.cbShopBtn += ()=> {
				itemShopMan.SetActive(true);
				itemShopMan.CheckMoney();
				homeUI.gameObject.SetActive(false);

				if(eventNoticeMan != null) eventNoticeMan.SetActive(false);
				adPresentMan.SetActiveUI(false);
			};
			homeUI.cbBoxBtn += ()=> {
				// The slot buttons are refreshed for the current page before the slot screen is
				// shown.
				itemSlotMan.UpdateBtns(itemSlotMan.CurrPage);
				itemSlotMan.SetActive(true);

				homeUI.gameObject.SetActive(false);

				if(eventNoticeMan != null) eventNoticeMan.SetActive(false);
				adPresentMan.SetActiveUI(false);
			};
			homeUI.cbCreditBtn += ()=> {

				// The credit scene loads only after the 0.3 s fade-out has finished.
				Action cbFadeCloseEnd = ()=>
					SceneLoader.Instance.LoadSceneAsyncAdditive(SceneName.Credit,
						(sceneBase)=>
						{
							var creditMan = sceneBase as CreditManager;
							creditMan.Init();
						});

				FadeManager.Instance.Close(cbFadeCloseEnd, 0.3f);
			};

			homeUI.cbCameraBtn += onTakeScreenShot;

			homeUI.cbPenNameEditBtn += penNameEditMan.ShowEditDialog;
			homeUI.cbPenNameChangeDispType += penNameLabelMan.ChangeDispTypeLabels;
			homeUI.cbZoomOutBtn += homeCamBehavior.ZoomBackToHomePos;

			reviewRewardUI.Init(onGetReviewReward);
			reviewRewardUI.SetActive(false);

			// ごはん
			mealManager.Init(poolManager);

			// うんち
			UnchiManager.Instance.Init(()=> {
				// The callback given to UnchiManager re-enables the Wash footer button.
				homeUI.InteractableBtn(HomeUI.FooterBtnType.Wash, true);
			});
			
			ProductManager.Instance.Init();

			// アイテム配置
			itemPutManager.Init();
			// When a placement ends, the home UI, ad-present button and event notice come back.
			itemPutManager.cbEnd += ()=> {
				homeUI.SetActive(true);
				adPresentMan.SetActiveUI(true);

				if(eventNoticeMan != null) eventNoticeMan.SetActive(true);
			};
			
			penNameEditMan.cbPenguinReference = homeUI.InteractablePenNameEditBtn;

			yield return null;

			// The label manager's init coroutine finishes before attractors are set up and before
			// population.Init receives it.
			yield return penNameLabelMan.CorInit();
			attractorMan.Init();

			// カーペット生成後に家具配置マネージャーを起動する
			bool isCarpetPut = false;
			// InitCarpet reports by callback; the flag turns that into a wait, so pool and
			// furniture setup start only after the carpet is placed.
			itemPutManager.InitCarpet(()=> {isCarpetPut = true;});
			while(!isCarpetPut) yield return null;

			// プール
			poolManager.Init(()=> {

				// 所持家具生成後にペンギンを初期化（家具取り付け処理あり）
				itemPutManager.InitFurniture(()=> {
					// Population callbacks are assigned before population.Init, so hats restored
					// during its init go through initSetHatToPen.
					population.cbInitSetHat = initSetHatToPen;
					population.cbRemoveHat = itemPutManager.RemoveHat;
					population.cbPenNotActive = itemPutManager.OnPenNotActive;

					population.Init(poolManager, penNameLabelMan);
					// The usual buttons become usable here, but touch stays blocked until
					// permitControl.
					homeUI.InteractableUsualBtns(true);

					// Scatters by penguin count, starts production, then saves the login time and
					// count. resumeCheck repeats these same four steps.
					UnchiManager.Instance.RandomPut(population.PenguinCount);

					// 生産を開始
					ProductManager.Instance.RandomPut(population);

					PlayerLoginDateTimeManager.Instance.SaveLoginTime();
					PlayerLoginDateTimeManager.Instance.AddLoginCountAndSave();

					// Last loading step: it releases corDisplay and turns on resumeCheck.
					isLoadDone = true;
				});
			});
		}

		/// <summary>
		/// The camera calls this when it reaches home. On first access, with the tutorial
		/// unconfirmed in save data, the tutorial opens and its confirm callback later calls
		/// permitControl. Otherwise controls open at once and the login bonus dialog is requested.
		/// </summary>
		void setup() 
		{
			bool isFirstAccess = !isConfirmedTutorial();

			// 初回のみチュートリアルへ
			if(isFirstAccess) tutoMan.SetActive(true);
			else {
				permitControl();
				requestLoginBonusDialog();
			}
		}
		/// <summary>
		/// Clear grants GetLoginBonus(false) and unlocks the buttons. Play-ad starts a LoginBonus
		/// ad, whose user-close handler grants GetLoginBonus(true). The first callback locks the
		/// buttons while the dialog is up, or hides the dialog if the home UI is inactive.
		/// </summary>
		void requestLoginBonusDialog()
		{
			Action cbClear = ()=> {
				SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
				onGetLoginBonus(RewardDataBase.Instance.GetLoginBonus(false));
				interactableBtnsLoginDialog(true);
			};
			
			Action cbPlayAd = ()=> {
				SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
				AdManager.Instance.PlayAdMovie(AdManager.RewardType.LoginBonus);
			};

			loginBonusManager.RequestShowDialog(()=> {
					// 正常のHomeから起動すればすでにonにしてpermitControlを呼んでいるのでそのままfalse
					if(homeUI.gameObject.activeSelf) interactableBtnsLoginDialog(false);
					else loginBonusManager.SetActiveDialog(false);
				},
				cbClear,
				cbPlayAd);
		}

		/// <summary>
		/// Wash is set last, so it ends up enabled only when IsExistUnchi and isInteractable are
		/// both true, overriding PermitWashBtn. For example, unlocking while none exist leaves Wash
		/// disabled.
		/// </summary>
		void interactableBtnsLoginDialog(bool isInteractable)
		{
			homeUI.InteractableUsualBtns(isInteractable);
			homeUI.PermitWashBtn(isInteractable);
			adPresentMan.SetInteractableUI(isInteractable);

			// 前からうんちがいない時は押せないままにしたかったので必要な処理
			homeUI.InteractableBtn(HomeUI.FooterBtnType.Wash,
				UnchiManager.Instance.IsExistUnchi && isInteractable);
		}

		/// <summary>
		/// Opens the home for play. It shows the UI pieces, checks the review reward, and allows
		/// touch only as its final step.
		/// </summary>
		void permitControl()
		{
			Debug.Log("操作許可");

			homeUI.SetActive(true);
			moneyScore.SetActive(true);
			adPresentMan.SetActiveUI(true);
			reviewRewardUI.CheckReviewReward();
			if(eventNoticeMan != null) eventNoticeMan.SetActive(true);

			HomeTouchManager.Instance.SetPermit(true);
		}

		void createMeal() 
		{
			mealManager.CreateMeal();
		}

		void readyPutItem(int no, int id)
		{
			itemSlotMan.SetActive(false);
			itemPutManager.readyPutItem(no, id);
		}

		/// <summary>
		/// Used by population during init to restore a hat. It turns the item id into its number
		/// for SetHat.
		/// </summary>
		void initSetHatToPen(int itemId, Penguin pen)
		{
			int no = ItemDataListManager.Instance.GetNoFromId(itemId);
			itemPutManager.SetHat(itemId, no, pen, false);
		}

		/// <summary>
		/// The buttons stay locked during a purchase. If IsErrorNotFill reports an error, they
		/// unlock and nothing changes. Otherwise the item is created and added to the list before
		/// money is subtracted, and closing the dialog restores the buttons, ad-present button and
		/// event notice.
		/// </summary>
		void onBuyItem(int itemNo)
		{
			homeUI.SetActive(true);
			homeUI.InteractableUsualBtns(false);

			// 購入時の値段の検証
			var itemParam = ItemDataBase.Instance.GetItemParam(itemNo);
			var money = MoneyManager.Instance;

			bool isError = money.IsErrorNotFill(itemParam.coinType, itemParam.coin);
			if(isError)
			{
				Debug.LogWarning("購入処理エラー");
				homeUI.InteractableUsualBtns(true);
				return;
			}

			// 購入したアイテムをセーブや生成
			var itemData = ItemDataManager.Instance.CreateItemData(itemNo);
			ItemDataListManager.Instance.AddItemData(itemData);

			// お金を支払う
			money.SubMoney(itemParam.coinType, itemParam.coin);

			imageDialog.Show(itemParam.sprite, "GET!!", itemParam.name, 0.0f, ()=> 
			{
				homeUI.InteractableUsualBtns(true);
				adPresentMan.SetActiveUI(true);
				if(eventNoticeMan != null) eventNoticeMan.SetActive(true);
			});
		}
		
		/// <summary>
		/// Besides granting, it records the ad reward and restarts the ad-present availability
		/// timer.
		/// </summary>
		void onGetReward(RewardDataBase.RewardParam rewardParam, Sprite sprite)
		{
			getReward(rewardParam, sprite);

			AdRewardGetChecker.Instance.SaveUserGetAdReward();
			adPresentMan.StartCanPushTimeCheck();
		}
		
		void onGetLoginBonus(RewardDataBase.RewardParam rewardParam)
		{
			Sprite sprite = rewardImageBase.GetCoinSprite(MoneyManager.CoinType.Rare);
			getReward(rewardParam, sprite);
			// The login bonus time is saved after the reward is granted.
			PlayerLoginDateTimeManager.Instance.SaveLoginBonusGetTime();
		}

		void onGetSSShareReward(RewardDataBase.RewardParam rewardParam)
		{
			Sprite sprite = rewardImageBase.GetCoinSprite(MoneyManager.CoinType.Rare);
			getReward(rewardParam, sprite);
			playerShareScreenShotManager.SaveSSShareBonusGetTime();
		}

		/// <summary>
		/// Shows the item's own sprite after a 1 s delay. getReward's AddItemData turns the box
		/// attention icon on through cbAddItem, so it is switched off here afterwards.
		/// </summary>
		void onGetReviewReward()
		{
			var rewardParam = RewardDataBase.Instance.GetReviewReward();
			var sprite = ItemDataBase.Instance.GetItemParam(rewardParam.itemNo).sprite;

			getReward(rewardParam, sprite, 1f);
			reviewRewardUI.ReviewRewardManager.SavePlayerGetReward(true);
			homeUI.SetActiveAttentionBox(false);
		}


		/// <summary>
		/// Grants by type, then shows a dialog. Coin adds money at once, so a count of 30 shows
		/// "x30". Item creates and adds the item at once. Egg waits to add eggs until the dialog
		/// closes; a count of 1 shows only the egg label, and 3 appends "x3". Any other type grants
		/// nothing and shows "error".
		/// </summary>
		void getReward(RewardDataBase.RewardParam rewardParam, Sprite sprite, float delay = 0.1f)
		{
			// The present screen is hidden before the result dialog appears.
			presentMan.SetActive(false);

			string itemGet = "GET!!!";
			string itemDetail = "error";
			Action addEgg = null;

			if(rewardParam.type == RewardDataBase.Type.Coin)
			{
				var money = MoneyManager.Instance;
				money.AddMoney(rewardParam.coinType, rewardParam.count);
				itemDetail = string.Format("x{0}", rewardParam.count);
			}else if (rewardParam.type == RewardDataBase.Type.Egg)
			{
				addEgg = ()=>
				{
					for(int i = 0; i < rewardParam.count; i++)
						population.AddPenEgg(rewardParam.penDnaType);
				};

				itemDetail = "たまご";
				if(rewardParam.count > 1) itemDetail += string.Format("x{0}", rewardParam.count);
			}
			else if (rewardParam.type == RewardDataBase.Type.Item)
			{
				var itemData = ItemDataManager.Instance.CreateItemData(rewardParam.itemNo);
				ItemDataListManager.Instance.AddItemData(itemData);
				itemDetail = ItemDataBase.Instance.GetItemParam(rewardParam.itemNo).name;
			}

			imageDialog.Show(sprite, itemGet, itemDetail, delay, ()=> {
				if(addEgg != null) addEgg();
				// Eggs hatch into the population first, then the buttons are re-enabled, both
				// after the dialog closes.
				homeUI.InteractableUsualBtns(true);
			});
		}

		void onStartAdMovie(AdManager.RewardType rewardType)
		{
			Debug.Log("広告再生開始");
			// The ad-present button is hidden while any ad plays.
			adPresentMan.SetActiveUI(false);
		}

		void onFinishedPlayAdMovie(AdManager.RewardType rewardType)
		{	
			Debug.Log("広告再生完了");
			// Only AdPresent ads open the present scene, set up from the current penguin count;
			// other types do nothing here.
			if(rewardType == AdManager.RewardType.AdPresent){
				presentMan.Setup(population.PenguinCount);
				presentMan.SetActive(true);
				adPresentMan.SetActiveUI(true);
			}
		}

		void onFailedPlayAdMovie(AdManager.RewardType rewardType)
		{
			Debug.Log("広告再生失敗");
		}

		void onUserCloseAdMovie(AdManager.RewardType rewardType)
		{
			Debug.Log("広告再生がクローズされた");
			// A LoginBonus ad grants the bonus when the user closes it, using GetLoginBonus(true)
			// instead of the false used by the clear button.
			if(rewardType == AdManager.RewardType.LoginBonus){
				adPresentMan.SetActiveUI(true);
				onGetLoginBonus(
					RewardDataBase.Instance.GetLoginBonus(true));
				interactableBtnsLoginDialog(true);
			}
		}

		/// <summary>
		/// Defaults to false when nothing is saved, so a fresh install counts as first access.
		/// </summary>
		bool isConfirmedTutorial(){
			return SaveManager.Instance.LoadBool(SaveKeyDefine.KEY_PLAYER_CONFIRM_TUTORIAL, false);
		}

		void onTakeScreenShot()
		{
			// Captures, animates the texture into the result UI, and then the share check decides
			// whether the result UI stays visible.
			screenShotManager.TakeScreenShot((tex)=> {
				screenShotResultUI.SetSSRawImageWithAnimation(tex, ()=> {
					playerShareScreenShotManager.Check(tex, (isShowSS)=> {
						screenShotResultUI.SetActive(isShowSS);
					});
				});
			});
		}
	
		// アプリ切り替え
		void OnApplicationPause(bool pauseStatus){
			// Only a resume runs resumeCheck; a pause just logs.
			if(pauseStatus) Debug.Log("################################# applicationWillResignActive or onPause");
			else {
				Debug.Log("################################# applicationDidBecomeActive or onResume");
				resumeCheck();
			}
		}
		// アプリ注目
		void resumeCheck()
		{
			// The test is strictly greater than, so exactly 30 minutes goes to the rescatter
			// branch and 31 restarts.
			int minsThreshold = HomeSetting.Min30;

			// A resume after more than 30 minutes since the last login restarts from the logo
			// scene, but not while a present is open. Before loading finishes a resume does
			// nothing, since the load itself scatters and records the login at its end.
			bool isOverLargeTime = 
				(PlayerLoginDateTimeManager.Instance.MinsFromLastLogin() > minsThreshold 
				&& isLoadDone
				&& !presentMan.IsActive());

			if(isOverLargeTime) {
				transitionToLogoScene();
			}
			else if(isLoadDone)
			{
				// Same steps as the end of loading, so each resume counts as a login.
				UnchiManager.Instance.RandomPut(population.PenguinCount);
				// 生産を開始
				ProductManager.Instance.RandomPut(population);

				PlayerLoginDateTimeManager.Instance.SaveLoginTime();
				PlayerLoginDateTimeManager.Instance.AddLoginCountAndSave();
			}

		}

		void transitionToLogoScene()
		{
			// LoadScene in its default single mode replaces all loaded scenes, the additive ones
			// included; input is shut off first.
			disableController();
			SceneManager.LoadScene(SceneName.Logo);
		}

		void transitionToLanguageSettingScene()
		{
			disableController();
			SceneManager.LoadScene(SceneName.LanguageSelect);
		}
		/// <summary>
		/// Dereferences itemSlotMan and itemShopMan, so it expects those scenes to have loaded.
		/// </summary>
		void disableController()
		{
			HomeTouchManager.Instance.SetPermit(false);
			homeUI.InteractableUsualBtns(false);
			itemSlotMan.SetInteractableSlotBtns(false);
			itemPutManager.SetActiveUI(false);
			itemShopMan.SetActiveUI(false);
			adPresentMan.SetActiveUI(false);

			GlobalDialog.Instance.SetActiveCanvas(false);
			GlobalTextEditDialog.Instance.SetActiveCanvas(false);	
		}

		/// <summary>
		/// Destroys the parent of debugParentTran, which removes the whole debug tree,
		/// debugParentTran included.
		/// </summary>
		void initDebugUI(){
			Destroy(debugParentTran.parent.gameObject);
		}
		void initDebugBtn(){			
		}
	}

}
