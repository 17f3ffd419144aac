/*
 * Wraps the message in a rich-text colour tag named by the enum value, for example
 * "<color=black>hello</color>".
 */
using UnityEngine;

namespace CommonBratalia
{
    /// <summary>
    /// 色付きのデバッグログ
    /// </summary>
    public static class DebugExtend
    {
        public enum StrColor
        {
            black,
        }

        public static void Log(object message, StrColor color)
        {
            Debug.Log("<color=" + color + ">" + message + "</color>");
        }
    }
}
