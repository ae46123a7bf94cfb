using System;
using System.Collections;
using System.Collections.Generic;

namespace SortedSet
{
    /// <summary>
    /// Set operations over sorted enumerables
    /// </summary>
    [Serializable]
    public static class SortedEnumerable<T> where T : IComparable<T>
    {
        #region Without Wrapping

        /// <summary>
        /// Returns all of the items, eliminating duplicates
        /// </summary>
        public static ISortedEnumerable<T> Union(ISortedEnumerable<T> thisSet, ISortedEnumerable<T> otherSet)
        {
            return new SortedEnumerableResultWrapper<T>(UnionInternal(thisSet, otherSet));
        }

        /// <summary>
        /// Returns all of the items, eliminating duplicates
        /// </summary>
        private static IEnumerable<T> UnionInternal(ISortedEnumerable<T> thisSet, ISortedEnumerable<T> otherSet)
        {
            // Every method here assumes both inputs are sorted ascending with no duplicates;
            // unsorted input gives wrong results without any error.
            var thisSetEnumerator = thisSet.GetEnumerator();
            var otherSetEnumerator = otherSet.GetEnumerator();

            bool thisSetMoved = thisSetEnumerator.MoveNext();
            bool otherSetMoved = otherSetEnumerator.MoveNext();

            // Merge step: the smaller current item is emitted and only that side advances, so
            // output stays sorted. Example: {1,3} and {2,3} yield 1, 2, 3.
            while (thisSetMoved && otherSetMoved)
            {
                int comparison = thisSetEnumerator.Current.CompareTo(otherSetEnumerator.Current);
                if (comparison < 0)
                {
                    yield return thisSetEnumerator.Current;
                    thisSetMoved = thisSetEnumerator.MoveNext();
                }
                else if (comparison == 0)
                {
                    // Equal items are emitted once and both sides advance, which is what removes
                    // duplicates across the two inputs.
                    yield return thisSetEnumerator.Current;
                    thisSetMoved = thisSetEnumerator.MoveNext();
                    otherSetMoved = otherSetEnumerator.MoveNext();
                }
                else
                {
                    yield return otherSetEnumerator.Current;
                    otherSetMoved = otherSetEnumerator.MoveNext();
                }
            }

            // At most one side still has items here; its current item was already fetched by
            // MoveNext, so it is emitted before the rest of that side.
            if (thisSetMoved)
            {
                yield return thisSetEnumerator.Current;
                while (thisSetEnumerator.MoveNext())
                {
                    yield return thisSetEnumerator.Current;
                }
            }
            else if (otherSetMoved)
            {
                yield return otherSetEnumerator.Current;
                while (otherSetEnumerator.MoveNext())
                {
                    yield return otherSetEnumerator.Current;
                }
            }
        }

        /// <summary>
        /// Returns the items that exist in both set A and set B
        /// </summary>
        public static ISortedEnumerable<T> Intersection(ISortedEnumerable<T> thisSet, ISortedEnumerable<T> otherSet)
        {
            return new SortedEnumerableResultWrapper<T>(IntersectionInternal(thisSet, otherSet));
        }

        /// <summary>
        /// Returns the items that exist in both set A and set B
        /// </summary>
        private static IEnumerable<T> IntersectionInternal(ISortedEnumerable<T> thisSet, ISortedEnumerable<T> otherSet)
        {
            IEnumerator<T> ie1 = thisSet.GetEnumerator();
            IEnumerator<T> ie2 = otherSet.GetEnumerator();

            bool ie1Moved = ie1.MoveNext();
            bool ie2Moved = ie2.MoveNext();
            // Once either side runs out no further common items can exist, so no tail is emitted.
            while (ie1Moved && ie2Moved)
            {
                int comparison = ie1.Current.CompareTo(ie2.Current);
                if (comparison < 0)
                {
                    ie1Moved = ie1.MoveNext();
                }
                else if (comparison == 0)
                {
                    yield return ie1.Current;
                    ie1Moved = ie1.MoveNext();
                    ie2Moved = ie2.MoveNext();
                }
                else
                {
                    ie2Moved = ie2.MoveNext();
                }
            }
        }

        /// <summary>
        /// Returns the items that exist in set A but do not exist in set B
        /// </summary>
        public static ISortedEnumerable<T> Difference(ISortedEnumerable<T> thisSet, ISortedEnumerable<T> otherSet)
        {
            return new SortedEnumerableResultWrapper<T>(DifferenceInternal(thisSet, otherSet));
        }

        /// <summary>
        /// Returns the items that exist in set A but do not exist in set B
        /// </summary>
        private static IEnumerable<T> DifferenceInternal(ISortedEnumerable<T> thisSet, ISortedEnumerable<T> otherSet)
        {
            IEnumerator<T> ie1 = thisSet.GetEnumerator();
            IEnumerator<T> ie2 = otherSet.GetEnumerator();

            bool ie1Moved = ie1.MoveNext();
            bool ie2Moved = ie2.MoveNext();
            // Only unmatched items of the first set are kept; items of the second set that are
            // smaller are skipped. Example: {1,2,4} minus {2,3} yields 1, 4.
            while (ie1Moved && ie2Moved)
            {
                int comparison = ie1.Current.CompareTo(ie2.Current);
                if (comparison < 0)
                {
                    yield return ie1.Current;
                    ie1Moved = ie1.MoveNext();
                }
                else if (comparison == 0)
                {
                    ie1Moved = ie1.MoveNext();
                    ie2Moved = ie2.MoveNext();
                }
                else
                {
                    ie2Moved = ie2.MoveNext();
                }
            }

            // The remaining first-set items are larger than every second-set item, so none can be
            // matched.
            if (ie1Moved)
            {
                yield return ie1.Current;
                while (ie1.MoveNext())
                {
                    yield return ie1.Current;
                }
            }
        }

        /// <summary>
        /// Returns the items that exist in set A but not in set B, along with the items that exist in set B but not in set A
        /// </summary>
        public static ISortedEnumerable<T> SymmetricDifference(ISortedEnumerable<T> thisSet, ISortedEnumerable<T> otherSet)
        {
            return new SortedEnumerableResultWrapper<T>(SymmetricDifferenceInternal(thisSet, otherSet));
        }

        /// <summary>
        /// Returns the items that exist in set A but not in set B, along with the items that exist in set B but not in set A
        /// </summary>
        private static IEnumerable<T> SymmetricDifferenceInternal(ISortedEnumerable<T> thisSet, ISortedEnumerable<T> otherSet)
        {
            IEnumerator<T> ie1 = thisSet.GetEnumerator();
            IEnumerator<T> ie2 = otherSet.GetEnumerator();

            bool ie1Moved = ie1.MoveNext();
            bool ie2Moved = ie2.MoveNext();

            // Items present on both sides are dropped; unmatched items from either side are
            // emitted in merged order. Example: {1,2} and {2,3} yield 1, 3.
            while (ie1Moved && ie2Moved)
            {
                int comparison = ie1.Current.CompareTo(ie2.Current);
                if (comparison < 0)
                {
                    yield return ie1.Current;
                    ie1Moved = ie1.MoveNext();
                }
                else if (comparison == 0)
                {
                    ie1Moved = ie1.MoveNext();
                    ie2Moved = ie2.MoveNext();
                }
                else
                {
                    yield return ie2.Current;
                    ie2Moved = ie2.MoveNext();
                }
            }

            if (ie1Moved)
            {
                yield return ie1.Current;
                while (ie1.MoveNext())
                {
                    yield return ie1.Current;
                }
            }
            else if (ie2Moved)
            {
                yield return ie2.Current;
                while (ie2.MoveNext())
                {
                    yield return ie2.Current;
                }
            }
        }

        /// <summary>
        /// A quick count method
        /// </summary>
        public static int Count(ISortedEnumerable<T> thisSet)
        {
            // Walks the whole sequence, so cost is linear, and for lazy results the set operation
            // runs again each time.
            int i = 0;
            foreach (T t in thisSet)
            {
                i++;
            }

            return i;
        }

        /// <summary>
        /// An empty enumerable
        /// </summary>
        private static IEnumerable<T> EmptyInternal
        {
            get
            {
                yield break;
            }
        }

        /// <summary>
        /// An empty enumerable
        /// </summary>
        public static ISortedEnumerable<T> Empty
        {
            get
            {
                // A fresh wrapper each call; enumerating it yields nothing, so the operations
                // above treat it as an empty set.
                return new SortedEnumerableResultWrapper<T>(EmptyInternal);
            }
        }

        #endregion
    }
}
