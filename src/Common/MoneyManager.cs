/*
 * Keeps the normal and rare coin balances in reactive properties so observers can follow changes.
 * Load reads both from save, falling back to the starting amounts in HomeSetting. Each change
 * writes the new value through SetInt. The rare path and the isSave path then call Save, which
 * stores both balances through SaveInt. The Event type is accepted everywhere but moves no money,
 * and None is always reported as not enough.
 */
using UniRx;

namespace Common
{
    public class MoneyManager
    {
        public enum CoinType
        {
            None = -1,
            Normal,
            Rare,
            Event,
        }

        private static MoneyManager instance;

        private IntReactiveProperty currNormalMoney = new IntReactiveProperty(0);
        private IntReactiveProperty currRareMoney = new IntReactiveProperty(0);

        public static MoneyManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MoneyManager();
                }
                return instance;
            }
        }

        public IReadOnlyReactiveProperty<int> CurrNormalMoney
        {
            get { return currNormalMoney; }
        }
        public IReadOnlyReactiveProperty<int> CurrRareMoney
        {
            get { return currRareMoney; }
        }

        public void Load()
        {
            // Load has to run before the balances mean anything, since both start at 0.
            currNormalMoney.Value = CommonBratalia.SaveManager.Instance.LoadInt(SaveKeyDefine.KEY_NORMAL_MONEY, HomeScene.HomeSetting.FirstNormalMoney);
            currRareMoney.Value = CommonBratalia.SaveManager.Instance.LoadInt(SaveKeyDefine.KEY_RARE_MONEY, HomeScene.HomeSetting.FirstRareMoney);
            // On a first run, or whenever the normal balance equals the starting amount, both
            // balances are written back so their keys exist in save data.
            if (currNormalMoney.Value == HomeScene.HomeSetting.FirstNormalMoney)
            {
                Save();
            }
        }

        public void Save()
        {
            CommonBratalia.SaveManager.Instance.SaveInt(SaveKeyDefine.KEY_NORMAL_MONEY, currNormalMoney.Value);
            CommonBratalia.SaveManager.Instance.SaveInt(SaveKeyDefine.KEY_RARE_MONEY, currRareMoney.Value);
            UnityEngine.Debug.Log($"お金セーブ 普通金:{CurrNormalMoney}  レア金:{CurrRareMoney}");
        }

        /// <summary>
        /// Returns true when a payment cannot be made. With a normal balance of 50, a cost of 80
        /// gives true and a cost of 50 gives false. Event always gives false.
        /// </summary>
        public bool IsErrorNotFill(CoinType coinType, int count)
        {
            bool result = false;

            if (coinType == CoinType.None)
            {
                result = true;
            }
            else if (coinType == CoinType.Normal && CurrNormalMoney.Value < count)
            {
                result = true;
            }
            else if (coinType == CoinType.Rare && CurrRareMoney.Value < count)
            {
                result = true;
            }
            else if (coinType == CoinType.Event)
            {
                // none
            }

            return result;
        }

        /// <summary>
        /// No balance check happens here, so a balance can go below zero unless IsErrorNotFill is
        /// consulted first.
        /// </summary>
        public void SubMoney(CoinType coinType, int count)
        {
            if (coinType == CoinType.Normal)
            {
                this.SubNormalMoney(count, true);
            }
            else if (coinType == CoinType.Rare)
            {
                this.SubRareMoney(count);
            }
            else if (coinType == CoinType.Event)
            {
                // nothing
            }
        }

        public void AddMoney(CoinType coinType, int count)
        {
            if (coinType == CoinType.Normal)
            {
                this.AddNormalMoney(count, true);
            }
            else if (coinType == CoinType.Rare)
            {
                this.AddRareMoney(count);
            }
            else if (coinType == CoinType.Event)
            {
                // nothing
            }
        }

        /// <summary>
        /// With isSave false, only SetInt runs, and Save (SaveInt for both keys plus the log) is
        /// left to a later call.
        /// </summary>
        public void AddNormalMoney(int num, bool isSave)
        {
            currNormalMoney.Value += num;
            CommonBratalia.SaveManager.Instance.SetInt(SaveKeyDefine.KEY_NORMAL_MONEY, currNormalMoney.Value);
            if (isSave)
            {
                this.Save();
            }
        }

        /// <summary>
        /// Rare changes have no isSave option and always finish with Save.
        /// </summary>
        public void AddRareMoney(int num)
        {
            currRareMoney.Value += num;
            CommonBratalia.SaveManager.Instance.SetInt(SaveKeyDefine.KEY_RARE_MONEY, currRareMoney.Value);
            this.Save();
        }

        public void SubNormalMoney(int num, bool isSave)
        {
            currNormalMoney.Value -= num;
            CommonBratalia.SaveManager.Instance.SetInt(SaveKeyDefine.KEY_NORMAL_MONEY, currNormalMoney.Value);
            if (isSave)
            {
                this.Save();
            }
        }

        public void SubRareMoney(int num)
        {
            currRareMoney.Value -= num;
            CommonBratalia.SaveManager.Instance.SetInt(SaveKeyDefine.KEY_RARE_MONEY, currRareMoney.Value);
            this.Save();
        }
    }
}
