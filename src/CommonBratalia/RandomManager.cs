using UnityEngine;

namespace CommonBratalia {
	/// <summary>
	/// ランダム制御マネージャ
	/// </summary>
	public class RandomManager	{
		
		static RandomManager instance;

		/// <summary>
		/// クラスのシングルトンインスタンス
		/// </summary>
		/// <value>The instance.</value>
		public static RandomManager Instance {
			get	{
				if(instance == null)
					instance = new RandomManager();
				return instance;
			}
		}


		/// <summary>
		/// Ints the 範囲内の randome range.
		/// </summary>
		/// <returns>The 範囲内の randome range.</returns>
		/// <param name="min">最小値.</param>
		/// <param name="max">最大値.</param>
		public int IntRandomRange(int min, int max) {
			// Unity's int Range excludes max: Range(0, 3) gives 0, 1 or 2.
			return UnityEngine.Random.Range(min, max);
		}

		public int IntRandomRangeIncludeMax(int min, int max) {
			// Adding one lets max itself be drawn: min 1, max 6 gives 1 to 6.
			return UnityEngine.Random.Range(min, max +1);
		}

		/// <summary>
		/// Floats the random range.
		/// </summary>
		/// <returns>The random range.</returns>
		/// <param name="min">Minimum.</param>
		/// <param name="max">Max.</param>
		public float FloatRandomRange(float min, float max) {
			// Unity's float Range includes both ends.
			return UnityEngine.Random.Range(min, max);
		}


		/// <summary>
		/// Floats the random donuts.
		/// </summary>
		/// <returns>The random donuts.</returns>
		/// <param name="min">Minimum ドーナツの内径.</param>
		/// <param name="max">Max		ドーナツの外径.</param>
		public float FloatRandomDonutsRange(float min, float max) {
			// Negative input only logs a warning; a value is still returned.
			if (min < 0 || max < 0) {
				Debug.LogWarning("負の値は意味がありません");
			}

			// About half the draws are negated, so min 2, max 5 gives a value in -5..-2 or 2..5.
			float sign = (FloatRandomRange(0, 1) <= 0.5f) ? -1 : 1;
			return FloatRandomRange(min, max) * sign;
		}
	}
}
