/*
 * String constants holding TextMeshPro sprite tags, so coin icons can be inserted into formatted
 * dialog text.
 */
using UnityEngine;

namespace Common
{
    /// <summary>
    /// 絵文字を扱うためのタグをEnumっぽく扱えるようにまとめたもの
    /// </summary>
    public class EmojiTag
    {
        public const string Coin        = "<sprite=\"coin01ui\" index=0>";
        public const string RareCoin    = "<sprite=\"coin02ui\" index=0>";
    }
}
