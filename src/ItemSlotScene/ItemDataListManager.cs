/*
 * Keeps the player's owned items as an in-memory list of ItemData, saved as JSON through
 * SaveManager under one key. LoadItemDataList fills the list from storage. AddItemData,
 * ChangeState, RemoveItemData and ResetItemDataList rewrite the whole saved list after each
 * change. The pen-id and position updates change items in memory only, and those changes reach
 * storage on the next saving call. Items are found by Id, and ItemDataManager supplies the item
 * type used to pick out furniture and carpets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace ItemSlotScene
{
    /// <summary>
    /// 
    /// 所持アイテムリストを加工して表示するための管理クラス
    /// 
    /// 「アロマランプの所持数」のような使い方をする
    /// 
    /// </summary>
    public class ItemDataListManager
    {
        /// <summary>
        /// Created lazily on first access to Instance, with no locking.
        /// </summary>
        private static ItemDataListManager instance;

        //アイテム追加時コールバック
        public Action cbAddItem;

        public static ItemDataListManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ItemDataListManager();
                }
                return instance;
            }
        }

        List<ItemData> itemDataList = new List<ItemData>();
        /// <summary>
        /// This is a read-only view of the live list, so later adds and removes show through it.
        /// ResetItemDataList swaps in a new list, so a view taken before that still shows the old
        /// one.
        /// </summary>
        public IList<ItemData> ItemList => itemDataList.AsReadOnly();

        public ItemDataListManager()
        {
        }

        //リスト読み込み
        public void LoadItemDataList()
        {
            // Cleared first so that loading again replaces the contents instead of appending
            // duplicates.
            itemDataList.Clear();

            string saveStr = CommonBratalia.SaveManager.Instance.LoadString(SaveKeyDefine.KEY_ITEM_LIST);
            // An empty saved string leaves the list empty and skips JSON parsing.
            if (saveStr == string.Empty)
            {
                Debug.Log("アイテムリスト初回ロード");
                return;
            }

            ItemListData saveItemData = JsonUtility.FromJson<ItemListData>(saveStr);
            foreach (ItemData itemData in saveItemData.ItemDatas)
            {
                itemDataList.Add(itemData);
            }
        }

        //リスト保存
        private void saveItemDataList()
        {
            // The list goes through the ItemListData wrapper because JsonUtility cannot serialize
            // a top-level array or list by itself.
            ItemData[] items = itemDataList.ToArray();
            ItemListData itemList = new ItemListData(items);
            string jsonStr = JsonUtility.ToJson(itemList);
            CommonBratalia.SaveManager.Instance.SaveString(SaveKeyDefine.KEY_ITEM_LIST, jsonStr);
            Debug.Log("### アイテムデータ Json saved:" + jsonStr);
        }

        //データを追加
        public void AddItemData(ItemData itemData)
        {
            itemDataList.Add(itemData);
            // Saved before the callback runs, so listeners see the item already stored.
            saveItemDataList();
            if (null != cbAddItem)
            {
                cbAddItem();
            }
            debugLog();
        }

        //帽子idからペンidを取得
        public int GetPenIdFromHat(int itemId)
        {
            // First throws InvalidOperationException when no item has this Id, and the same holds
            // for every Id lookup below.
            ItemData itemData = itemDataList.First(i => i.Id == itemId);
            return itemData.penId;
        }

        //状態更新
        public void ChangeState(int id, ItemDataManager.State state)
        {
            // The enum is stored as its int value (Stock 0, Equip 1).
            itemDataList.First(i => i.Id == id).State = (int)state;
            saveItemDataList();
            debugLog();
        }

        //ボールペンアイテムに使われるペンidを更新
        public void UpdateHatPenId(int id, int penId)
        {
            ItemData itemData = itemDataList.First(i => i.Id == id);
            // Changed in memory only; it is saved by the next AddItemData, ChangeState,
            // RemoveItemData or ResetItemDataList.
            itemData.penId = penId;
        }

        //位置情報更新・家具
        public void UpdateFurniturePosition(int id, Vector3 pos, float yRot)
        {
            ItemData item = itemDataList.First(i => i.Id == id);

            // A type mismatch is only logged, and the position is still written, in memory only
            // until the next saving call.
            if (ItemDataManager.Instance.GetTypeFromNo(item.No) != Common.ItemDataBase.Type.Furniture)
            {
                Debug.LogError("家具じゃない");
            }

            item.px = pos.x;
            item.py = pos.y;
            item.pz = pos.z;
            item.yRot = yRot;
        }

        //位置情報更新・カーペット
        public void UpdateCarpetPosition(int id, Vector3 pos, float yRot)
        {
            ItemData item = itemDataList.First(i => i.Id == id);

            if (ItemDataManager.Instance.GetTypeFromNo(item.No) != Common.ItemDataBase.Type.Carpet)
            {
                Debug.LogError("カーペットじゃない");
            }

            item.px = pos.x;
            item.py = pos.y;
            item.pz = pos.z;
            item.yRot = yRot;
        }


        /// <summary>
        /// 装備中の家具のみの配列を取得(配置に使用)
        /// </summary>
        public IList<ItemData> GetEquipedFurnitureList()
        {
            // Filters on equipped state before looking up the type, and ToList copies the result,
            // so the returned list stays fixed when the item list changes.
            var result = itemDataList.Where(i => i.State == (int)ItemDataManager.State.Equip)
                                    .Where(i => ItemDataManager.Instance.GetTypeFromNo(i.No) == Common.ItemDataBase.Type.Furniture).ToList();
            return result.AsReadOnly();
        }

        /// <summary>
        /// 装備中のカーペットのみの配列を取得(配置に使用)
        /// </summary>
        public IList<ItemData> GetEquipedCarpetList()
        {
            var result = itemDataList.Where(i => i.State == (int)ItemDataManager.State.Equip)
                                    .Where(i => ItemDataManager.Instance.GetTypeFromNo(i.No) == Common.ItemDataBase.Type.Carpet).ToList();
            return result.AsReadOnly();
        }

        //配置時相互リンクのためにマスターからno取得
        public int GetNoFromId(int id)
        {
            return itemDataList.First(i => i.Id == id).No;
        }

        //削除
        public void RemoveItemData(ItemData itemData)
        {
            itemDataList.Remove(itemData);
            saveItemDataList();
            debugLog();
        }

        //追加時にユニークなidを取得
        public int GetUniqueId()
        {
            // With no items the first id is 0; otherwise the id is one past the largest, e.g. ids
            // 0, 3, 5 give 6.
            if(itemDataList.Count ==0)
            {
                return 0;
            }
            
            int maxId = itemDataList.Max(r => r.Id);
            return maxId + 1;
        }

        //所持数
        public int GetItemCount()
        {
            return itemDataList.Count;
        }

        private void debugLog()
        {
            //デバッグ用ログ
            Debug.Log("========所持品デバッグ========");
            Debug.Log("所持アイテム数 : " + itemDataList.Count);
            foreach (var item in itemDataList)
            {
                Debug.Log("通番:" + item.No + " [id:"+ item.Id  + "]");
            }
        }

        //リスト削除
        public void ResetItemDataList()
        {
            // A new list replaces the old one, and the empty list is then saved over the stored
            // data.
            itemDataList = new List<ItemData>();
            saveItemDataList();
        }
    }
}
