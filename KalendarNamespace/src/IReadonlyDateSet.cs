using System;
using SortedSet;

namespace KalendarNamespace
{
	/// <summary>
	/// A read-only set of dates that can also be shifted by an offset.
	/// </summary>
	public interface IReadonlyDateSet : IReadonlySortedSet<DateTime>, IDateSortedEnumerable
	{
	}
}
