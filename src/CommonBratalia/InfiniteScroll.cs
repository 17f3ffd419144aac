/*
 * Shows a long list in a ScrollRect using only a fixed number of node objects, recycling them as
 * the content scrolls. Init reads the scroll axis from the parent ScrollRect, lays out
 * instantateNodeCount copies of the prototype one NodeLength apart, and gives each its starting
 * index through every IInfiniteScrollSetup on this object. Each Update compares the content offset
 * with diffPreFramePosition and moves nodes between the two ends of nodeLinkedList. Every move
 * fires onUpdateNode with the item index the node now shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Linq;
namespace CommonBratalia
{
    /// <summary>
    /// スクロールビュー使用時に要素数分のオブジェクトをすべて生成する処理は座標の変更を行うだけで大幅に負荷となるので、
    /// スクロールビューのサイズ分 + 少しだけの要素を生成、表示し、スクロールなどでその範囲外になった場合: 要素数の上限値、または下限値をはみ出ていなければすでに生成している要素オブジェクトを表示し、単位分の位置に移動させる。
    /// n 個のオブジェクトだけ生成し座標を垂直に移動させる処理
    /// ・処理の流れ
    /// 　１．余分に生成したオブジェクトをスクロールして外に出た場合は parent の末尾に移動させる
    /// 　２．次に表示すべき要素の数値を割り振る処理, そのオブジェクトの表示を行い表示する
    /// </summary>
    public class InfiniteScroll : UIBehaviour
    {

        /// <summary>
        /// Raised with the item index and the node's GameObject each time Update moves a node; the
        /// index can be below 0 or past the item count.
        /// </summary>
        [Serializable]
        public class OnNodePositionChange : UnityEvent<int, GameObject> { };

        /// <summary>
        /// [Inspector] ループさせるためのプレハブ
        /// </summary>
        [SerializeField]
        InfiniteScrollNode nodePrototype;

        /// <summary>
        /// [Inspector] 生成するNodeの個数
        /// </summary>
        [SerializeField, Range(0, 10)]
        int instantateNodeCount = 8;

        /// <summary>
        /// Node更新時のイベント
        /// </summary>
        [NonSerialized]
        public OnNodePositionChange onUpdateNode = new OnNodePositionChange();

        /// <summary>
        /// Node連結リスト
        /// </summary>
        [NonSerialized]
        public LinkedList<InfiniteScrollNode> nodeLinkedList = new LinkedList<InfiniteScrollNode>();

        /// <summary>
        /// 方向
        /// </summary>
        public enum Direction
        {
            Vertical,
            Horizontal  
        }

        /// <summary>
        /// Set in Init from the parent ScrollRect; stays Vertical, the enum's first value, when the
        /// ScrollRect allows both axes or neither.
        /// </summary>
        Direction direction;

        /// <summary>
        /// アイテムの数
        /// </summary>
        int itemTotalCount;

        /// <summary>
        /// ノードのサイズ
        /// </summary>
        float nodeLength = -1;

        /// <summary>
        /// 最後に更新された位置
        /// </summary>
        protected float diffPreFramePosition;

        /// <summary>
        /// 現在のアイテムインデックス
        /// </summary>
        protected int currentItemIndex;

        /// <summary>
        /// 自身のRect
        /// </summary>
        RectTransform myRectTransform;


        /// <summary>
        /// 座標
        /// </summary>
        Vector2 posVector = Vector2.zero;

        /// <summary>
        /// アイテムの数
        /// </summary>
        public int ItemTotalCount
        {
            get { return itemTotalCount; }
        }


        /// <summary>
        /// 自身のRectTransform
        /// </summary>
        protected RectTransform MyRectTransform
        {
            get
            {
                if (myRectTransform == null)
                {
                    this.myRectTransform = this.GetComponent<RectTransform>();
                }
                return myRectTransform;
            }
        }

        /// <summary>
        /// 位置の座標
        /// </summary>
        float anchoredPosition
        {
            get
            {
                // The vertical offset is negated so that, on both axes, the value falls as the
                // user scrolls toward later items: content moving up raises anchoredPosition.y,
                // and moving left lowers x.
                return direction == Direction.Vertical ? -MyRectTransform.anchoredPosition.y : MyRectTransform.anchoredPosition.x;
            }
        }

        /// <summary>
        /// nodeの長さ
        /// </summary>
        public float NodeLength
        {
            get
            {
                // -1 means not yet measured; the size is read once along the current direction and
                // then kept, so direction must be set before the first read. Without a prototype
                // the getter returns -1.
                if (nodePrototype != null && nodeLength == -1)
                {
                    nodeLength = direction == Direction.Vertical ? nodePrototype.RectTran.sizeDelta.y : nodePrototype.RectTran.sizeDelta.x;
                }

                return nodeLength;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="itemCount"></param>
        public void Init(int itemCount)
        {
            this.itemTotalCount = itemCount;

            // Collects every MonoBehaviour on this GameObject that implements
            // IInfiniteScrollSetup, such as InfiniteScrollLimited.
            var setups = this.GetComponents<MonoBehaviour>()
                         .Where(item => item is IInfiniteScrollSetup)
                         .Select(item => item as IInfiniteScrollSetup)
                         .ToList();

            // GetComponentInParent also checks this object, so a ScrollRect is needed here or on
            // an ancestor.
            ScrollRect parentScrollRect = this.GetComponentInParent<ScrollRect>();
            if (parentScrollRect.horizontal && !parentScrollRect.vertical)
            {
                this.direction = InfiniteScroll.Direction.Horizontal;
            }
            else if (!parentScrollRect.horizontal && parentScrollRect.vertical)
            {
                this.direction = InfiniteScroll.Direction.Vertical;
            }
            else
            {
                // With both or neither axis enabled, the ScrollRect is forced to vertical only,
                // which matches the default Vertical direction.
                Debug.LogWarning("スクロールビューの方向を設定");
                parentScrollRect.horizontal = false;
                parentScrollRect.vertical = true;
            }

            // Clones copy this inactive state, which is why each one is activated below.
            this.nodePrototype.gameObject.SetActive(false);

            foreach (var setup in setups)
            {
                // Setups run after direction is set and before any node exists, so they can read
                // NodeLength and register onUpdateNode listeners for Update.
                setup.OnPostSetupNodes();
            }

            for (int i = 0; i < this.instantateNodeCount; i++)
            {
                var newNode = GameObject.Instantiate(this.nodePrototype);
                newNode.RectTran.SetParent(this.transform, false);
                newNode.name = this.nodePrototype.name + "_" + i.ToString();

                // Nodes are laid end to end from the origin: with NodeLength 100, node 3 sits at
                // (0, -300) vertically or (300, 0) horizontally.
                newNode.RectTran.anchoredPosition = (this.direction == Direction.Vertical ? new Vector2(0, -this.NodeLength * i) : new Vector2(this.NodeLength * i, 0));

                this.nodeLinkedList.AddLast(newNode);
                newNode.SetActive(true);
                newNode.InitNode();

                foreach (var setup in setups)
                {
                    // The starting indices 0 to instantateNodeCount-1 go straight to the setups,
                    // not through onUpdateNode.
                    setup.OnUpdateNode(i, newNode.gameObject);
                }
            }
        }


        /// <summary>
        /// 定期処理
        /// </summary>
        void Update()
        {
            if (this.nodeLinkedList.First == null)
            {
                return;
            }

            // 上端を超えた数本のタイル
            while (this.anchoredPosition - diffPreFramePosition < -this.NodeLength * 2)
            {
                // The loop runs while the offset is more than two node lengths past the last
                // recycle point, so a fast scroll can recycle several nodes in one frame. With
                // NodeLength 100 and diffPreFramePosition 0, an offset of -250 runs one pass:
                // diffPreFramePosition becomes -100, and -250 - (-100) = -150 ends the loop.
                diffPreFramePosition -= this.NodeLength;
                InfiniteScrollNode tempNode = this.nodeLinkedList.First.Value;

                // The front node, now out of view, becomes the back node, so the list order keeps
                // matching on-screen order.
                this.nodeLinkedList.RemoveFirst();
                this.nodeLinkedList.AddLast(tempNode);

                // 座標の調整
                float anchorPos = this.NodeLength * this.instantateNodeCount + this.NodeLength * currentItemIndex;
                // The node goes one slot past the last one: with 8 nodes, NodeLength 100 and
                // currentItemIndex 0 it lands at 800, the place of item 8.
                if (direction == Direction.Vertical)
                {
                    posVector.x = 0;
                    posVector.y = -anchorPos;
                    tempNode.RectTran.anchoredPosition = posVector;
                }
                else
                {
                    posVector.x = anchorPos;
                    posVector.y = 0;
                    tempNode.RectTran.anchoredPosition = posVector;
                }

                // The index matches the slot just chosen; currentItemIndex then names the item at
                // the front.
                this.onUpdateNode.Invoke(this.currentItemIndex + instantateNodeCount, tempNode.gameObject);
                this.currentItemIndex++;
            }

            // 下端を超えた数本のタイル
            while (this.anchoredPosition - diffPreFramePosition > 0f)
            {
                // Reverse case, for an offset above the last recycle point. Continuing the example
                // with diffPreFramePosition -100 and currentItemIndex 1, an offset of -50 moves
                // the back node to the front, currentItemIndex becomes 0, and the node is placed
                // at 0 for item 0.
                diffPreFramePosition += this.NodeLength;
                InfiniteScrollNode tempNode = this.nodeLinkedList.Last.Value;

                this.nodeLinkedList.RemoveLast();
                this.nodeLinkedList.AddFirst(tempNode);

                // Pulling past the start, such as an elastic overscroll with a positive offset,
                // drives this below 0, giving item -1 at +NodeLength.
                this.currentItemIndex--;

                float anchorPos = this.NodeLength * this.currentItemIndex;

                if (direction == Direction.Vertical)
                {
                    posVector.x = 0;
                    posVector.y = -anchorPos;
                    tempNode.RectTran.anchoredPosition = posVector;
                }
                else
                {
                    posVector.x = anchorPos;
                    posVector.y = 0;
                    tempNode.RectTran.anchoredPosition = posVector;
                }

                this.onUpdateNode.Invoke(this.currentItemIndex, tempNode.gameObject);
            }
        }
    }
}
