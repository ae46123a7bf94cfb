/*
 * Enumerates every subset of a fixed size from a list of distinct items, each yielded as a new
 * array, in lexicographic order of item positions.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace GalsaRa.Struktury
{
    public class Combinations<T> : IEnumerable<T[]>
    {
        public Combinations(IEnumerable<T> items)
        {
            if (items == null) throw new ArgumentNullException("items");
            // Duplicates are removed first, so a repeated item never yields a repeated
            // combination.
            this.items = items.Distinct().ToList();
        }

        public Combinations(IEnumerable<T> items, int size) : this(items)
        {
            if (size < 0) throw new ArgumentOutOfRangeException("size");
            Size = size;
        }

        readonly List<T> items;
        public int Size { get; private set; }

        public IEnumerator<T[]> GetEnumerator()
        {
            for (IEnumerator<int[]> c = GetCombinations().GetEnumerator(); c.MoveNext(); )
            {
                T[] result = new T[Size];
                for (int i = 0; i < Size; i++)
                    result[i] = items[c.Current[i]];
                yield return result;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// indices holds ascending positions; after each yield the rightmost position that can
        /// still rise is raised and the later ones reset just behind it, e.g. n = 4 and Size = 2
        /// give 01, 02, 03, 12, 13, 23.
        /// </summary>
        IEnumerable<int[]> GetCombinations()
        {
            int n = items.Count;
            // A Size larger than the item count yields nothing; Size 0, also the default without a
            // size, yields one empty array.
            if (Size > n)
                yield break;

            int[] indices = new int[Size];
            for (int i = 0; i < Size; i++)
                indices[i] = i;

            while (true)
            {
                yield return (int[])indices.Clone();

                int k = Size - 1;
                while (k >= 0 && indices[k] == n - Size + k)
                    k--;

                if (k < 0)
                    yield break;

                indices[k]++;
                for (int j = k + 1; j < Size; j++)
                    indices[j] = indices[j - 1] + 1;
            }
        }
    }
}
