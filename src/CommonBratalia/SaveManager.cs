using UnityEngine;
using System;

namespace CommonBratalia {
	/// <summary>
	/// Class
	/// </summary>
	/// <description>
	/// セーブ周りを触るマネージャー 
	/// </description>
	public class SaveManager {

		static SaveManager instance;

		/// <summary>
		/// Private, so callers must go through Instance.
		/// </summary>
		SaveManager() {}

		/// <summary>
		/// クラスのシングルトンインスタンス
		/// </summary>
		/// <value>The instance.</value>
		public static SaveManager Instance {
			get	{
				if(instance == null)
					instance = new SaveManager();
				return instance;
			}
		}

		/// <summary>
		/// 文字列の保存
		/// </summary>
		/// <param name="key">Key.</param>
		public void SaveString(string key, string str)
		{
			PlayerPrefs.SetString(key,str);
			// Save writes to disk now; the Set variants leave it to a later Save() call.
			PlayerPrefs.Save();
		}

		/// <summary>
		/// セーブせずに文字列をセット（Save()メソッドを使って保存すること）
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="str">String.</param>
		public void SetString(string key, string str)
		{
			PlayerPrefs.SetString(key,str);
		}


		/// <summary>
		/// 文字列の読み込み
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="key">Key.</param>
		public string LoadString(string key)
		{
			// A missing key returns an empty string and logs a warning.
			if(HasKey(key))
				return PlayerPrefs.GetString(key);
			else {
				Debug.LogWarning("まだセーブされていません。キー：" + key);
				return string.Empty;
			}
		}


		/// <summary>
		/// Intの保存
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="num">Number.</param>
		public void SaveInt(string key, int num)
		{
			PlayerPrefs.SetInt(key,num);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// セーブせずにIntをセット（Save()メソッドを使って保存すること）
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="num">Number.</param>
		public void SetInt(string key, int num)
		{
			PlayerPrefs.SetInt(key,num);
		}

		/// <summary>
		/// Intの読み込み
		/// </summary>
		/// <returns>The int.</returns>
		/// <param name="key">Key.</param>
		public int LoadInt(string key, int defaultNum)
		{
			// A missing key returns the caller's default, not PlayerPrefs' own zero.
			if(HasKey(key))
				return PlayerPrefs.GetInt(key);
			else {
				Debug.LogWarning("まだセーブされていません。キー：" + key);
				return defaultNum;
			}
		}


		/// <summary>
		/// Floatの保存
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="num">Number.</param>
		public void SaveFloat(string key, float num)
		{
			PlayerPrefs.SetFloat(key,num);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// セーブせずにFloatをセットします（Save()メソッドを呼んで保存して下さい）
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="num">Number.</param>
		public void SetFloat(string key, float num)
		{
			PlayerPrefs.SetFloat(key,num);
		}

		/// <summary>
		/// Floatの読み込み
		/// </summary>
		/// <returns>The float.</returns>
		/// <param name="key">Key.</param>
		public float LoadFloat(string key, float defaultNum)
		{
			// Same rule as LoadInt: a missing key returns defaultNum.
			if(HasKey(key))
				return PlayerPrefs.GetFloat(key);
			else {
				Debug.LogWarning("まだセーブされていません。キー：" + key);
				return defaultNum;
			}
		}


		/// <summary>
		/// Boolを保存します（Boolをセーブする場合に使用してください）
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="val">If set to <c>true</c> value.</param>
		public void SaveBool(string key,bool val) {
			// Stored as an int, 1 or 0, so LoadBool reads it through the int slot.
			int result = val?1:0;
			SaveInt (key, result);
		}
		/// <summary>
		/// セーブせずにBoolをセットします（Save()メソッドを呼んで保存して下さい）
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="val">If set to <c>true</c> value.</param>
		public void SetBool(string key,bool val) {
			int result = val?1:0;
			SetInt (key, result);
		}

		/// <summary>
		/// Boolの取り出し（保存したBoolを取得する際に使用してください）
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="defaultVal">Default value.</param>
		public bool LoadBool(string key,bool defaultVal) {
			// Checked first so a missing key returns defaultVal without LoadInt's warning.
			if(HasKey(key)) {
				// The -99 default is not reached while the key exists; any stored int other than 1
				// reads as false.
				int numFlag = LoadInt(key, -99);
				return numFlag == 1;
			} else {
				return defaultVal;
			}

		}




		/// <summary>
		/// キーが存在しているか
		/// </summary>
		/// <returns><c>true</c>, if key was hased, <c>false</c> otherwise.</returns>
		/// <param name="key">Key.</param>
		public bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}



		/// <summary>
		/// 保存
		/// </summary>
		public void Save () {
			PlayerPrefs.Save();
		}


		/// <summary>
		/// 全削除
		/// </summary>
		public void DeleteAll()	{
			// Removes every PlayerPrefs key, including ones written outside this manager.
			PlayerPrefs.DeleteAll();
			Debug.LogWarning("セーブデータを全て消去しました。");
		}



	}
}
