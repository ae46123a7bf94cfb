using System.Collections.Generic;
using System.Linq;
using System;

namespace SortedSet
{
    /// <summary>
    /// An ordered set of <see cref="IComparable{T}" /> elements.
    /// </summary>
    [Serializable]
    public class SortedSet<T> : ReadonlySortedSet<T>, ISortedSet<T> where T : IComparable<T>
    {
        #region Fields

        /// <summary>
        /// Invariant: no duplicates; items are in ascending order whenever m_sorted is true.
        /// Include and Negate append unsorted extras and clear the flag.
        /// </summary>
        private readonly List<T> m_items = new List<T>();

        private bool m_sorted = true;

        #endregion

        #region Constructors

        /// <summary>
        /// A sorted set of <see cref="IComparable" /> elements.
        /// </summary>
        public SortedSet()
        {
            m_items = new List<T>();
            m_sorted = true;
        }

        /// <summary>
        /// Creates a sorted set from an input of elements.
        /// </summary>
        /// <param name="other">A set of elements that are added to the sorted set.</param>
        public SortedSet(ISortedEnumerable<T> other)
        {
            // Input is taken in its given order with no sort or duplicate check, so it must
            // already be sorted and distinct.
            m_items = new List<T>(other);
            m_sorted = true;
        }

        /// <summary>
        /// Creates a sorted set from an input of elements.
        /// </summary>
        /// <param name="other">A set of elements that are added to the sorted set.</param>
        public SortedSet(IEnumerable<T> other)
        {
            List<T> items = new List<T>(other);
            if (items.Count == 0)
            {
                m_items = items;
            }
            else
            {
                // After sorting, a run of equal items keeps only its first; the Count check makes
                // the first item always be added.
                items.Sort();
                T last = items[0];
                foreach (T item in items)
                {
                    if (m_items.Count == 0 || item.CompareTo(last) != 0)
                    {
                        m_items.Add(item);
                        last = item;
                    }
                }
            }
            m_sorted = true;
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Returns an enumerator.
        /// </summary>
        public override IEnumerator<T> GetEnumerator()
        {
            // Sorting is deferred until a read, so several in-place operations in a row pay for
            // one sort.
            SortItemsIfNeeded();
            return m_items.GetEnumerator();
        }

        #endregion

        private void SortItemsIfNeeded()
        {
            if (!m_sorted)
            {
                m_items.Sort();
                m_sorted = true;
            }
        }

        #region Public Methods

        /// <summary>
        /// Determines whether this contains the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        /// 	<c>true</c> if this contains the specified item; otherwise, <c>false</c>.
        /// </returns>
        public override bool Contains(T item)
        {
            SortItemsIfNeeded();
            // BinarySearch needs ascending order, which the preceding sort guarantees.
            return m_items.BinarySearch(item) >= 0;
        }

        /// <summary>
        /// Removes the items flagged in the given array, filling the gaps with items from the end.
        /// </summary>
        /// <param name="empty">Flags the items to be removed.</param>
        private void Remove(bool[] empty)
        {
            // Fills flagged slots from the front with kept items taken from the back, then trims
            // the tail; order is lost, so callers must mark the set unsorted. The array length
            // must equal the item count.
            int finalPosition = m_items.Count - 1;
            int initialPosition = 0;
            while (true)
            {
                while (finalPosition >= 0 && empty[finalPosition])
                {
                    finalPosition -= 1;
                }
                while (initialPosition < m_items.Count && !empty[initialPosition])
                {
                    initialPosition += 1;
                }
                // When the two positions meet, every slot before initialPosition is kept and every
                // later slot is flagged.
                if (initialPosition >= finalPosition)
                {
                    break;
                }
                m_items[initialPosition] = m_items[finalPosition];
                empty[finalPosition] = true;
                initialPosition++;
                finalPosition--;
            }
            // Example: items a,b,c,d with b flagged: d moves into slot 1, giving a,d,c, which is
            // no longer sorted.
            m_items.RemoveRange(initialPosition, m_items.Count - initialPosition);
        }
        #endregion

        #region ISortedSet<T> Members


        /// <summary>
        /// Adds the elements of the other set that are not yet in this set.
        /// </summary>
        /// <param name="otherSet"></param>
        public void Include(ISortedEnumerable<T> otherSet)
        {
            List<T> extras = new List<T>();

            SortItemsIfNeeded();
            int initialPosition = 0;

            var otherSetEnumeration = otherSet.GetEnumerator();
            bool otherMoved = otherSetEnumeration.MoveNext();
            while (otherMoved)
            {
                T otherItem = otherSetEnumeration.Current;
                // Past the end of this set, every remaining other item is new.
                if (initialPosition >= m_items.Count)
                {
                    extras.Add(otherItem);
                    otherMoved = otherSetEnumeration.MoveNext();
                    continue;
                }

                int comparison = otherItem.CompareTo(m_items[initialPosition]);
                if (comparison < 0)
                {
                    extras.Add(otherItem);
                    otherMoved = otherSetEnumeration.MoveNext();
                    continue;
                }
                else if (comparison == 0)
                {
                    otherMoved = otherSetEnumeration.MoveNext();
                }

                // Advances along this set when its item is smaller than the other item or matched
                // it; a smaller other item stays at this position.
                initialPosition++;
            }

            // Add the items found only in the other set
            m_items.AddRange(extras);

            // Extras are appended after the existing items, so sorting is only still valid when
            // nothing was added.
            m_sorted = extras.Count == 0;
        }

        /// <summary>
        /// Modifies this set removing any member of this not in the other set.
        /// </summary>
        /// <param name="otherSet"></param>
        public void Intersect(ISortedEnumerable<T> otherSet)
        {
            // The flag array is sized before sorting; sorting does not change the count, so it
            // stays aligned with the items.
            bool[] empty = new bool[m_items.Count];

            SortItemsIfNeeded();
            // trim away initial items that are not found in the other set
            int initialPosition = 0;
            var otherSetEnumeration = otherSet.GetEnumerator();
            bool otherMoved = otherSetEnumeration.MoveNext();
            while (otherMoved)
            {
                T otherItem = otherSetEnumeration.Current;
                if (initialPosition >= m_items.Count)
                {
                    break;
                }

                int comparison = otherItem.CompareTo(m_items[initialPosition]);
                if (comparison < 0)
                {
                    otherMoved = otherSetEnumeration.MoveNext();
                    continue;
                }
                else if (comparison == 0)
                {
                    otherMoved = otherSetEnumeration.MoveNext();
                }
                else
                {
                    // This item is smaller than the current other item, so the other set cannot
                    // contain it.
                    empty[initialPosition] = true;
                }

                initialPosition++;
            }
            // Items beyond the last item of the other set cannot be shared.
            while (initialPosition < m_items.Count)
            {
                empty[initialPosition] = true;
                initialPosition++;
            }

            // Remove the remaining items, not shared by both
            Remove(empty);

            // Remove may reorder items, so the set is marked sorted only when it was empty.
            m_sorted = empty.GetLength(0) == 0;
        }

        /// <summary>
        /// Deletes any elements found in the other set from this collection.
        /// </summary>
        /// <param name="otherSet"></param>
        public void Exclude(ISortedEnumerable<T> otherSet)
        {
            bool[] empty = new bool[m_items.Count];

            SortItemsIfNeeded();
            int initialPosition = 0;
            var otherSetEnumeration = otherSet.GetEnumerator();
            bool otherMoved = otherSetEnumeration.MoveNext();
            while (otherMoved)
            {
                T otherItem = otherSetEnumeration.Current;
                if (initialPosition >= m_items.Count)
                {
                    break;
                }

                int comparison = otherItem.CompareTo(m_items[initialPosition]);
                if (comparison < 0)
                {
                    otherMoved = otherSetEnumeration.MoveNext();
                    continue;
                }
                else if (comparison == 0)
                {
                    // Only exact matches are flagged; items smaller than the current other item
                    // are kept.
                    empty[initialPosition] = true;
                    otherMoved = otherSetEnumeration.MoveNext();
                }

                initialPosition++;
            }

            // Remove the searched for items
            Remove(empty);

            // The set is marked sorted only when it was empty, since Remove may reorder the
            // survivors.
            m_sorted = empty.GetLength(0) == 0;
        }

        /// <summary>
        /// Keeps the elements found in only one of the two sets.
        /// </summary>
        /// <param name="otherSet"></param>
        public void Negate(ISortedEnumerable<T> otherSet)
        {
            List<T> extras = new List<T>();
            bool[] empty = new bool[m_items.Count];

            SortItemsIfNeeded();
            int initialPosition = 0;
            var otherSetEnumeration = otherSet.GetEnumerator();
            bool otherMoved = otherSetEnumeration.MoveNext();
            while (otherMoved)
            {
                T otherItem = otherSetEnumeration.Current;
                if (initialPosition >= m_items.Count)
                {
                    extras.Add(otherItem);
                    otherMoved = otherSetEnumeration.MoveNext();
                    continue;
                }

                int comparison = otherItem.CompareTo(m_items[initialPosition]);
                if (comparison < 0)
                {
                    extras.Add(otherItem);
                    otherMoved = otherSetEnumeration.MoveNext();
                    continue;
                }
                else if (comparison == 0)
                {
                    // Common items are dropped from this set and not added from the other, so only
                    // items from one side remain.
                    empty[initialPosition] = true;
                    otherMoved = otherSetEnumeration.MoveNext();
                }

                initialPosition++;
            }

            // Remove any common items
            Remove(empty);

            // Add the items found only in the other set
            m_items.AddRange(extras);

            // Both the removal and the appended extras can break order, so sorting is only still
            // valid when the set was empty and nothing was added.
            m_sorted = (empty.GetLength(0) == 0 && extras.Count == 0);
        }

        #endregion

        #region Cloning

        /// <summary>
        /// Create a copy of this collection.
        /// </summary>
        public virtual object Clone()
        {
            // Enumerating this set sorts it first, so the copy receives sorted, distinct items.
            return new SortedSet<T>(this);
        }

        #endregion

        #region IReadonlySortedSet<T> Members

        /// <summary>
        /// The number of elements in this collection
        /// </summary>
        public override int Count
        {
            get
            {
                return m_items.Count;
            }
        }

        #endregion

        #region IEquatable<ISortedSet<T>> Members

        /// <summary>
        /// This is called if we are comparing two sets.
        /// </summary>
        /// <param name="otherSet"></param>
        public bool Equals(ISortedSet<T> otherSet)
        {
            // Uses the count check and element walk of the read-only base.
            return base.Equals(otherSet);
        }

        #endregion
    }
}
