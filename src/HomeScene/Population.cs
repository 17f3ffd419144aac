/*
 * Spawns, tracks and removes the living penguins, and keeps their saved data list, level table,
 * name labels and dead bodies in step. Every spawn goes through initPenguin: on load, at a growth
 * step, by crossover, from an egg or by reincarnation. initPenguin checks for death, picks a
 * pooled object by age, wires callbacks and registers the penguin. Penguins report growth,
 * crossover and death back through those callbacks, and each handler removes or respawns them.
 * penguinList holds live objects, PopulationDataManager holds what gets saved, and initPenguin's
 * flags decide which of the two is updated.
 */
using CommonBratalia;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HomeScene
{
    /// <summary>
    /// 集団マネージャ
    /// </summary>
    public class Population : MonoBehaviour
    {
        public int PenguinCount
        {
            get
            {
                return penguinList.Count;
            }
        }

        /// <summary>
        /// Returns the live list itself, so callers see later changes and can modify it.
        /// </summary>
        public List<Penguin> PenguinList
        {
            get
            {
                return penguinList;
            }
        }

        [Header("self ref")]
        [SerializeField]
        private PopulationDataManager populationDataMan;
        [SerializeField]
        private PenguinDataManager penguinDataMan;
        [SerializeField]
        private PenguinUtil penguinUtil;
        [SerializeField]
        private PenguinMatPool penguinMatPool;
        [SerializeField]
        private DeadPenManager deadPenManager;

        /// <summary>
        /// Supplied by Init. initPenguin needs it, so Init must run before any spawn.
        /// </summary>
        private PoolManager poolMan;
        /// <summary>
        /// Invoked before a penguin leaves the group, at a growth step or at death.
        /// </summary>
        public Action<Penguin> cbPenNotActive;
        public Action<int, Penguin> cbInitSetHat;
        public Action<int> cbRemoveHat;

        /// <summary>
        /// 存在する生き物の集合
        /// </summary>
        private List<Penguin> penguinList = new List<Penguin>();
        private PenNameLabelManager penNameLabelMan;
        /// <summary>
        /// Free grid positions found by searchFreeInitPos; decidePos removes each one it hands out.
        /// </summary>
        private List<Vector3> initPosList = new List<Vector3>();

        public void Init(PoolManager poolManager, PenNameLabelManager penNameLabelManager)
        {
            // deadPenManager hands back a previous penguin's data and a position through this
            // callback, which respawns it via addPenEggReincarnation.
            deadPenManager.Init(
                (inLifePenData, pos) =>
                {
                    addPenEggReincarnation(inLifePenData, pos);
                }
            );

            this.poolMan = poolManager;
            List<PenguinData> penguinDataList = populationDataMan.LoadPopulationData();
            PenguinLvTable.Instance.Init();
            PenguinLvTable.Instance.CheckNotExistPenId(penguinDataList);    // レベルデータにあってペンギンデータにない場合は削除する

            penNameLabelMan = penNameLabelManager;

            // Needs poolMan and penNameLabelMan, so it runs last.
            initPopulation(penguinDataList);
        }

        /// <summary>
        /// 集団を初期化する
        /// 初回プレイ時か、2回目以降か
        /// </summary>
        /// <param name="penguinDataList"></param>
        private void initPopulation(List<PenguinData> penguinDataList)
        {
            // No saved data means a first run: one starter penguin is spawned at the origin and
            // starts behaving at once.
            if (penguinDataList.Count == 0)
            {
                Debug.Log("初回ログイン");
                PenguinData firstData = penguinDataMan.LoadFirstGamePenguinData(populationDataMan.GetUniqueId());
                initPenguin(firstData, Vector3.zero, Quaternion.identity, true, true, true, true, false);
            }
            else
            {
                Debug.Log("2回目以降ログイン");
                // Positions are searched once before the loop, so each loaded penguin takes its
                // own grid slot while slots last.
                searchFreeInitPos();
                for (int i = 0; i < penguinDataList.Count; i++)
                {
                    Vector3 pos = decidePos();
                    int angle = RandomManager.Instance.IntRandomRangeIncludeMax(0, 360);
                    // Behaviour is not started here; it starts below once every loaded penguin is
                    // in place. isPopulationInit true defers saving to the end of this method.
                    initPenguin(penguinDataList[i], pos, Quaternion.AngleAxis(angle, Vector3.up), false, true, true, true, false);
                }

                // penguinList can be empty here because every loaded penguin may have been found
                // dead inside initPenguin.
                if (penguinList.Count > 0)
                {
                    for (int i = 0; i < penguinList.Count; i++)
                    {
                        penguinList[i].StartBehave();
                    }
                }
                else
                {
                    // ペンギン集団が全滅してしまうため、レアペンを補充する
                    Debug.Log("全員死んでしまったので、レアペンを置く");
                    // AddPenEgg spawns with isPopulationInit false, so this penguin is also saved
                    // on its own.
                    AddPenEgg(Common.RewardPenDnaBase.Type.Normal_RareS);
                }
            }

            penNameLabelMan.DisplayLabelsByDispType();

            // One save for the whole load, covering the data added by initPenguin and isPenDie.
            populationDataMan.SavePopulationData(); //PlayerPrefsデータを更新する

            PenguinLvTable.Instance.Save();
        }

        /// <summary>
        /// Single spawn path. isStartBehave starts behaviour immediately, and isFadeAppear is
        /// passed on to Penguin.Init. isPopulationInit defers saves and the label refresh to
        /// initPopulation. isCheckPenDie runs the death test first. isAddPenObjectOnly adds the
        /// object to penguinList without putting its data in the saved list.
        /// </summary>
        private void initPenguin(PenguinData penguinData, Vector3 position, Quaternion rotation, bool isStartBehave, bool isFadeAppear,
                                bool isPopulationInit, bool isCheckPenDie, bool isAddPenObjectOnly)
        {

            PenginDataExtend.DebugLog(penguinData);

            // 死んでたら生成しない
            if (isCheckPenDie && isPenDie(position, penguinData, isPopulationInit))
            {
                // isPenDie has already dealt with the data, hat, level entry and body.
                return;
            }

            // The stage comes from age, so a loaded penguin reappears in the form it has grown
            // into.
            CommonBratalia.PoolDefine.PooledObjType type = penguinUtil.GetPenguinType(penguinData.CreatedTime(), penguinData.RestoreDnaElement());
            GameObject item = poolMan.GetPooledObject(type);
            // No free pooled object means the penguin is silently not spawned this time. Its data
            // is still listed, so the next save keeps it and a later load spawns it.
            if (item == null)
            {
                // Reincarnation (isAddPenObjectOnly) does not add its data here either.
                if (!isAddPenObjectOnly)
                {
                    populationDataMan.AddDataToList(penguinData);
                }
                return;
            }

            item.transform.position = position;

            Penguin penguin = item.GetComponent<Penguin>();

            // Each callback captures this penguin instance, so the handlers know which penguin
            // reported.
            Action cbPenChangeType = () =>
            {
                onPenChangeType(penguin);
            };

            Action<PenguinDnaElement> cbPenCrossover = (childDnaElement) =>
            {
                onPenCrossover(childDnaElement);
            };

            Action<bool> cbPenDie = isRemainGhost =>
            {
                onPenDie(penguin, isRemainGhost);
            };

            Action cbSavePenDataOnly = () =>
            {
                populationDataMan.SavePopulationData();
            };

            Action cbUpdateLabel = () =>
            {
                penNameLabelMan.UpdateLabel(penguin);
            };

            // During initial load an advance is not saved here; initPopulation saves the table once
            // at the end. Missing level data is still created and saved by GetLv.
            int lv = PenguinLvTable.Instance.GetLv(penguinData.Id, (int)type, isSave: !isPopulationInit);

            penguin.Init(type, penguinData, lv, rotation, penguinMatPool, penguinUtil, cbPenChangeType, cbPenCrossover, cbPenDie, cbSavePenDataOnly,
                            cbUpdateLabel, isFadeAppear);

            // An ItemId of -1 means no item; otherwise the hat is re-attached through
            // cbInitSetHat.
            if (penguin.OwnData.ItemId != -1)
            {
                cbInitSetHat(penguin.OwnData.ItemId, penguin);
            }


            if (isAddPenObjectOnly)
            {
                addPenObjectOnly(penguin);
            }
            else
            {
                addPen(penguin);
            }

            // Outside the initial load, every spawn is saved immediately.
            if (!isPopulationInit)
            {
                populationDataMan.SavePopulationData();
            }

            if (isStartBehave)
            {
                penguin.StartBehave();
            }

            // Each spawned penguin claims a name label; on load, initPopulation applies the
            // display mode once for all of them.
            penNameLabelMan.SetLabelInfo(penguin);

            if (!isPopulationInit)
            {
                penNameLabelMan.DisplayLabelsByDispType();
            }
        }

        /// <summary>
        /// Lifespan is tested before hunger, so a penguin past both limits counts as dying of old
        /// age. In either case the hat is removed and a dead body is created, and true tells the
        /// caller not to spawn.
        /// </summary>
        private bool isPenDie(Vector3 position, PenguinData penguinData, bool isPopulationInit)
        {
            bool isDieByLifeSpan = penguinUtil.IsDeath(penguinData.CreatedTime(), penguinData.RestoreDnaElement());
            bool isDieByHungry = penguinUtil.IsDeathByHungry(penguinData.MealGetTime());

            if (isDieByLifeSpan)
            {
                Debug.LogWarning("寿命により死んでます ID:" + penguinData.Id + "  " + penguinData.Name);

                // On load the data list starts empty, so lifespan-dead data is added and stays in
                // the saved list; at other times it is already there.
                if (isPopulationInit)
                {
                    // 初期集団作成でない場合は、既にリストに存在

                    populationDataMan.AddDataToList(penguinData);
                }

                cbRemoveHat(penguinData.ItemId);

                createDeadPenReincarnation(position, penguinData);

                return true;
            }

            if (isDieByHungry)
            {
                Debug.LogWarning("空腹により死んでます" + penguinData.Id + "  " + penguinData.Name);
                cbRemoveHat(penguinData.ItemId);

                // Hunger death drops the data and its level entry. On load the data was never
                // added, so only the level entry needs removing.
                if (!isPopulationInit)
                {
                    // 初期集団作成でない場合は、リストから除去

                    populationDataMan.RemoveDataFromList(penguinData);
                }

                PenguinLvTable.Instance.RemoveData(penguinData.Id);
                createDeadPen(position, penguinData);

                return true;
            }

            return false;
        }

        /// <summary>
        /// 初期位置を事前に決めておく
        /// 
        /// 波打ち際以上にペン型RigidBodySphereCastを当ててヒットしない点は初期ペン座標として利用
        /// </summary>
        private void searchFreeInitPos()
        {
            // Searches a grid over a square of half-width 14 with cells one penguin diameter (2.8)
            // apart, giving about 10 cells per side. The first centre is (-12.6, 10, -12.6), and
            // each cast runs 15 units down.
            float width = 14.0f;
            float penRadius = 1.4f;
            float penDiameter = penRadius * 2.0f;
            float rayNear = 10.0f;

            float num = (width * 2.0f) / penDiameter;

            Vector3 searchStartPos = new Vector3(-width + penRadius, rayNear, -width + penRadius);
            Vector3 curPos = Vector3.zero;
            int layer = 1024;   // groundのみ

            for (int nowZ = 0; nowZ < num; nowZ++)
            {
                for (int nowX = 0; nowX < num; nowX++)
                {
                    curPos.x = searchStartPos.x + penDiameter * nowX;
                    curPos.y = searchStartPos.y;
                    curPos.z = searchStartPos.z + penDiameter * nowZ;

                    RaycastHit hit;
                    // Points where the sphere hits nothing on the given layer within the cast
                    // distance are kept as free spawn spots at y 0.
                    bool isHit = Physics.SphereCast(curPos, penRadius, Vector3.down, out hit, rayNear * 1.5f, layer);
                    if (!isHit)
                    {
                        // ヒットしない

                        Vector3 freePos = new Vector3(curPos.x, 0.0f, curPos.z);    // 地面には降ろす
                        initPosList.Add(freePos);
                    }
                }
            }
        }

        /// <summary>
        /// ペンギンぺん初期位置決定
        /// 事前の探索をしていない場合 / 保存している位置情報を持たない場合は求めて返す
        /// </summary>
        /// <returns></returns>
        private Vector3 decidePos()
        {
            Vector3 pos;

            // With no free slot left, a random point in -10..10 on x and z at height 8 is used.
            if (initPosList.Count == 0)
            {
                pos = new Vector3(
                    RandomManager.Instance.FloatRandomRange(-10.0f, 10.0f),
                    8.0f,
                    RandomManager.Instance.FloatRandomRange(-10.0f, 10.0f));
                return pos;
            }

            int posIndex = RandomManager.Instance.IntRandomRange(0, initPosList.Count);
            pos = initPosList[posIndex];

            // 使用した初期位置開放
            initPosList.RemoveAt(posIndex);

            return pos;
        }


        /// <summary>
        /// Adds to both the live list and the saved data list; removePen undoes both and also frees
        /// the label.
        /// </summary>
        private void addPen(Penguin pen)
        {
            penguinList.Add(pen);
            populationDataMan.AddDataToList(pen.OwnData);
        }

        private void addPenObjectOnly(Penguin pen)
        {
            penguinList.Add(pen);
        }

        private void removePen(Penguin pen)
        {
            penNameLabelMan.RemoveLabel(pen.OwnData.Id);
            penguinList.Remove(pen);
            populationDataMan.RemoveDataFromList(pen.OwnData);
        }

        /// <summary>
        /// Used when isPenDie has already updated the saved data, so only the object side is
        /// undone.
        /// </summary>
        private void removePenObjectOnly(Penguin pen)
        {
            penNameLabelMan.RemoveLabel(pen.OwnData.Id);
            penguinList.Remove(pen);
        }

        /// <summary>
        /// Handles a growth step. The old object is deactivated and, if the penguin is still alive,
        /// replaced by a new pooled object of the next stage with the same data, position and
        /// rotation.
        /// </summary>
        private void onPenChangeType(Penguin penguin)
        {
            PenguinData penData = penguin.OwnData;

            cbPenNotActive(penguin);

            // 移行前ペンギンが死んでいるかどうかチェック

            bool isDie = isPenDie(penguin.gameObject.transform.position, penData, isPopulationInit: false);

            // Position and rotation are read before deactivation so the respawn can use them.
            Vector3 pos = penguin.gameObject.transform.position;
            Quaternion rotation = penguin.BodyRotation;

            // 影響ある物が動いている可能性があるのでキャンセル処理(Inactive)
            penguin.gameObject.SetActive(false);

            if (!isDie)
            {
                removePen(penguin);
                // Death was just checked, and fade is off so the new form appears in place.
                initPenguin(penData, pos, rotation, true, false, isPopulationInit: false, isCheckPenDie: false, isAddPenObjectOnly: false);
            }
            else
            {
                // isPenDie has already created the body and adjusted the data list, so only the
                // object and label are removed.
                removePenObjectOnly(penguin);
            }

        }

        private void onPenCrossover(PenguinDnaElement childDnaElement)
        {
            // The child gets the next unique id.
            PenguinData penguinData = penguinDataMan.CreatePenguinData(populationDataMan.GetUniqueId(), childDnaElement);

            // 初期集団作成以外
            initPenguin(penguinData, decidePos(), Quaternion.identity, true, true, isPopulationInit: false, isCheckPenDie: false, isAddPenObjectOnly: false);
        }

        /// <summary>
        /// ペンギンが死んだときのコールバック
        /// </summary>
        /// <param name="penguin"></param>
        /// <param name="isRemainGhost"></param>
        private void onPenDie(Penguin penguin, bool isRemainGhost)
        {
            // isRemainGhost decides whether a body is left behind.
            if (isRemainGhost)
            {
                createDeadPen(penguin.transform.position, penguin.OwnData);
            }

            cbPenNotActive(penguin);
            removePen(penguin);
            // removePen only changes the in-memory data list, so the removal is saved here.
            populationDataMan.SavePopulationData();
        }

        /// <summary>
        /// IDに一致したペンを取得する
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Penguin SelectPen(int id)
        {
            Penguin selected = penguinList.FirstOrDefault(p => p.OwnData.Id == id);

            return selected;
        }

        /// <summary>
        /// idのペンギンを返す
        /// まだ無い場合は何も着けていないペンギンをランダムで返す
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isNext">現在のペンギンIDから次のペンギンを探索。trueで次 falseで前</param>
        /// <returns></returns>
        public Penguin PickupPen(int id, bool isNext)
        {
            // アイテムを持っていないペンギンを返す
            List<Penguin> penNotHaveItem = penguinList.Where(p => p.OwnData.ItemId == -1).ToList();

            // Null when every penguin holds an item.
            if (penNotHaveItem.Count == 0)
            {
                return null;
            }

            Penguin currentPen = penNotHaveItem.FirstOrDefault(p => p.OwnData.Id == id);
            // An id not found among the item-less penguins, such as -1, starts from the first one.
            if (currentPen == null)
            {
                // id: 持たない者がいない場合はリストから外れた位置にある
                id = -1;
            }

            if (id == -1)
            {
                return penNotHaveItem.First();
            }

            int plus = isNext ? 1 : -1;

            // idと一致したindexの次の者を返す
            Penguin target = penNotHaveItem.First(p => p.OwnData.Id == id);
            int index = penNotHaveItem.IndexOf(target);
            // Adding Count keeps the value non-negative before the modulo. With 3 candidates,
            // stepping back from index 0 gives (3 + 0 - 1) % 3 = 2, and stepping forward from
            // index 2 gives 0.
            int wrappedIndex = (penNotHaveItem.Count + index + plus) % penNotHaveItem.Count;
            return penNotHaveItem[wrappedIndex];
        }



        /// <summary>
        /// 死んだペンギンを生成
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="penguinData"></param>
        private void createDeadPen(Vector3 pos, PenguinData penguinData)
        {
            deadPenManager.CreateDeadPen(pos, penguinData);
        }

        /// <summary>
        /// 何かしら理由で死んだペンギンを再生成する
        /// 死体もあらわれない
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="penguinData"></param>
        private void createDeadPenReincarnation(Vector3 pos, PenguinData penguinData)
        {
            deadPenManager.CreateDeadPenReincarnation(pos, penguinData);
        }

        /// <summary>
        /// ペンギンの卵を追加
        /// </summary>
        public void AddPenEgg(Common.RewardPenDnaBase.Type penDnaType)
        {
            // Egg data gets a fresh id from the saved data list.
            PenguinData penguinData = penguinDataMan.LoadPenguinDataWithDna(populationDataMan.GetUniqueId(), penDnaType);

            // 初期集団作成以外
            initPenguin(penguinData, decidePos(), Quaternion.identity, true, true, isPopulationInit: false, isCheckPenDie: false, isAddPenObjectOnly: false);
        }

        /// <summary>
        /// 生前のペンギンを転生させ、同データ/新IDのペンギンを生成
        /// </summary>
        /// <param name="inLifePenData">死んだペンギンの生前データ</param>
        /// <param name="pos"></param>
        private void addPenEggReincarnation(PenguinData inLifePenData, Vector3 pos)
        {
            Debug.LogWarning("生前のデータをロード");

            PenguinData penguinData = penguinDataMan.LoadPenguinDataWithInLifeData(inLifePenData);

            // 初期集団作成以外
            initPenguin(penguinData, pos, Quaternion.identity,
                        true, true, isPopulationInit: false, isCheckPenDie: false, isAddPenObjectOnly: true);    // 転生時にすぐに死なれるとループしてしまうのでtrue
        }

        public void test()
        {
        }
    }
}
