namespace Common
{
    /// <summary>
    /// Saved flag for the review dialog. It reads false until something saves it.
    /// </summary>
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
            // The same key string is used by SavePlayerChecked. Renaming one side loses the saved
            // flag.
            var key = "key_player_watch_review_dialog";
            return CommonBratalia.SaveManager.Instance.LoadBool(key, false);
        }

        public void SavePlayerChecked(bool isChecked)
        {
            var key = "key_player_watch_review_dialog";
            CommonBratalia.SaveManager.Instance.SaveBool(key, isChecked);
        }
    }
}
