/*
 * Marks a plain date sequence as sorted and gives it the date interface, as Parse does with its
 * lazy output. Its Shift works like the proxy's: it adds the offset to each wrapped date as the
 * result is enumerated and returns that inside a proxy.
 */
using System;
using System.Collections.Generic;
using SortedSet;

namespace KalendarNamespace
{
    public class DateSortedEnumerableResultWrapper : SortedEnumerableResultWrapper<DateTime>, IDateSortedEnumerable
    {
        public DateSortedEnumerableResultWrapper(IEnumerable<DateTime> target) : base(target)
        {
        }

        /// <summary>
        /// Reads _target again each time the shifted result is enumerated.
        /// </summary>
        private IEnumerable<DateTime> ShiftInternal(TimeSpan offset)
        {
            foreach (DateTime datum in _target)
            {
                yield return datum + offset;
            }
        }

        public IDateSortedEnumerable Shift(TimeSpan offset)
        {
            return new DateSortedEnumerableProxy(new SortedEnumerableResultWrapper<DateTime>(ShiftInternal(offset)));
        }
    }
}
