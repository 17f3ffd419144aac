namespace ItemShopScene
{
	using UnityEngine;
	using CommonBratalia;
	using UnityEngine.UI;
	using TMPro;

	/// <summary>
	/// ビュー - アドバイス
	/// </summary>
	public class TipsManager : MonoBehaviour
	{
		[SerializeField]	TextMeshProUGUI textTips;

		/// <summary>
		/// 生成時の処理
		/// </summary>
		void Start()
		{
			// 初回生成
			this.changeText();
		}

		/// <summary>
		/// 毎フレーム処理
		/// </summary>
		void Update()
		{
			// 指定フレームになった
			if	( Time.frameCount % (60*6) == 0 )
			{
				this.changeText();
			}
		}

		/// <summary>
		/// メッセージのアドバイス文言を変える
		/// </summary>
		void changeText()
		{
			string[] tips = IngameTextManager.Instance.ItemShop.Tips;
			// tips must not be empty, or no valid index exists.
			int idx = RandomManager.Instance.IntRandomRange(0, tips.Length);
			textTips.SetText( tips[idx] );
		}
	}
}
