/*
 * Picks reward icons from one sprite list set in the inspector, using the private Type enum's
 * order as the index, so the list must hold NormalCoin, RareCoin, NormalEgg, RareEgg, EventCoin in
 * that order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// 報酬の画像ベース
	/// </summary>
	public class RewardImageBase : MonoBehaviour
	{
		private enum Type
		{
			NormalCoin,
			RareCoin,
			NormalEgg,
			RareEgg,
			EventCoin,
		}

		[SerializeField]
		private List<Sprite> spriteList = new List<Sprite>();


		public Sprite GetEggSprite(RewardPenDnaBase.EggColorType eggColorType)
		{
			switch (eggColorType)
			{
				case RewardPenDnaBase.EggColorType.Normal:
					return spriteList[(int)Type.NormalEgg];

				case RewardPenDnaBase.EggColorType.Rare:
					return spriteList[(int)Type.RareEgg];

				// EggColorType.Event and any other value land here, log an error and fall back to
				// the normal egg sprite.
				default:
					Debug.LogError("報酬画像取得エラー");
					return spriteList[(int)Type.NormalEgg];
			}
		}

		//コインの画像を取得
		public Sprite GetCoinSprite(MoneyManager.CoinType coinType)
		{
			switch (coinType)
			{
				case MoneyManager.CoinType.Normal:
					return spriteList[(int)Type.NormalCoin];

				case MoneyManager.CoinType.Rare:
					return spriteList[(int)Type.RareCoin];

				default:
					Debug.LogError("報酬画像取得エラー");
					return spriteList[(int)Type.NormalCoin];
			}
		}
	}
}
