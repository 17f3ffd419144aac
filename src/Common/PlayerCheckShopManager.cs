/*
 * A lazily created singleton that reads and writes one saved flag marking whether the player has
 * checked the shop. It reads false until SavePlayerChecked stores a value.
 */
namespace Common
{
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
            return CommonBratalia.SaveManager.Instance.LoadBool(SaveKeyDefine.KEY_PLAYER_CHECKED_SHOP, false);
        }

        public void SavePlayerChecked(bool isChecked)
        {
            CommonBratalia.SaveManager.Instance.SaveBool(SaveKeyDefine.KEY_PLAYER_CHECKED_SHOP, isChecked);
        }
    }
}
