/*
 * Stores the penguin data saved as the population, as JSON under SaveKeyDefine.KEY_POPULATION
 * through SaveManager. LoadPopulationData only parses the saved string into a new list and leaves
 * the in-memory list untouched. Population fills that list through AddDataToList and
 * RemoveDataFromList, and SavePopulationData writes the whole list back each time. New ids are
 * derived from the list, so it must be filled before GetUniqueId is used.
 */
using CommonBratalia;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HomeScene
{
    /// <summary>
    /// 集団のデータを保存およびロードする
    /// </summary>
    public class PopulationDataManager : MonoBehaviour
    {

        // ロード後のみを想定
        private List<PenguinData> activePenguinDataList = new List<PenguinData>();

        public List<PenguinData> LoadPopulationData()
        {
            string str = SaveManager.Instance.LoadString(SaveKeyDefine.KEY_POPULATION);

            List<PenguinData> pens = new List<PenguinData>();

            // A missing save string yields an empty list, which Population treats as a first run.
            if (str == string.Empty)
            {
                return pens;
            }

            PopulationData populationData = JsonUtility.FromJson<PopulationData>(str);


            foreach (PenguinData p in populationData.PenguinDatas)
            {
                pens.Add(p);
            }

            return pens;
        }

        public void SavePopulationData()
        {
            PenguinData[] ps = activePenguinDataList.ToArray();
            PopulationData pd = new PopulationData(ps);

            string str = JsonUtility.ToJson(pd);

            SaveManager.Instance.SaveString(SaveKeyDefine.KEY_POPULATION, str);
            Debug.Log("### ペンギンデータリスト Json saved: " + str);
        }

        /// <summary>
        /// Returns one above the highest id in the list, so ids 0, 2 and 5 give 6; an empty list
        /// gives 0. A removed id can come back only if it was the highest.
        /// </summary>
        public int GetUniqueId()
        {
            if (activePenguinDataList.Count == 0)
            {
                return 0;
            }

            int maxId = activePenguinDataList.Max(r => r.Id);
            return maxId + 1;
        }

        public void AddDataToList(PenguinData data)
        {
            Debug.Log("アクティブペンギンデータリストに追加 ID:" + data.Id + "   " + data.Name);
            activePenguinDataList.Add(data);
        }

        public void RemoveDataFromList(PenguinData data)
        {
            Debug.Log("アクティブペンギンデータリストから除去 ID:" + data.Id + "   " + data.Name);
            // List.Remove drops only the first matching entry and does nothing when there is none.
            activePenguinDataList.Remove(data);
        }

        /// <summary>
        /// データを初期化しデータをセーブする
        /// 脱退ボタンからの処理のみを想定
        /// </summary>
        public void ResetPopulationData()
        {
            // Replaces the list rather than clearing it, then saves an empty population.
            activePenguinDataList = new List<PenguinData>();

            SavePopulationData();
        }

        /// <summary>
        /// 集団のpenguindata listを表示する
        /// </summary>
        public void DebugLog()
        {
            Debug.Log("--- population dataList ---");

            foreach (PenguinData p in activePenguinDataList)
            {
                Debug.Log("id:" + p.Id);
            }

            Debug.Log("---------------------------");
        }
    }
}
