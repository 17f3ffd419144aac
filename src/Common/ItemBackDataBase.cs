namespace Common
{
	using UnityEngine;
	using System.Collections.Generic;

	/// <summary>
	/// データベース - アイテム背景
	/// </summary>
	public class ItemBackDataBase : SingletonMonoBehaviour<ItemBackDataBase>
	{
		/// <summary>
		/// fields and props
		/// </summary>
		[SerializeField]	List<Sprite> spriteList = new List<Sprite>();

		/// <summary>
		/// ボタンスプライト取得
		/// </summary>
		public Sprite GetButtonSprite(ItemDataBase.Type type)
		{
			// The sprite list must follow the Type enum order, one entry per value.
			return spriteList[(int)type];
		}
	}
}
