using UnityEngine;
using CommonBratalia;
using System;

namespace Common
{
    /// <summary>
    /// Singleton component that turns two Inspector-set date elements into DateTime values giving
    /// the event banner's start and end.
    /// </summary>
    public class EventBannerSetting : SingletonMonoBehaviour<EventBannerSetting>{
        [SerializeField]
        ItemDataBase.DateTimeElement begin;

        [SerializeField]
        ItemDataBase.DateTimeElement end;

        public DateTime BeginDate() {
            return getDate(begin);
        }

        public DateTime EndDate() {
            return getDate(end);
        }
        /// <summary>
        /// Seconds are always zero. A date the DateTime constructor rejects, such as month 13 or
        /// day 31 in April, throws ArgumentOutOfRangeException.
        /// </summary>
        private DateTime getDate(ItemDataBase.DateTimeElement dateTimeElem) {
            return new DateTime(dateTimeElem.year, dateTimeElem.month, dateTimeElem.day, dateTimeElem.hour, dateTimeElem.minute, 0);
        }
    }
}
