/*
 * Reads the device clock, saves times as fixed-format invariant strings, and measures elapsed time
 * from a given moment as whole units truncated toward zero.
 */
using System;
using System.Globalization;

namespace CommonBratalia
{
    /// <summary>
    /// ゲーム内の時計（端末の時計）
    /// </summary>
    public class TimeManager : SingletonBase<TimeManager>
    {
        /// <summary>
        /// セーブ用の文字列の書式。秒まで保存する
        /// </summary>
        private const string SaveFormat = "yyyy/MM/dd HH:mm:ss";

        public DateTime Now()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Fractions of a second are dropped, so converting a time to this string and back loses
        /// them.
        /// </summary>
        public string ToStringForSave(DateTime dateTime)
        {
            return dateTime.ToString(SaveFormat, CultureInfo.InvariantCulture);
        }

        public DateTime ToDateTime(string str)
        {
            // Any string not in exactly this format makes ParseExact throw a FormatException.
            return DateTime.ParseExact(str, SaveFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// fromから現在までの経過時間（切り捨て）。未来の日時なら負の値
        /// </summary>
        public int DiffSeconds(DateTime from)
        {
            // The cast truncates toward zero, so 90.9 seconds gives 90, and 0.5 seconds in the
            // future gives 0, not -1.
            return (int)(Now() - from).TotalSeconds;
        }

        public int DiffMinutes(DateTime from)
        {
            return (int)(Now() - from).TotalMinutes;
        }

        public int DiffDays(DateTime from)
        {
            // For example, 1.9 days ago gives 1.
            return (int)(Now() - from).TotalDays;
        }
    }
}
