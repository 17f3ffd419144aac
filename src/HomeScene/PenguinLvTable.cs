/*
 * Keeps a persistent level for each penguin id as a list of entries, loaded from and saved to
 * SaveManager as JSON under KEY_POPULATION_LV_TABLE. Init reloads the list. GetLv looks up,
 * creates or raises a level when the penguin's type goes up. CheckNotExistPenId and RemoveData
 * drop entries for penguins that are gone. Each change that alters stored data goes through Save.
 */
using CommonBratalia;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace HomeScene
{
    /// <summary>
    /// ペンギンレベルテーブル
    /// </summary>
    public class PenguinLvTable : SingletonBase<PenguinLvTable>
    {
        List<PenguinLvData> penLvDataList = new List<PenguinLvData>();

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            penLvDataList.Clear();
            string json = SaveManager.Instance.LoadString(SaveKeyDefine.KEY_POPULATION_LV_TABLE);

            // An empty saved string leaves the list empty, so levels start fresh.
            if (json != string.Empty)
            {
                var popLvData = JsonUtility.FromJson<PopulationLvData>(json);

                for (int i = 0; i < popLvData.penguinLvDatas.Length; i++)
                {
                    penLvDataList.Add(popLvData.penguinLvDatas[i]);
                }
            }
        }

        /// <summary>
        /// その時点で存在しないペンギンのIDが、レベルテーブルに登録がないかどうか確かめる
        /// </summary>
        public void CheckNotExistPenId(List<PenguinData> penDataList)
        {
            // レベルテーブルの方が多い時だけ、存在しないペンギンを探す
            if (penLvDataList.Count > penDataList.Count)
            {
                // The loop runs backwards, so Remove does not shift entries that are still to be
                // checked.
                for (int i = penLvDataList.Count - 1; i >= 0; i--)
                {
                    var lv = penLvDataList[i];
                    var pen = penDataList.FirstOrDefault(r => r.Id == lv.penId);

                    if (pen == null)
                    {
                        Debug.LogWarning($"ID{lv.penId}のペンギンは存在しないので、レベルテーブルからデータ削除");
                        penLvDataList.Remove(lv);
                    }
                }

                // Saves whenever the count check passes, even if no entry was removed. When the
                // table has the same number of entries as the penguin list, or fewer, nothing is
                // checked.
                Save();
            }
        }

        /// <summary>
        /// 削除対象の id のデータをリストから削除する
        /// </summary>
        public void RemoveData(int penId)
        {
            var penLvData = penLvDataList.FirstOrDefault(l => l.penId == penId);

            if (penLvData != null)
            {
                Debug.LogWarning($"ID{penId}のペンギンレベルデータをレベルテーブルからデータ削除");
                penLvDataList.Remove(penLvData);
                Save();
            }
        }

        /// <summary>
        /// ペンギンのレベルを貰う
        /// </summary>
        public int GetLv(int penId, int penType, bool isSave)
        {
            var data = penLvDataList.FirstOrDefault(r => r.penId == penId);

            // 既存
            if (data != null)
            {
                // ひとつ前の段階のペンギンより進化していたらLvを加算
                if (penType > data.penType)
                {
                    // One level per forward step; for example, a stored penType of 1 at lv 1
                    // called with penType 2 returns lv 2.
                    data.lv++;
                    data.penType = penType;

                    if (isSave) { Save(); }

                    return data.lv;
                }
            }
            else
            {
                Debug.Log("penId:" + penId + " のレベルデータを取得しようとしたが、データが存在しないので生成:" + penId);
                var initLv = 1;
                addDataToList(penId, initLv, penType);
                // A new entry is always saved, whatever isSave says.
                Save();
                return initLv;
            }

            // For an equal or lower type, the stored type is overwritten and the level is returned
            // unchanged.
            data.penType = penType;
            if (isSave) { Save(); }

            return data.lv;
        }

        void addDataToList(int penId, int initLv, int penType)
        {
            var lvData = new PenguinLvData(penId, initLv, penType);
            penLvDataList.Add(lvData);
        }

        /// <summary>
        /// ペンギンのレベルのセーブ
        /// </summary>
        public void Save()
        {
            // Wrapped in PopulationLvData because JsonUtility serializes objects, not top-level
            // arrays.
            var lvDatas = penLvDataList.ToArray();
            var popLvData = new PopulationLvData(lvDatas);
            string json = JsonUtility.ToJson(popLvData);
            SaveManager.Instance.SaveString(SaveKeyDefine.KEY_POPULATION_LV_TABLE, json);
            Debug.Log("### ペンギンデータレベルテーブル Json saved: " + json);
        }
    }

    /// <summary>
    /// ペンギン全体のレベルデータ
    /// </summary>
    [Serializable]
    public class PopulationLvData
    {
        public PenguinLvData[] penguinLvDatas;

        public PopulationLvData(PenguinLvData[] penguinLvDatas)
        {
            this.penguinLvDatas = penguinLvDatas;
        }
    }

    /// <summary>
    /// ペンギン1匹分のレベルデータ
    /// </summary>
    [Serializable]
    public class PenguinLvData
    {
        public int penId;
        public int lv;
        public int penType;

        public PenguinLvData(int penId, int lv, int penType)
        {
            this.penId = penId;
            this.lv = lv;
            this.penType = penType;
        }
    }
}
