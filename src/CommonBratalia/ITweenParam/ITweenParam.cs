/*
 * Holds string constants used as keys and names in tween parameter tables, so callers write short
 * constants instead of repeating literals.
 */
using UnityEngine;

namespace CommonBratalia.ITweenParam
{
	/// <summary>
	/// 0から用意してるキー。固定のname情報。
	/// </summary>
	public class ITweenParam
	{
		/// <summary>
		/// 一定の処理が終了した時のやり取りに使用するメソッドの通し名
		/// </summary>
		public const string OnCompMethod = "onFinishedTween";
	}

	/// <summary>
	/// Itment. 文字数削減のため
	/// </summary>
	public class Itw
	{
		public const string x = "x";
		public const string y = "y";
		public const string z = "z";

		public const string time = "time";
		public const string delay = "delay";
		public const string easeType = "EaseType";

		/// <summary>
		/// oncomplete system
		/// </summary>
		public const string oncompTarget = "oncompletetarget";
		/// <summary>
		/// The three oncomplete keys go together: the object to notify, the method name to call on
		/// it, and the arguments passed to that method.
		/// </summary>
		public const string oncompMethod = "oncomplete";
		public const string oncompParams = "oncompleteparams";

		public const string loopType = "loopType";


	}
}
