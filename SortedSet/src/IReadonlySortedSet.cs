using System;
using System.Collections.Generic;

namespace SortedSet
{
    /// <summary>
    /// Readonly Sortedset
    /// </summary>
    public interface IReadonlySortedSet<T> : ISortedEnumerable<T>, IEquatable<IReadonlySortedSet<T>> where T : IComparable<T>
    {
        /// <summary>
        /// Determines whether the current set contains the specified item.
        /// </summary>
        /// <param name="t">The item to be checked.</param>
        /// <returns>
        /// 	<c>true</c> if the current set contains the specified item; otherwise, <c>false</c>.
        /// </returns>
        bool Contains(T t);

        /// <summary>
        /// Number of distinct items in the set.
        /// </summary>
        int Count { get; }
    }
}
