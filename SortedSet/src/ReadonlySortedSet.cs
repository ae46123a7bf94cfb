/*
 * Abstract read-only sorted set that leaves Contains and Count to subclasses and adds set
 * equality. An object that is an IReadonlySortedSet goes to the typed Equals, and anything else
 * goes to the base comparison.
 */
using System;
using System.Collections.Generic;

namespace SortedSet
{
    [Serializable]
    public abstract class ReadonlySortedSet<T> : SortedEnumerableBase<T>, IReadonlySortedSet<T> where T : IComparable<T>
    {
        #region Abstract methods

        public abstract bool Contains(T t);
        public abstract int Count { get; }

        #endregion

        public override bool Equals(object obj)
        {
            IReadonlySortedSet<T> otherSet = obj as IReadonlySortedSet<T>;
            return otherSet == null ? base.Equals(obj) : Equals(otherSet);
        }
        /// <summary>
        /// Kept beside the Equals override; the hash comes from the base class's walk over the
        /// elements.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region IEquatable<IReadonlySortedSet<T>> Members

        /// <summary>
        /// Comparing counts first lets sets of different sizes fail without enumerating; equal
        /// counts fall through to the base element-by-element walk.
        /// </summary>
        public bool Equals(IReadonlySortedSet<T> otherSet)
        {
            return otherSet.Count == Count && Equals((ISortedEnumerable<T>)otherSet);
        }

        #endregion
    }
}
