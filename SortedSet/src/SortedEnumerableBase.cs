/*
 * Base class for sorted sequences in which subclasses supply only the typed enumerator, and
 * equality and hashing are computed by walking it. Equals(object) sends any ISortedEnumerable to
 * the typed Equals, which advances both sequences in step and compares items with CompareTo.
 * GetHashCode XORs the element hashes, and each call enumerates afresh.
 */
using System;
using System.Collections.Generic;

namespace SortedSet
{
    /// <summary>
    /// A simple base class for implementing a sorted enumerable
    /// </summary>
    [Serializable]
    public abstract class SortedEnumerableBase<T> : ISortedEnumerable<T> where T : IComparable<T>
    {
        /// <summary>
        /// Implementing classes should provide an enumerator
        /// </summary>
        public abstract IEnumerator<T> GetEnumerator();

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator reuses the typed one, so subclasses implement only one.
            return GetEnumerator();
        }

        #endregion

        public override bool Equals(object obj)
        {
            ISortedEnumerable<T> otherSet = obj as ISortedEnumerable<T>;
            return otherSet == null ? base.Equals(obj) : Equals(otherSet);
        }
        public override int GetHashCode()
        {
            var enumerator = this.GetEnumerator();
            if (enumerator.MoveNext())
            {
                // XOR makes the result independent of order; for example, hashes 3 and 5 give 3 ^
                // 5 = 6, and an empty sequence returns 0.
                int hashcode = enumerator.Current.GetHashCode();

                while (enumerator.MoveNext())
                {
                    hashcode ^= enumerator.Current.GetHashCode();
                }
                return hashcode;
            }
            return 0;
        }

        #region IEquatable<ISortedEnumerable<T>> Members

        public bool Equals(ISortedEnumerable<T> otherSet)
        {
            var thisEnumerator = GetEnumerator();
            var otherEnumerator = otherSet.GetEnumerator();

            bool thisMoved = thisEnumerator.MoveNext();
            bool otherMoved = otherEnumerator.MoveNext();
            while (thisMoved && otherMoved)
            {
                if (thisEnumerator.Current.CompareTo(otherEnumerator.Current) != 0)
                {
                    return false;
                }
                thisMoved = thisEnumerator.MoveNext();
                otherMoved = otherEnumerator.MoveNext();
            }
            // Reached when either side ran out; the two are equal only if neither still has an
            // item, so [1,2] against [1,2,3] gives false.
            return !(thisMoved || otherMoved);
        }

        #endregion
    }
}
