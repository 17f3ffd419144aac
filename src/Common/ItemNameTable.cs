/*
 * Maps item numbers to per-language names: Init indexes the inspector array by number, and GetName
 * picks the entry for the language IngameTextManager currently reports.
 */
namespace Common
{
	using System.Collections.Generic;
	using UnityEngine;
	using CommonBratalia;

	/// <summary>
	/// アイテム名テーブル
	/// </summary>
	public class ItemNameTable : SingletonMonoBehaviour<ItemNameTable>
	{
		/// <summary>
		/// fields
		/// </summary>
		[SerializeField]
		NameUnit[] nameUnits;
		Dictionary<int, NameUnit> dictUnits = new Dictionary<int, NameUnit>();

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			// Dic作成
			for	( int i = 0; i < nameUnits.Length; i++ )
			{
				// A repeated number overwrites the earlier entry.
				dictUnits[nameUnits[i].no] = nameUnits[i];
			}
		}

		/// <summary>
		/// 名前取得
		/// </summary>
		public string GetName(int no)
		{
			var lang = IngameTextManager.Instance.CurrSettingLanguage();
			NameUnit unit = null;
			if	( dictUnits.TryGetValue(no, out unit) )
			{
				// Indexed by the language enum's int value, so each unit needs an element for
				// every language.
				return unit.names[(int)lang];
			}

			Debug.LogError("アイテム名取得エラー");
			return "Error";
		}
	}

	/// <summary>
	/// アイテム名単位
	/// </summary>
	[System.Serializable]
	public class NameUnit
	{
		public int no;
		public string[] names;
	}
}
