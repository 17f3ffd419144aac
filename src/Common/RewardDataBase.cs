using System;
using System.Collections.Generic;
using UnityEngine;
using static Common.MoneyManager;
using CommonBratalia;
using System.Linq;

namespace Common
{
	/// <summary>
	/// 報酬データベース
	/// シーン間共通のデータや演出
	/// </summary>
	public class RewardDataBase : SingletonMonoBehaviour<RewardDataBase>
	{
		public enum Type
		{
			Coin,	//コイン
			Egg,	//卵
			Item,	//アイテム
		}

		//1個のノーマル卵
		[Header("OneNormalEgg")]
		[SerializeField]
		private RewardParam oneNormalEgg;

		//確定コイン
		[Header("DecidedNormalCoin")]
		[SerializeField]
		private RewardParam decidedNormalCoin;

		[Serializable]
		public class RewardParam
		{
			public bool isRelease;								//アイテムの放出
			public float perRate;        						//選択された時の確率（0は放出しない演算）（-1はランダムの余白）
																//※Sランク用ダミー（-1）を入れてね
			public Type type;					                //報酬の種類
			public CoinType coinType;			                //コインの種類（コイン時のみ有効）
			public RewardPenDnaBase.Type penDnaType;			//卵の種類（卵の時のみ有効）
			public int count;					                //コイン枚数や卵の孵化時間など（分）
			public int itemNo;					                //アイテムNoItemIdのリストの要素数と合ってると推奨
			public bool isLimitRelease;							//制限付きのアイテムの放出 Item専用
			public ItemDataBase.DateTimeElement beginDate;		//制限付きのアイテムの開始日 Item専用
			public ItemDataBase.DateTimeElement limitDate;		//制限付きのアイテムの制限日 Item専用
		}

		//ログインボーナス獲得
		[Header("LoginBonus Confirm")]
		[SerializeField]
		private RewardParam loginBonusConfirm;

		//ログインボーナス（広告付き）獲得
		[Header("LoginBonus Watch Ad")]
		[SerializeField]
		private RewardParam loginBonusWatchAd;


		//レビュー報酬
		[Header("ReviewReward")]
		[SerializeField]
		private RewardParam reviewReward;


		//SSシェア報酬
		[Header("SSShareReward")]
		[SerializeField]
		private RewardParam ssShareReward;

		//=========================================
		//Bのレアリティの報酬リスト
		[Header("B Rare")]
		[SerializeField]
		private List<RewardParam> List_B = new List<RewardParam>();

		//Aのレアリティの報酬リスト
		[Header("A Rare")]
		[SerializeField]
		private List<RewardParam> List_A = new List<RewardParam>();

		//Sのレアリティの報酬リスト
		[Header("S Rare")]
		[SerializeField]
		private List<RewardParam> List_S = new List<RewardParam>();

		//Bアイテム選択抽選プール
		List<RewardParam> poolB = new List<RewardParam>();

		//Aアイテム選択抽選プール
		List<RewardParam> poolA = new List<RewardParam>();

		//Sアイテム選択抽選プール
		List<RewardParam> poolS = new List<RewardParam>();

		//報酬なし
		RewardParam outRewardB = null;
		RewardParam outRewardA = null;
		RewardParam outRewardS = null;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			//報酬なしを探してくる
			outRewardB = List_B.First(p => p.perRate == -1);
			// Each rarity list must hold one entry with perRate -1, or First throws
			// InvalidOperationException. That entry fills the unused share of the 100-slot pool.
			outRewardA = List_A.First(p => p.perRate == -1);
			outRewardS = List_S.First(p => p.perRate == -1);
		}

		//リストをゲットする
		public List<RewardParam> GetListB(){ return List_B; }

		//リストをゲットする
		public List<RewardParam> GetListA() { return List_A; }

		//リストをゲットする
		public List<RewardParam> GetListS() { return List_S; }

		/// <summary>
		/// 確率報酬B取得
		/// </summary>
		public RewardParam GetRewardB()
		{
			// The pool is rebuilt on every draw, so edits to List_B in the inspector take effect
			// on the next call.
			readyPool(List_B, poolB, outRewardB);
			RewardParam returnParam = getReward(poolB);
			// Clears all three pools, not only poolB, so no pool keeps entries between draws.
			clearPool();

			return returnParam;
		}

		/// <summary>
		/// 確率報酬A取得
		/// </summary>
		public RewardParam GetRewardA()
		{
			readyPool(List_A, poolA, outRewardA);
			RewardParam returnParam = getReward(poolA);
			clearPool();

			return returnParam;
		}

		/// <summary>
		/// 確率報酬S取得
		/// </summary>
		public RewardParam GetRewardS()
		{
			readyPool(List_S, poolS, outRewardS);
			RewardParam returnParam = getReward(poolS);
			clearPool();

			return returnParam;
		}

		//プールをクリア
		void clearPool()
		{
			if (poolB.Count > 0)
				poolB.Clear();

			if (poolA.Count > 0)
				poolA.Clear();

			if (poolS.Count > 0)
				poolS.Clear();
		}

		/// <summary>
		/// 使用するプールの調整
		/// 得られる報酬は多く、得られないものは少なくしたい 合計で100を超えたら危険な数値です
		/// </summary>
		void readyPool(List<RewardParam> list, List<RewardParam> pool, RewardParam outParam)
		{
			// Cleared first so that copies from an earlier build are never counted twice.
			pool.Clear();

			for (int i = 0; i < list.Count; i++)
			{
				// The -1 filler entry is not counted here. It only pads the pool below.
				if (list[i].perRate == -1)
					continue;

				// An entry is added once per whole unit of perRate, rounded up for fractions. With
				// 2.5 it goes in 3 times, and with 0 it never goes in.
				for (int j = 0; j < list[i].perRate; ++j)
				{
					pool.Add(list[ i ]);
				}
			}

			// Pads the pool to 100 slots with the filler entry. For example, rates 30 and 20 give
			// 50 slots plus 50 filler slots. If the rates add up to more than 100, fillCount is
			// negative and no filler is added.
			int fillCount = 100 - pool.Count;
			for (int i = 0; i < fillCount; i++)
			{
				pool.Add(outParam);
			}
		}

		/// <summary>
		/// 報酬を得る
		/// </summary>
		RewardParam getReward(List<RewardParam> pool)
		{
			RewardParam result = null;

			try
			{
				// The index is drawn from the range 0 to 100, so each slot stands for about 1 in
				// 100. Any index outside the pool throws and lands in the catch below.
				result = pool[RandomManager.Instance.IntRandomRange(0, 100)];
			}
			catch
			{
				Debug.LogError("プールカウント:" + pool.Count);
				// A failed draw still returns a reward, the fixed coin reward, instead of null.
				result = decidedNormalCoin;
			}

			return result;
		}
		/// <summary>
		/// 1つの卵ゲッツ
		/// </summary>
		public RewardParam GetOneNormalEgg() { return oneNormalEgg; }

		/// <summary>
		/// 固定報酬ゲッツ コインのみ
		/// </summary>
		public RewardParam GetDecidedNormalCoin() { return decidedNormalCoin; }

		/// <summary>
		/// ログインボーナスをゲッツ
		/// </summary>
		public RewardParam GetLoginBonus(bool isWatchAd)
		{
			// Returns one of two fixed inspector entries and draws nothing at random.
			return isWatchAd ? loginBonusWatchAd : loginBonusConfirm;
		}

		/// <summary>
		/// レビューの報酬を得る
		/// </summary>
		public RewardParam GetReviewReward()
		{
			return reviewReward;
		}

		/// <summary>
		/// SSシェアの報酬を得る
		/// </summary>
		public RewardParam GetSSShareReward()
		{
			return ssShareReward;
		}
	}
}
