/*
 * A lazily created singleton that reads and writes one saved flag marking whether the player has
 * seen the review dialog. It reads false until SavePlayerChecked stores a value.
 */
namespace Common
{
    public class PlayerCheckReviewManager
    {
        private static PlayerCheckReviewManager instance;
        public static PlayerCheckReviewManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayerCheckReviewManager();
                }
                return instance;
            }
        }

        public bool IsPlayerChecked()
        {
            return CommonBratalia.SaveManager.Instance.LoadBool(SaveKeyDefine.KEY_PLAYER_WATCH_REVIEW_DIALOG, false);
        }

        public void SavePlayerChecked(bool isChecked)
        {
            CommonBratalia.SaveManager.Instance.SaveBool(SaveKeyDefine.KEY_PLAYER_WATCH_REVIEW_DIALOG, isChecked);
        }
    }
}
