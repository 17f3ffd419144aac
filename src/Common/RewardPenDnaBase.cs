using CommonBratalia;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// 報酬ペンギン作成用データベース
	/// シーン間共通のデータや演出
	/// </summary>
	public class RewardPenDnaBase : SingletonMonoBehaviour<RewardPenDnaBase>
	{
		/// <summary>
		/// 卵の色タイプ
		/// </summary>
		public enum EggColorType
		{
			Normal,	//ノーマル
			Rare,	//レア

			Event,	//イベント報酬
		}

		//孵化してないペンギンのタイプ
		public enum Type
		{
			/// <summary>
			/// None is -1, so passing it to CreateDnaElementScrObj would index dnaScrObjs at -1 and
			/// throw.
			/// </summary>
			None = -1,

			Normal_RareB,	//ノーマル レアB
			Normal_RareA,	//ノーマル レアA
			Normal_RareS,	//ノーマル レアS

		}

		[SerializeField]
		private PenguinDnaElementScrObj[] dnaScrObjs = null;

		/// <summary>
		/// DNA要素の作成
		/// </summary>
		public PenguinDnaElementScrObj CreateDnaElementScrObj(Type type)
		{
			// Returns a new copy each time, so changes to the result do not touch the shared asset
			// in dnaScrObjs. The array order must match the Type values.
			return Instantiate(dnaScrObjs[(int)type]);
		}

		/// <summary>
		/// 卵の色タイプ取得
		/// </summary>
		public EggColorType GetEggColorType(Type type)
		{
			switch (type)
			{
				// Only the S rank gives a Rare egg. The B and A ranks both show as Normal.
				case Type.Normal_RareB:
					return EggColorType.Normal;

				case Type.Normal_RareA:
					return EggColorType.Normal;

				case Type.Normal_RareS:
					return EggColorType.Rare;

				default:
					Debug.LogWarning("本来通るはずのない処理");
					return EggColorType.Normal;
			}
		}
	}
}
