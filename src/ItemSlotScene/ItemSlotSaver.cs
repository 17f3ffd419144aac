/*
 * Serializable records: ItemData holds one item's numbers, placement and rotation, and
 * ItemListData wraps an array of them.
 */
namespace ItemSlotScene
{
	using System;
	using UnityEngine;
	using CommonBratalia;
	using Common;

	/// <summary>
	/// アイテムデータ
	/// </summary>
	[Serializable]
	public class ItemData
	{
		public int No;
		public int Id;
		public int State;
		public float px;
		public float py;
		public float pz;
		public float yRot;
		public int penId;
		public int useCount;

		/// <summary>
		/// No, Id, State and penId start at -1; position, rotation and useCount start at zero.
		/// </summary>
		public ItemData()
		{
			No = -1;
			Id = -1;
			State = -1;
			px = 0f;
			py = 0f;
			pz = 0f;
			yRot = 0f;
			penId = -1;
			useCount = 0;
		}
	}

	/// <summary>
	/// アイテムリストデータ
	/// </summary>
	[Serializable]
	public class ItemListData
	{
		public ItemData[] ItemDatas;

		public ItemListData(ItemData[] itemDatas)
		{
			this.ItemDatas = itemDatas;
		}
	}
}
