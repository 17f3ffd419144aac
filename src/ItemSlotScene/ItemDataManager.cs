/*
 * Lazily created singleton that builds new owned-item records in Stock state and maps an item
 * number to its type through Common.ItemDataBase.
 */
using UnityEngine;

namespace ItemSlotScene
{
    /// <summary>
    /// 「アイテムの種類」として一括管理する
    /// </summary>
    public class ItemDataManager
    {
        private static ItemDataManager instance;
        public static ItemDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ItemDataManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Stored in ItemData.State as an int: None -1, Stock 0, Equip 1.
        /// </summary>
        public enum State
        {
            None = -1,
            Stock,
            Equip,
        }

        public ItemDataManager()
        {
        }

        //データ生成
        public ItemData CreateItemData(int no)
        {
            //ユニークなid登録
            int uniqueId = ItemDataListManager.Instance.GetUniqueId();
            // The item is not added to the list here, so until AddItemData stores it, a second
            // call returns the same id.
            ItemData itemData = new ItemData { No = no, Id = uniqueId, State = (int)State.Stock };
            return itemData;
        }

        //通し番号からタイプを取得
        public Common.ItemDataBase.Type GetTypeFromNo(int no)
        {
            return Common.ItemDataBase.Instance.GetItemParam(no).type;
        }
    }
}
