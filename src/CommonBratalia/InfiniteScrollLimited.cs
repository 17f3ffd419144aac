/*
 * Limits an InfiniteScroll to a fixed item count: during Init it sizes the content to fit every
 * item, and afterwards it shows only the nodes whose index lies inside that range.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace CommonBratalia
{
    /// <summary>
    /// StrictlyInfiniteScrollの挙動にさらに制限をかける処理
    /// ・処理の流れ
    /// 　１．生成する要素数を少しだけ生成する
    /// 　２．最初にスクロールビューの先頭に表示する要素数を割り振り、それ以降のオブジェクトは本来の値よりも大きい数を設定し、要素数の上限値もしくは下限値をオーバーしていた時は非表示にする
    /// </summary>
       [RequireComponent(typeof(InfiniteScroll))]
    public class InfiniteScrollLimited : UIBehaviour, IInfiniteScrollSetup
    {
        int itemTotalCount;

        public void OnPostSetupNodes()
        {
            var infiniteScroll = this.GetComponent<InfiniteScroll>();
            // InfiniteScroll.Init calls this before creating any node, and the event is raised
            // only later from Update.
            infiniteScroll.onUpdateNode.AddListener(this.OnUpdateNode);

            var parentScrollRect = this.GetComponentInParent<ScrollRect>();
            parentScrollRect.movementType = ScrollRect.MovementType.Elastic;

            this.itemTotalCount = infiniteScroll.ItemTotalCount;

            var ct = this.GetComponent<RectTransform>();
            Vector2 sizeDelta = ct.sizeDelta;
            // Height is NodeLength times the item count, e.g. 50 items of 100 give 5000, so
            // elastic scrolling stops at the last item.
            sizeDelta.y = infiniteScroll.NodeLength * this.itemTotalCount;
            ct.sizeDelta = sizeDelta;
        }

         /// <summary>
        /// Nodeのアイテム更新
        /// </summary>
        /// <param name="itemIndex"></param>
        /// <param name="obj"></param>
        public void OnUpdateNode(int itemIndex, GameObject obj)
        {
            // Indices past either end, such as -1 from pulling above the start, hide the node
            // instead of filling it.
            if (itemIndex < 0 || itemIndex >= this.itemTotalCount)
            {
                obj.SetActive(false);
            }
            else
            {
                obj.SetActive(true);
                var node = obj.GetComponentInChildren<InfiniteScrollNode>();
                node.UpdateNode(itemIndex);
            }
        }
    }
}
