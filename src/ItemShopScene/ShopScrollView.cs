/*
 * Sets up the shop's infinite scroll with one row per on-sale item, relays each row's purchase to
 * its own cbBuy, and lets the caller refresh every row's buy button after a money change.
 */
namespace ItemShopScene
{
	using System;
	using UnityEngine;
	using CommonBratalia;
	using Common;

	/// <summary>
	/// ビュー - ショップスクロールビュー
	/// </summary>
	public class ShopScrollView : MonoBehaviour
	{
		[SerializeField] InfiniteScroll infiniteScroll;	//!< 無限スクロール

		public Action<int> cbBuy;	// 購入時コールバック

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			Debug.Log ("ショップスクロールビュー初期化");
			var itemList = ItemDataBase.Instance.GetItemList();
			// Sized from the same GetItemList result that each node indexes into.
			infiniteScroll.Init(itemList.Count);
			foreach (var i in infiniteScroll.nodeLinkedList)
			{
				ShopScrollNode node = i as ShopScrollNode;
				node.cbBuy = onBuy;
			}
		}
	
		/// <summary>
		/// 購入時コールバック
		/// </summary>
		void onBuy(int itemNo)
		{
			this.cbBuy(itemNo);
		}

		/// <summary>
		/// 購入可能か金額チェック
		/// </summary>
		public void CheckMoney()
		{
			foreach (var node in infiniteScroll.nodeLinkedList)
			{
				ShopScrollNode n = node as ShopScrollNode;
				n.CheckMoney();
			}
		}
	}
}
