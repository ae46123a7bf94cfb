/*
 * Exposes a sorted date sequence through the date-specific interface and derives shifted sequences
 * by adding one offset to each date.
 */
using System;
using SortedSet;
using System.Collections.Generic;

namespace KalendarNamespace
{
    [Serializable]
    public class DateSortedEnumerableWrapper : SortedEnumerableProxy<DateTime>, IDateSortedEnumerable
    {
        public DateSortedEnumerableWrapper(ISortedEnumerable<DateTime> target)
            : base(target)
        {
            // Intentionally left blank
        }

        /// <summary>
        /// Adding the same offset to every date keeps their order, and a date pushed outside the
        /// DateTime range throws during enumeration.
        /// </summary>
        private IEnumerable<DateTime> ShiftInternal(TimeSpan offset)
        {
            foreach (var date in _target)
            {
                yield return date + offset;
            }
        }
        
        public IDateSortedEnumerable Shift(TimeSpan offset)
        {
            return new DateSortedEnumerableWrapper(
                new SortedEnumerableResultWrapper<DateTime>(
                    ShiftInternal(offset)));
        }
    }
}
