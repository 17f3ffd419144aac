/*
 * Keeps a pool of name label objects and shows them according to one of four display modes.
 * CorInit pre-creates labels and restores the saved mode. Population then claims a label per
 * penguin with SetLabelInfo, refreshes it with UpdateLabel and frees it with RemoveLabel. A label
 * whose PenId is -1 counts as unused, and only labels with another id are shown or hidden.
 * ChangeDispTypeLabels cycles the mode and saves it, and UpdateFocus re-applies the focus mode
 * when the penguin picked in PenNameEditManager changes.
 */
using Common;
using CommonBratalia;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HomeScene
{
    /// <summary>
    /// ペンギンネームラベル管理
    /// </summary>
    public class PenNameLabelManager : MonoBehaviour
    {
        /// <summary>
        /// ペンギンネームラベル表示タイプ
        /// </summary>
        public enum DispType
        {
            /// <summary>
            /// Order matters: the setting is saved as the int value of these members, and the cycle
            /// in ChangeDispTypeLabels follows this order.
            /// </summary>
            Hide,
            ShowAll,
            ShowName,
            ShowFocus,
            /// <summary>
            /// Not a display mode: it is the member count, 4, used as the modulus when cycling.
            /// </summary>
            Num,
        }

        [SerializeField]
        private PenNameLabel penNameLabelPrefab;
        [SerializeField]
        private Transform parentTran;       // PenNameLabelItemに親を行う
        [SerializeField]
        private RectTransform canvasRectTran;
        [SerializeField]
        private PenNameEditManager penNameEditMan;

        /// <summary>
        /// Labels created up front; getCanUseLabel adds more on demand once all of them are taken.
        /// </summary>
        const int initCount = 15;

        private List<PenNameLabel> penNameLabels = new List<PenNameLabel>();
        private DispType currDispType = DispType.Hide;

        /// <summary>
        /// 初期処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator CorInit()
        {
            Debug.Log("ペンギンネームラベル 初期化処理");

            for (int i = 0; i < initCount; i++)
            {
                PenNameLabel ins = createPenNameLabel();
                penNameLabels.Add(ins);
            }

            // The saved int is cast straight to DispType, so it is expected to lie between 0 and
            // 3.
            int dispIndex = PenNameLabelSettingManager.Instance.LoadSetting();
            currDispType = (DispType)dispIndex;

            yield return null;
        }

        /// <summary>
        /// 表示タイプを変更する
        /// 外部からはこの処理のみ
        /// </summary>
        public void ChangeDispTypeLabels()
        {
            PenNameLabelSettingManager penManager = PenNameLabelSettingManager.Instance;

            int cnt = penManager.LoadSetting();
            // Steps from the saved value, not from currDispType, and wraps around: a saved 3
            // (ShowFocus) gives (3 + 1) % 4 = 0 (Hide).
            int next = (cnt + 1) % (int)DispType.Num;
            currDispType = (DispType)next;

            penManager.SaveSetting(next);
            DisplayLabelsByDispType();
        }

        /// <summary>
        /// 現在の表示形式でペンギン名ラベルを表示する
        /// </summary>
        public void DisplayLabelsByDispType()
        {
            Debug.Log("カレントネームラベル表示形式:" + currDispType);

            switch (currDispType)
            {
                case DispType.Hide:
                    hideAll();
                    break;
                case DispType.ShowAll:
                    showNameAndLv();
                    break;
                case DispType.ShowName:
                    showNameOnly();
                    break;
                case DispType.ShowFocus:
                    showFocusLabel();
                    break;
                // Num, or any other out-of-range value, leaves the labels as they are.
                default:
                    break;
            }
        }

        /// <summary>
        /// フォーカスの更新
        /// ペンギンが選択されたとき、フォーカスペンギンの新規設定または開放を行う場合
        /// </summary>
        public void UpdateFocus()
        {
            // The other modes do not depend on the focused penguin, so only ShowFocus needs a
            // refresh.
            if (currDispType == DispType.ShowFocus)
            {
                showFocusLabel();
            }
        }


        /// <summary>
        /// ペンギンネームラベルを作成
        /// 外部からは呼び出さない
        /// </summary>
        /// <returns></returns>
        private PenNameLabel createPenNameLabel()
        {
            PenNameLabel ins = Instantiate(penNameLabelPrefab);
            // The parent is set first, then the local transform is reset so the label starts at
            // the parent's origin with unit scale and no rotation.
            ins.transform.SetParent(parentTran);
            RectTransform insRectTran = ins.GetComponent<RectTransform>();
            insRectTran.localPosition = Vector3.zero;
            insRectTran.localScale = Vector3.one;
            insRectTran.localRotation = Quaternion.identity;
            ins.Init(canvasRectTran);

            return ins;
        }

        /// <summary>
        /// ペンギンネームラベルを更新
        /// </summary>
        /// <returns></returns>
        public void SetLabelInfo(Penguin pen)
        {
            PenNameLabel penLabel = getCanUseLabel();
            // Only fills in the label. Visibility is applied later by DisplayLabelsByDispType,
            // which Population calls once after a load or right after each later spawn.
            penLabel.SetInfo(pen.OwnData.Name, pen.Lv, pen.OwnData.Id, pen.TranNameLabel);
        }

        /// <summary>
        /// 使われていないラベルを返す
        /// </summary>
        /// <returns></returns>
        private PenNameLabel getCanUseLabel()
        {
            // A PenId of -1 marks a free label; the first free one is reused before the pool
            // grows.
            PenNameLabel canUseLabel = penNameLabels.FirstOrDefault(l => l.PenId == -1);

            if (canUseLabel == null)
            {
                canUseLabel = createPenNameLabel();
                penNameLabels.Add(canUseLabel);
            }

            return canUseLabel;
        }

        /// <summary>
        /// 指定したIDペンギンの名称ラベルを削除する
        /// </summary>
        /// <param name="id"></param>
        public void RemoveLabel(int id)
        {
            // Ids with no label are ignored.
            PenNameLabel penLabel = penNameLabels.FirstOrDefault(l => l.PenId == id);

            if (penLabel != null)
            {
                penLabel.SetDisable();
            }
        }

        /// <summary>
        /// 名称ラベルを更新する
        /// </summary>
        /// <param name="pen"></param>
        public void UpdateLabel(Penguin pen)
        {
            PenNameLabel penLabel = penNameLabels.FirstOrDefault(l => l.PenId == pen.OwnData.Id);

            // A missing label falls back to claiming a free one, so the penguin still ends up with
            // a label.
            if(penLabel == null)
            {
                Debug.LogError("ありえない");
                penLabel = getCanUseLabel();
            }

            penLabel.SetInfo(pen.OwnData.Name, pen.Lv, pen.OwnData.Id, pen.TranNameLabel);

            // Re-applies the current mode so the refreshed label gets the right visibility.
            DisplayLabelsByDispType();
        }

        private void hideAll()
        {
            PenNameLabel[] labels = getEnableLabels();

            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].SetActive(false);
            }
        }

        private void showNameAndLv()
        {
            PenNameLabel[] labels = getEnableLabels();

            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].ShowTextAll();
            }
        }

        private void showNameOnly()
        {
            PenNameLabel[] labels = getEnableLabels();

            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].ShowNameOnly();
            }
        }

        /// <summary>
        /// Hides every label, then shows only the focused penguin's label with name and level. With
        /// no focus, everything stays hidden.
        /// </summary>
        private void showFocusLabel()
        {
            // penNameEditMan.targetPen が null の場合は表示しない
            int id = penNameEditMan.GetFocusPenId();
            if (id == -1)
            {
                hideAll();
                return;
            }

            // フォーカスしている者のみ表示
            PenNameLabel penLabel = penNameLabels.FirstOrDefault(l => l.PenId == id);

            // If the focused id has no label yet, the labels are left as they were.
            if (penLabel != null)
            {
                hideAll();
                penLabel.ShowTextAll();
                penLabel.SetActive(true);
            }
        }

        private PenNameLabel[] getEnableLabels()
        {
            // Labels in use, meaning those with a PenId other than -1.
            return penNameLabels.Where(l => l.PenId != -1).ToArray();
        }
    }
}
