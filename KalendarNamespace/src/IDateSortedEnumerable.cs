/*
 * Sorted sequence of dates that can also be shifted by a TimeSpan.
 */
using System;

using SortedSet;

namespace KalendarNamespace
{
	public interface IDateSortedEnumerable : ISortedEnumerable<DateTime>
	{
		IDateSortedEnumerable Shift(TimeSpan offset);
	}
}
