/*
 * Counts how many times each distinct value occurs in a sequence and keeps the counts sorted by
 * the comparer. It also precomputes suffix totals, so the number of instances at or after any
 * sorted position is a single lookup. Everything is built in the constructor, and the fields are
 * only read after that.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GalsaRa.Struktury
{
    public class ElementSet<T>
    {
        private readonly SortedList<T, int> _Elements;
        /// <summary>
        /// Entry i is the total count of element i and all later elements. E.g. input b,a,b,c gives
        /// counts a:1, b:2, c:1 and entries 4,3,1. It stays null when the input is empty.
        /// </summary>
        private readonly int[] _ElementsAtOrAfter;
        /// <summary>
        /// Counts every input item, duplicates included, so when the input is not empty it equals
        /// ElementsAtOrAfter[0].
        /// </summary>
        private readonly int _Count;

        public ElementSet(IEnumerable<T> elements)
            : this(elements, null)
        {
        }

        // For each distinct element, the number of instances is counted and sorted using the supplied 
        // IComparer<T> (System.Collections.Generic.Comparer<T> is derived from IComparer<T>) implementation. 
        // The contents can be retrieved via the Elements property.
        public ElementSet(IEnumerable<T> elements, IComparer<T> comparer)
        {
            if (elements == null) throw new ArgumentNullException("elements");

            SortedDictionary<T, int> elementUsage = new SortedDictionary<T, int>(comparer);
            foreach (T element in elements)
            {
                int previousCount;
                if (elementUsage.TryGetValue(element, out previousCount))
                    elementUsage[element] = previousCount + 1;
                else
                    elementUsage[element] = 1;
                _Count++;
            }

            _Elements = new SortedList<T, int>(elementUsage, comparer);
            // Trims spare capacity, since nothing adds to the list after this point.
            _Elements.Capacity = _Elements.Count;


            if (_Elements.Count > 0)
            {
                _ElementsAtOrAfter = new int[_Elements.Count];
                _ElementsAtOrAfter[_Elements.Count - 1] = _Elements.Values[_Elements.Count - 1];
                for (int i = _Elements.Count - 2; i >= 0; i--)
                {
                    _ElementsAtOrAfter[i] = _ElementsAtOrAfter[i + 1] + _Elements.Values[i];
                }
            }
        }

        internal SortedList<T, int> Elements
        {
            get { return _Elements; }
        }

        internal int Count
        {
            get { return _Count; }
        }

        internal int[] ElementsAtOrAfter
        {
            get { return _ElementsAtOrAfter; }
        }
    }
}
