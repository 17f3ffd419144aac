/*
 * Builds the shop's item catalog from four inspector-filled lists. Init merges every released
 * entry into one dictionary keyed by item number and fills in its localized name from
 * ItemNameTable. It then rebuilds that dictionary in sortNo order. GetItemParam looks an item up
 * by number, GetItemList returns the released items marked for sale, and ItemParamExtent turns an
 * item's stored sale start and end into DateTime values.
 */
namespace Common
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using CommonBratalia;

	/// <summary>
	/// アイテム管理
	/// </summary>
	public class ItemDataBase : SingletonMonoBehaviour<ItemDataBase>
	{
		/// <summary>
		/// アイテムの種類
		/// </summary>
		public enum Type
		{
			/// <summary>
			/// Cast to int and used as an index into ItemBackDataBase's sprite list, so Hat picks
			/// element 0 and BackGround element 3; that list needs an entry for every value here.
			/// </summary>
			Hat,		//!< 帽子
			Furniture,	//!< 家具
			Carpet,		//!< カーペット
			BackGround,	//!< 背景
		}

		/// <summary>
		/// アイテムのレア度
		/// </summary>
		public enum Rare
		{
			Normal,		//!< 通常
			Star1,		//!< ゴールド１
			Star2,		//!< ゴールド２
			Star3,		//!< ゴールド３
		}

		/// <summary>
		/// アイテムパラメーター
		/// </summary>
		[Serializable]
		public class ItemParam
		{
			public bool isRelease;				//!< リリースしているか
			public bool isSell;					//!< 販売しているか
			public string name;					//!< 名前
			public int no;						//!< 管理ＮＯ
			public int sortNo;					//!< ソート用の管理ＮＯ
			public Type type;					//!< 種類
			public MoneyManager.CoinType coinType;	//!< コインの種類
			public int coin;					//!< 消費コイン
			public GameObject prefab;			//!< prefab
			public Sprite sprite;				//!< 画像
			public Rare rare;					//!< レア度

			public bool isLimitUseCount;		//!< 使用回数制限をするか
			public int canUseCount;				//!< 使用許可回数 -1:無制限

			public bool isLimitSell;			//!< 特定日時からの限定販売か
			public DateTimeElement beginDate;	//!< (isLimitSell)販売開始時刻
			public DateTimeElement limitDate;	//!< (isLimitSell)販売終了時刻
		}

		/// <summary>
		/// 日付
		/// </summary>
		[Serializable]
		public class DateTimeElement
		{
			public int year;
			public int month;
			public int day;
			public int hour;
			public int minute;
		}

		/// <summary>
		/// fields
		/// </summary>
		Dictionary<int, ItemParam> dictItemParam = new Dictionary<int, ItemParam>();

		/// <summary>
		/// The numbering ranges in these headers are not checked; the only check is that Add in
		/// initParams throws when an item number appears twice across all four lists.
		/// </summary>
		[Header("通常 No.1 ~ No.99")]
		[SerializeField]
		List<ItemParam> itemParams_normal = new List<ItemParam>();

		[Header("通常広告報酬限定 No.101 ~ 199")]
		[SerializeField]
		List<ItemParam> itemParams_normalReward = new List<ItemParam>();

		[Header("シーズン01 No.1011 ~ No.1019")]
		[SerializeField]
		List<ItemParam> itemParams_season01 = new List<ItemParam>();

		[Header("シーズン02 No.1021 ~ No.1029")]
		[SerializeField]
		List<ItemParam> itemParams_season02 = new List<ItemParam>();

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
		{
			// Each call adds to the same dictionary, so released items from all four lists are
			// merged; calling Init a second time would meet numbers already added and throw.
			initParams(itemParams_normal);
			initParams(itemParams_normalReward);
			initParams(itemParams_season01);
			initParams(itemParams_season02);

			// ソートしてListにする
			var param = dictItemParam.Values.OrderBy
				(
					p =>
					{
						return p.sortNo;
					}
				);
			// Materialized before the Clear below, because OrderBy is lazy and would otherwise
			// read the dictionary after it had been emptied.
			var list = param.ToList();

			// 辞書クリアして、マージしたListから辞書を作る
			this.dictItemParam.Clear();
			foreach (var p in list)
			{
				// GetItemList reads Values, so the order the entries enumerate in here is the
				// order the shop shows and the index each scroll node uses.
				this.dictItemParam[p.no] = p;
			}
		}

		/// <summary>
		/// 引数のParamListから、辞書にセットする
		/// </summary>
		void initParams(List<ItemParam> paramList)
		{
			// 要素数なし
			if	( paramList.Count == 0 )
			{
				return;
			}

			for	( int i = 0; i < paramList.Count; ++i )
			{
				ItemParam param = paramList[i];
				// アイテムは利用可能か
				if	( param.isRelease )
				{
					dictItemParam.Add(param.no, param);
				}

				// 使用回数制限が設定されていれば警告を出す
				if	(	param.isRelease &&
						param.canUseCount != -1 )
				{
					Debug.LogWarning("" + param.name + "の使用限度回数を " + param.canUseCount + " に設定しています。");
				}

				// 名前を代入
				ItemNameTable table = ItemNameTable.Instance;
				// Runs for every entry, released or not, and overwrites the inspector name;
				// ItemNameTable.Init must already have run, and the name stays in the language
				// current at this call.
				param.name = table.GetName(param.no);
			}
		}

		/// <summary>
		/// アイテムパラメーター取得
		/// </summary>
		public ItemParam GetItemParam(int no)
		{
			// Throws KeyNotFoundException for a number that is unknown or whose entry was not
			// released.
			return dictItemParam[no];
		}

		/// <summary>
		/// 販売しているアイテムのリストを取得
		/// </summary>
		public List<ItemParam> GetItemList()
		{
			return dictItemParam.Values.Where(p => p.isSell).ToList();
		}
	}

	/// <summary>
	/// アイテムパラメーター拡張
	/// </summary>
	public static class ItemParamExtent
	{
		/// <summary>
		/// 販売開始日時の取得
		/// </summary>
		public static DateTime BeginDateTime(this ItemDataBase.ItemParam self)
		{
			return dateTime(self.beginDate);
		}

		/// <summary>
		/// 販売終了日時の取得
		/// </summary>
		public static DateTime LimitDateTime(this ItemDataBase.ItemParam self)
		{
			return dateTime(self.limitDate);
		}

		/// <summary>
		/// DateTimeElementからDateTimeに変換
		/// </summary>
		static DateTime dateTime(ItemDataBase.DateTimeElement d)
		{
			// Seconds are always 0; invalid fields such as month 0 make the constructor throw
			// ArgumentOutOfRangeException.
			return new DateTime(d.year, d.month, d.day, d.hour, d.minute, 0);
		}
	}
}
