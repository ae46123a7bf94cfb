/*
 * Tests for a sorted-set library: static merge operations on sorted sequences, a set built from
 * unsorted input with duplicates, in-place set operations, cloning, equality, and read-only
 * proxies that follow later changes to their target. Operands come from S, which wraps an int
 * array in a new SortedSet and exposes it as an ISortedEnumerable.
 */
using System.Linq;
using SortedSet;
using Xunit;

namespace Tests
{
    public class SortedSetTests
    {
        /// <summary>
        /// Each call creates a new set, so tests share no state. S() with no arguments gives an
        /// empty operand.
        /// </summary>
        static ISortedEnumerable<int> S(params int[] items) { return new SortedSet.SortedSet<int>(items); }

        [Fact]
        public void SetOperationsMergeSortedInputs()
        {
            // Union keeps one copy of an item that both inputs hold, so 3 appears once.
            Assert.Equal(new[] { 1, 2, 3, 5 }, SortedEnumerable<int>.Union(S(1, 3, 5), S(2, 3)));
            Assert.Equal(new[] { 1, 2, 3 }, SortedEnumerable<int>.Union(S(), S(1, 2, 3)));
            Assert.Equal(new[] { 3 }, SortedEnumerable<int>.Intersection(S(1, 3, 5), S(2, 3, 4)));
            // Difference keeps the first operand's items that the second lacks; 3, found only in
            // the second, does not appear.
            Assert.Equal(new[] { 1, 4 }, SortedEnumerable<int>.Difference(S(1, 2, 4), S(2, 3)));
            // 2 is in both operands and is dropped; 1 and 7 come from the first operand and 3 from
            // the second.
            Assert.Equal(new[] { 1, 3, 7 }, SortedEnumerable<int>.SymmetricDifference(S(1, 2, 7), S(2, 3)));
            Assert.Equal(3, SortedEnumerable<int>.Count(S(4, 5, 6)));
            Assert.Empty(SortedEnumerable<int>.Empty);
        }

        [Fact]
        public void SetIsBuiltSortedAndDistinct()
        {
            // The duplicates 1 and 5 collapse, so Count is 4 for six inputs.
            var set = new SortedSet.SortedSet<int>(new[] { 5, 1, 3, 1, 5, 2 });
            Assert.Equal(new[] { 1, 2, 3, 5 }, set);
            Assert.Equal(4, set.Count);
            Assert.True(set.Contains(3));
            Assert.False(set.Contains(4));
        }

        [Fact]
        public void InPlaceOperationsLeaveTheSetSorted()
        {
            var set = new SortedSet.SortedSet<int>(new[] { 2, 4, 6, 8 });
            // Each step works on the previous step's result, and the expected lists trace the set
            // through its states.
            set.Include(S(1, 4, 9));
            Assert.Equal(new[] { 1, 2, 4, 6, 8, 9 }, set);
            set.Exclude(S(2, 3, 9));
            Assert.Equal(new[] { 1, 4, 6, 8 }, set);
            set.Intersect(S(0, 4, 5, 8, 10));
            Assert.Equal(new[] { 4, 8 }, set);
            // Negate toggles membership: 1 and 12 were absent and come in, 8 was present and goes
            // out.
            set.Negate(S(1, 8, 12));
            Assert.Equal(new[] { 1, 4, 12 }, set);
            Assert.True(set.Contains(12));
        }

        [Fact]
        public void CloneIsIndependentAndEqual()
        {
            var set = new SortedSet.SortedSet<int>(new[] { 3, 1, 2 });
            // Clone returns object and must be cast. Adding 7 to the clone leaves the original at
            // 1, 2, 3, so the two hold separate items.
            var clone = (SortedSet.SortedSet<int>)set.Clone();
            Assert.True(clone.Equals((ISortedSet<int>)set));
            Assert.Equal(set.GetHashCode(), clone.GetHashCode());
            clone.Include(S(7));
            Assert.Equal(new[] { 1, 2, 3 }, set);
        }

        [Fact]
        public void EqualityComparesCountThenItems()
        {
            // The checks cover a longer set, a same-length set with a different item, and the same
            // items given in another order. Only the last compares equal.
            var a = new SortedSet.SortedSet<int>(new[] { 1, 2 });
            Assert.False(a.Equals((IReadonlySortedSet<int>)new SortedSet.SortedSet<int>(new[] { 1, 2, 3 })));
            Assert.False(a.Equals((IReadonlySortedSet<int>)new SortedSet.SortedSet<int>(new[] { 1, 3 })));
            Assert.True(a.Equals((object)new SortedSet.SortedSet<int>(new[] { 2, 1 })));
            // Any sorted sequence with the same items equals the set through the enumerable equality.
            Assert.True(a.Equals((object)SortedEnumerable<int>.Union(S(1), S(2))));
        }

        [Fact]
        public void ProxiesShowTheTargetsLaterChanges()
        {
            var set = new SortedSet.SortedSet<int>(new[] { 1 });
            // Both proxies are made before Include, yet they report the new items, so they read
            // the target when used.
            var proxy = new ReadonlySortedSetProxy<int>(set);
            ISortedEnumerable<int> enumProxy = new SortedEnumerableProxy<int>(set);
            set.Include(S(0, 5));
            Assert.Equal(new[] { 0, 1, 5 }, proxy.AsEnumerable());
            Assert.Equal(new[] { 0, 1, 5 }, enumProxy.AsEnumerable());
            Assert.Equal(3, proxy.Count);
            Assert.True(proxy.Contains(5));
            Assert.True(proxy.Equals((IReadonlySortedSet<int>)new SortedSet.SortedSet<int>(new[] { 0, 1, 5 })));
        }
    }
}
