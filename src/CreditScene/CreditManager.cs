/*
 * Runs the credit screen, which is loaded as an additive scene. Init opens the fade, fills in the
 * version and localized texts, and wires both back buttons to closeScene. Closing fades out,
 * unloads only the credit scene, then fades back in over the scene that remains.
 */
using CommonBratalia;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Common;

namespace CreditScene
{
	/// <summary>
	/// クレジットマネージャ
	/// </summary>
	public class CreditManager : SceneBase
	{
		[SerializeField]
		private Button backCoverBtn;			//背景ボタン

		[SerializeField]
		private Button backBtn;			//バックボタン

		[SerializeField]
		TextMeshProUGUI textVesion;   //バージョン

		[SerializeField]
		TextMeshProUGUI textTitle;   //タイトル

		[SerializeField]
		TextMeshProUGUI textCenter;   //テキスト

		[SerializeField]
		TextMeshProUGUI textReviewBtn;   //レビューボタン

		[SerializeField]
		TextMeshProUGUI textSupportBtn;   //開発者サポート

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			//フェードを開ける
			FadeManager.Instance.Open(null, 0.3f);

			//バージョン情報
			textVesion.SetText(string.Format("version:{0}", Application.version));

			//イベント付与
			backCoverBtn.onClick.AddListener(closeScene);
			// The cover and the back button share one handler, and calling Init again would add
			// each listener a second time.
			backBtn.onClick.AddListener(closeScene);

			//テキスト
			IngameText.CreditText txt = IngameTextManager.Instance.Credit;
			textTitle.SetText(txt.Title);
			textCenter.SetText(txt.Center);
			textReviewBtn.SetText(txt.Review);
			textSupportBtn.SetText(txt.Support);
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		void closeScene()
		{
			// The unload waits for the fade to finish closing, so the scene is removed while the
			// screen is covered.
			System.Action callback = () =>
			{
				//閉じたいシーンのみ閉じる
				SceneLoader.Instance.UnloadAddSceneAsync(SceneName.Credit,
					() =>
					{
						FadeManager.Instance.Open(null, 0.3f);
					});
			};

			//フェードを閉じる
			FadeManager.Instance.Close(callback, 0.3f);
		}
	}
}
