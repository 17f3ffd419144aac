/*
 * One reusable row of the item shop's infinite scroll: UpdateNode takes the on-sale item at the
 * given index from ItemDataBase, and setup draws its background, picture, name and price. Items
 * with a sale window get one of three states, computed once in limitDisplay and then advanced by
 * checkLimit from Update, which also drives the countdown label, clock colour and cover. The buy
 * button is enabled only while the state is Selling and MoneyManager reports enough coins, and a
 * tap disables it before passing the item number to cbBuy.
 */
namespace ItemShopScene
{
	using System;
	using Common;
	using CommonBratalia;
	using UnityEngine;
	using UnityEngine.UI;
	using TMPro;

	/// <summary>
	/// ビュー - ショップスクロールノード
	/// </summary>
	public class ShopScrollNode : InfiniteScrollNode
	{
		[SerializeField]
		Image itemBackImage;
		[SerializeField]
		Image itemImage;
		[SerializeField]
		TextMeshProUGUI txtItemName;
		[SerializeField]
		TextMeshProUGUI txtCoin;
		[SerializeField]
		GameObject timeLimitGroup;
		[SerializeField]
		TextMeshProUGUI txtTimeLimit;
		[SerializeField]
		GameObject coron;
		[SerializeField]
		Button buyButton;
		[SerializeField]
		Image clockMark;
		[SerializeField]
		GameObject iconCover;
		[SerializeField]
		TextMeshProUGUI txtCoverMessage;

		public Action<int> cbBuy;
		bool isLimitItem;
		/// <summary>
		/// Target of the countdown: beginDate while ComingSoon, limitDate once Selling or OutDated.
		/// </summary>
		DateTime currLimitDate;
		DateTime beginDate;
		DateTime limitDate;
		State currState;
		const int OneDayMins = 1440;
		ItemDataBase.ItemParam itemParam;

		/// <summary>
		/// 現在の状態
		/// </summary>
		enum State
		{
			Selling,
			ComingSoon,
			OutDated,
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ShopScrollNode()
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void InitNode()
		{
			base.InitNode();

			// onBuy reads itemParam when tapped, so the purchase is for whichever item the last
			// UpdateNode set on this node.
			buyButton.onClick.AddListener( () =>
				{
					SoundManager.Instance.PlaySe(SoundSeDefine.SE.PonConfirm);
					onBuy();
				} );

			// テキスト変える
			IngameTextManager.Language lang = IngameTextManager.Instance.CurrSettingLanguage();
			TextMeshProUGUI text = buyButton.GetComponentInChildren<TextMeshProUGUI>();
			string str = "こうかん";
			// Chinese and English get their own label; every other language keeps the Japanese
			// text.
			if	( lang == IngameTextManager.Language.Chinese )
			{
				str = "交換";
			}
			else if ( lang == IngameTextManager.Language.English )
			{
				str = "Get";
			}
			text.SetText(str);
		}

		/// <summary>
		/// スクロールビューノード更新
		/// </summary>
		/// <param name="itemIndex">Item index.</param>
		public override void UpdateNode(int itemIndex)
		{
			base.UpdateNode(itemIndex);

			// データベースからアイテム情報を取りだす
			ItemDataBase db = ItemDataBase.Instance;
			// A new filtered list on each update; itemIndex must be below its count, which
			// ShopScrollView gives the scroll at Init.
			var shopItems = db.GetItemList();
			var p = shopItems[itemIndex];

			// ビューに反映
			this.setup(p);
		}

		/// <summary>
		/// 毎フレーム処理
		/// </summary>
		void Update()
		{
			// 限定商品でないなら処理しない
			if	( isLimitItem == false )
			{
				return;
			}

			// カバー状態
			if	( currState == State.OutDated )
			{
				// OutDated is final, so no further checks run; below, the check fires on every
				// 60th frame, which is once a second only at 60 frames per second.
				return;
			}

			// １秒ごと
			if	( Time.frameCount % 60 == 0 )
			{
				// コロンのアクティブ状態を逆にする
				coron.SetActive( coron.activeSelf == false );

				// 制限期間チェック
				this.checkLimit();
			}
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		void setup(Common.ItemDataBase.ItemParam itemParam)
		{
			this.itemParam = itemParam;

			// アイテム背景画像
			this.itemBackImage.sprite = ItemBackDataBase.Instance.GetButtonSprite(itemParam.type);

			// アイテム画像
			this.itemImage.sprite = itemParam.sprite;

			// アイテム名
			this.txtItemName.SetText(itemParam.name);

			// コイン
			MoneyManager.CoinType ct = itemParam.coinType;
			string coinName = string.Empty;
			// None logs an error and leaves the price without a coin mark; Event shows the same
			// rare-coin mark as Rare.
			if	( ct == MoneyManager.CoinType.None )
			{
				Debug.LogError("コインタイプが正しくありません。");
			}
			else if	( ct == MoneyManager.CoinType.Normal )
			{
				coinName = EmojiTag.Coin;
			}
			else if ( ct == MoneyManager.CoinType.Rare )
			{
				coinName = EmojiTag.RareCoin;
			}
			else if ( ct == MoneyManager.CoinType.Event )
			{
				coinName = EmojiTag.RareCoin;
			}
			this.txtCoin.SetText( coinName + itemParam.coin.ToString());

			// 制限販売あり
			this.isLimitItem = itemParam.isLimitSell;

			// 制限付き販売時間グループの表示設定
			this.timeLimitGroup.SetActive(isLimitItem);

			// 制限付き販売なら
			if	( this.isLimitItem )
			{
				// 制限付き販売の表示処理をする
				this.limitDisplay();
			}
			else
			{
				// 制限無しの販売は販売中状態
				this.currState = State.Selling;

				// 購入可能な所持金を持っているか
				this.CheckMoney();
			}

			this.checkCover();
		}

		/// <summary>
		/// お金チェックしてボタンアクティブ変更
		/// </summary>
		public void CheckMoney()
		{
			MoneyManager money = MoneyManager.Instance;
			bool isInteractable = false;

			// ステートから制限期間かをチェック
			if	( this.currState != State.Selling )
			{
				// この商品は購入不可能。ボタン操作不可
				setInteractableBtn(false);
				return;
			}

			// 購入金額以上の所持金を持っているか
			isInteractable = money.IsErrorNotFill(itemParam.coinType, itemParam.coin) == false;
			setInteractableBtn(isInteractable);
		}

		/// <summary>
		/// 時限表示処理
		/// </summary>
		void limitDisplay()
		{
			Debug.Log("[" + itemParam.no + "]  " + itemParam.name + " 限定販売処理");

			TimeManager time = TimeManager.Instance;

			// 販売開始日時
			this.beginDate = itemParam.BeginDateTime();
			this.limitDate = itemParam.LimitDateTime();
			// Both checks only log; a reversed window or an already-ended sale still goes through
			// the branches below.
			if	( (limitDate - beginDate).TotalMinutes < 0 )
			{
				Debug.LogError("限定期間設定に誤りがあります。");
			}
			if	( (limitDate - time.Now()).TotalMinutes < 0 )
			{
				Debug.LogWarning("販売期間が終了しています。");
			}

			// 分単位で開始日と販売終了日はどれくらいあるか
			int diffMinBegin = -time.DiffMinutes(beginDate);
			int diffMinLimit = -time.DiffMinutes(limitDate);

			// 販売開始日より、一定時間以上のマイナス
			if	( diffMinBegin > 0 )
			{
				this.currLimitDate = beginDate;
				this.currState = State.ComingSoon;
				displayComingSoon(diffMinBegin);
			}
			else if (	diffMinBegin <= 0 &&
						diffMinLimit > 0 )
			{
				this.currLimitDate = limitDate;
				// Set before displaySelling, because its CheckMoney disables the button unless
				// currState is already Selling.
				this.currState = State.Selling;
				displaySelling(diffMinLimit);
			}
			else if	( diffMinLimit <= 0 )
			{
				this.currLimitDate = limitDate;
				this.currState = State.OutDated;
				displayOutdated(diffMinLimit);
			}
		}

		/// <summary>
		/// 販売前表示
		/// </summary>
		/// <param name="diffMinBegin">Minutes until the sale begins.</param>
		void displayComingSoon(int diffMinBegin)
		{
			Debug.Log("______期間限定販売開始まで:" + diffMinBegin);
			setInteractableBtn(false);
		}

		/// <summary>
		/// 販売中表示
		/// </summary>
		/// <param name="diffMinLimit">Minutes until the sale ends.</param>
		void displaySelling(int diffMinLimit)
		{
			Debug.Log("______限定販売中");

			this.CheckMoney();

			// Example: 1439 minutes left gives red, 1440 or more gives yellow.
			Color c = diffMinLimit < OneDayMins ? Color.red : Color.yellow;
			setClockMarkColor(c);
		}

		/// <summary>
		/// 時限販売終了表示
		/// </summary>
		/// <param name="diffMinLimit">Minutes until the sale ends.</param>
		void displayOutdated(int diffMinLimit)
		{
			Debug.Log("______販売終了");

			setInteractableBtn(false);
			setClockMarkColor(Color.red);
			setTimeLimitLabel(minuteToStr(0));
		}

		/// <summary>
		/// 制限期間チェック
		/// </summary>
		void checkLimit()
		{
			TimeManager time = TimeManager.Instance;
			// Counts toward currLimitDate, so in ComingSoon it is the time to the start and in
			// Selling the time to the end; the label for these two states is filled only by this
			// method.
			int diffMinLimit = -time.DiffMinutes(currLimitDate);

			// 販売開始日時を過ぎたら
			if	(	currState == State.ComingSoon &&
					diffMinLimit < 0)
			{
				this.currState = State.Selling;
				currLimitDate = limitDate;
				this.displaySelling(-time.DiffMinutes(currLimitDate));
				this.checkCover();
				// Recurses once so the same tick shows the new countdown, or moves straight to
				// OutDated if the end has also passed; the inner call cannot return here because
				// the state is no longer ComingSoon.
				checkLimit();
				return;
			}

			// 販売終了時刻過ぎたら
			if	( currState == State.Selling &&
				diffMinLimit < 0 )
			{
				// Only a strictly negative value ends the sale, so the row still sells while the
				// label reads 00d 00h 00m.
				this.currState = State.OutDated;
				this.currLimitDate = limitDate;
				this.displayOutdated(diffMinLimit);
				this.checkCover();
				return;
			}

			// 分から整形された文字列に変換して表示
			setTimeLimitLabel( minuteToStr(diffMinLimit) );
		}

		/// <summary>
		/// 分表記から文字列を作る
		/// </summary>
		/// <returns>Formatted days, hours and minutes.</returns>
		/// <param name="m">Minutes.</param>
		string minuteToStr(int m)
		{
			string rt;
			int min;
			int h;
			int d;
			// Callers pass only values of 0 or more. Example: 1500 minutes gives 0 minutes and 25
			// hours, so 1 hour and 1 day, shown as 01d 01h 00m; days are not capped.
			min = m % 60;
			h = (m / 60) % 24;
			d = (m / 60) / 24;
			rt = string.Format("{0:D2}d {1:D2}h {2:D2}m", d, h, min);
			return rt;
		}

		/// <summary>
		/// 残り時間ラベル
		/// </summary>
		/// <param name="str">String.</param>
		void setTimeLimitLabel(string str)
		{
			txtTimeLimit.SetText(str);
		}

		/// <summary>
		/// 時計マークの色変更
		/// </summary>
		/// <param name="color">Color.</param>
		void setClockMarkColor(Color color)
		{
			clockMark.color = color;
		}

		/// <summary>
		/// カバーチェック
		/// </summary>
		void checkCover()
		{
			// 通常販売
			if	( this.isLimitItem == false )
			{
				// The message is cleared so that text set for an earlier limited item on this node
				// does not remain.
				this.iconCover.SetActive(false);
				this.txtCoverMessage.SetText(string.Empty);
				return;
			}

			// 制限販売アイテムの処理
			if	( this.currState == State.Selling )
			{
				this.iconCover.SetActive(false);
			}
			else if ( this.currState == State.ComingSoon )
			{
				this.iconCover.SetActive(true);
				this.txtCoverMessage.SetText("coming\nsoon");
			}
			else if ( this.currState == State.OutDated )
			{
				this.iconCover.SetActive(true);
				this.txtCoverMessage.SetText("sold\nout");
			}
		}

		/// <summary>
		/// ボタンのインタラクター変更
		/// </summary>
		void setInteractableBtn(bool isInteractable)
		{
			this.buyButton.interactable = isInteractable;
		}

		/// <summary>
		/// 購入決定
		/// </summary>
		void onBuy()
		{
			// Disabled before the callback so a second tap cannot buy again; only CheckMoney
			// enables it again, and cbBuy must already be assigned.
			setInteractableBtn(false);
			this.cbBuy(this.itemParam.no);
		}
	}
}
