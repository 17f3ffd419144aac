/*
 * Holds scene names as constants so every loader uses one spelling; CreditManager and
 * EventNoticeManager pass Credit and EventNotice to unload their own additive scenes.
 */
namespace Common
{
	/// <summary>
	/// シーン名を定義する
	/// </summary>
	public class SceneName
	{
		/// <summary>
		/// Each value must exactly match a scene name known to the scene loader.
		/// </summary>
		public const string Logo = "SceneBrataliaLogo";				//ロゴシーン

		public const string Home = "SceneHome";						//ホームシーン

		public const string ItemSlot = "SceneItemSlot";             //インベントリシーン

		public const string ItemShop = "SceneItemShop";             //アイテム屋シーン

		public const string Present = "ScenePresent";				//プレゼントシーン

		public const string EventNotice = "SceneEventNotice";		//イベント画面

		public const string Credit = "SceneCredit";					//クレジット画面

		public const string Tutorial = "SceneTutorial";				//チュートリアル画面

		public const string LanguageSelect = "SceneLanguageSelect";	//言語選択画面

	}
}
