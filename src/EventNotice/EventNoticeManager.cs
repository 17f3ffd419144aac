/*
 * Shows an event banner only between the begin and end dates from EventBannerSetting, and outside
 * that span Init unloads its own additive scene. Clicking the banner opens the detail view and
 * hides the banner, the cover does the reverse, and each click fires cbShow or cbHide.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using TMPro;
using System;
using CommonBratalia;

namespace EventNotice
{
	/// <summary>
	/// イベントマネージャー
	/// </summary>
	public class EventNoticeManager : SceneBase
	{
		[SerializeField]
		Button btnBanner;

		[SerializeField]
		GameObject view;

		[SerializeField]
		Button btnCover;

		[SerializeField]
		TextMeshProUGUI itemNameText;

		[SerializeField]
		TextMeshProUGUI contentText;

		[SerializeField]
		int itemNo;

		[SerializeField, Multiline]
		string[] contentStrs;

		private DateTime dateBegin;
		private DateTime dateEnd;

		//日付内かどうか
		private bool isShowDate;

		//見えた時のコールバック
		public Action cbShow;
		//隠した時のコールバック
		public Action cbHide;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			view.SetActive(false);
			setActiveBanner(false);

			checkLimitDate();

			string itemName = ItemDataBase.Instance.GetItemParam(itemNo).name;
			itemNameText.SetText(itemName);

			IngameTextManager.Language lang = IngameTextManager.Instance.CurrSettingLanguage();
			// contentStrs is indexed by the language enum's value, so it needs one entry per
			// language, in enum order.
			contentText.SetText(contentStrs[(int)lang]);

			//日付内でなければシーンを終了させる
			if (!isShowDate)
			{
				SceneLoader.Instance.UnloadAddSceneAsync(SceneName.EventNotice, null);
				return;
			}

			//ボタン生成
			btnBanner.onClick.AddListener(() =>
			{
				SoundManager.Instance.PlaySe(CommonBratalia.SoundSeDefine.SE.PonConfirm);
				view.SetActive(true);
				setActiveBanner(false);

				// cbShow and cbHide are called without a null check, so both must be set before
				// the banner or the cover is clicked.
				cbShow();
			});

			//カバーボタン
			btnCover.onClick.AddListener(() =>
			{
				SoundManager.Instance.PlaySe(CommonBratalia.SoundSeDefine.SE.PonCancel);
				view.SetActive(false);
				setActiveBanner(true);

				cbHide();
			});
		}

		//日付の範囲内かどうか
		void checkLimitDate()
		{
			DateTime dateStart = EventBannerSetting.Instance.BeginDate();
			DateTime dateEnd = EventBannerSetting.Instance.EndDate();
			DateTime dateNow = TimeManager.Instance.Now();

			// Both bounds are exclusive, so a current time equal to the begin or end time counts
			// as outside.
			isShowDate = (dateNow > dateStart && dateNow < dateEnd);

			setActiveBanner(isShowDate);
		}

		//バナーの表示設定
		void setActiveBanner(bool isActive)
		{
			btnBanner.gameObject.SetActive(isActive);
		}
	}
}
