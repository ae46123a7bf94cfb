using System;
using System.Collections.Generic;

namespace SortedSet
{
    /// <summary>
    /// A sequence of items in ascending order without duplicates; the set operations of
    /// SortedEnumerable merge such sequences.
    /// </summary>
    public interface ISortedEnumerable<T> : IEnumerable<T>, IEquatable<ISortedEnumerable<T>> where T : IComparable<T>
    {
    }
}
