/*
 * Wraps another sorted date sequence so it can be shifted. Shift returns a new proxy over a lazy
 * sequence that adds the offset to each date of the target, so nothing is computed until the
 * result is enumerated.
 */
using System;
using System.Collections.Generic;
using SortedSet;

namespace KalendarNamespace
{
    [Serializable]
    public class DateSortedEnumerableProxy : SortedEnumerableProxy<DateTime>, IDateSortedEnumerable
	{
        public DateSortedEnumerableProxy(ISortedEnumerable<DateTime> target) : base(target)
        {
        }

		/// <summary>
		/// Adding one offset to every date keeps their order, so the result can still be wrapped as
		/// sorted.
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
