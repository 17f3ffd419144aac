namespace Common
{
    /// <summary>
    /// Saved flag for the shop. It reads false until something saves it.
    /// </summary>
    public class PlayerCheckShopManager
    {
        private static PlayerCheckShopManager instance;
        public static PlayerCheckShopManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayerCheckShopManager();
                }
                return instance;
            }
        }

        public bool IsPlayerChecked()
        {
            // The same key string is used by SavePlayerChecked. Renaming one side loses the saved
            // flag.
            var key = "key_player_checked_shop";
            return CommonBratalia.SaveManager.Instance.LoadBool(key, false);
        }

        public void SavePlayerChecked(bool isChecked)
        {
            var key = "key_player_checked_shop";
            CommonBratalia.SaveManager.Instance.SaveBool(key, isChecked);
        }
    }
}
