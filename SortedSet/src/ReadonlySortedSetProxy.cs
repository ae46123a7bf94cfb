/*
 * Read-only view over another set: Contains, Count and set equality are forwarded to the wrapped
 * target, while enumeration and hashing come from the base proxy, so changes made to the target
 * elsewhere show through the view.
 */
using System;
using System.Collections.Generic;

namespace SortedSet
{
    /// <summary>
    /// A read only proxy
    /// </summary>
    [Serializable]
    public class ReadonlySortedSetProxy<T> : SortedEnumerableProxy<T>, IReadonlySortedSet<T> where T : IComparable<T>
    {
        /// <summary>
        /// A readonly proxy for the target
        /// </summary>
        public ReadonlySortedSetProxy(IReadonlySortedSet<T> target) : base(target)
        {
            this.target = target;
        }

        /// <summary>
        /// Held beside the base field because Contains and Count need the read-only set type.
        /// </summary>
        protected IReadonlySortedSet<T> target;

        #region IReadonlySortedSet<T> Members

        public bool Contains(T item)
        {
            return target.Contains(item);
        }

        public int Count
        {
            get { return target.Count; }
        }

        #endregion

        #region IEquatable<IReadonlySortedSet<T>> Members

        public bool Equals(IReadonlySortedSet<T> other)
        {
            return target.Equals(other);
        }

        #endregion
    }
}
