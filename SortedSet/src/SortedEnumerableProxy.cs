/*
 * Wrapper that forwards enumeration, hashing and typed equality to another sorted sequence. Both
 * GetEnumerator methods are explicit implementations, so callers enumerate it only through the
 * interfaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SortedSet
{
    [Serializable]
    public class SortedEnumerableProxy<T> : ISortedEnumerable<T> where T : IComparable<T>
    {
        public SortedEnumerableProxy(ISortedEnumerable<T> target)
        {
            _target = target;
        }

        protected ISortedEnumerable<T> _target;

        #region IEnumerable<T> Members

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return _target.GetEnumerator();
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic call goes through the target's own IEnumerable implementation rather
            // than its typed enumerator.
            return ((System.Collections.IEnumerable)_target).GetEnumerator();
        }

        #endregion

        public override int GetHashCode()
        {
            return _target.GetHashCode();
        }

        #region IEquatable<ISortedEnumerable<T>> Members

        public bool Equals(ISortedEnumerable<T> other)
        {
            return _target.Equals(other);
        }

        #endregion
    }
}
