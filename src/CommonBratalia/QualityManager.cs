/*
 * Lazily created singleton that sets Unity's target frame rate and vertical sync globally, then
 * logs the values Unity reports back.
 */
using UnityEngine;

namespace CommonBratalia {
	/// <summary>
	/// Class
	/// </summary>
	/// <description>
	/// 画質，パフォーマンス面を制御 
	/// </description>
	public class QualityManager {

		static QualityManager instance;

		/// <summary>
		/// クラスのシングルトンインスタンス
		/// </summary>
		/// <value>The instance.</value>
		public static QualityManager Instance {
			get	{
				if(instance == null)
					instance = new QualityManager();
				return instance;
			}
		}


		/**
		 * GraphicSettingsで目標FPSを設定する
		 */
		public void SetTargetFps(int frameCount, bool isVsync) {
			
			Application.targetFrameRate = frameCount;

			// A vSyncCount of 1 waits for each vertical blank; 0 turns syncing off.
			QualitySettings.vSyncCount = isVsync ? 1 : 0;

			Debug.Log("目標フレームレート:" + Application.targetFrameRate +
			"  (垂直同期:" + QualitySettings.vSyncCount + ")");	
		}
	}
}
