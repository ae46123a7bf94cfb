using System;

namespace SortedSet
{
    /// <summary>
    /// A sorted set of IComparable elements.  Duplicates are not allowed
    /// and the collection is always sorted.
    /// </summary>
    public interface ISortedSet<T> : IReadonlySortedSet<T>, IEquatable<ISortedSet<T>> where T : IComparable<T>
    {
        /// <summary>
        /// Set operation to join two <see cref="ISortedSet{T}"/> collections.  The <see cref="ISortedSet{T}"/> are 
        /// sorted.  Each element found in either set is included in the resulting <see cref="ISortedSet{T}"/>
        /// </summary>
        /// <param name="other"></param>
        void Include(ISortedEnumerable<T> other);

        /// <summary>
        /// Remove any items found in the other set
        /// </summary>
        /// <param name="other"></param>
        void Exclude(ISortedEnumerable<T> other);

        /// <summary>
        /// Set operation to intersect two <see cref="ISortedSet{T}"/> collections.  
        /// Each element that is shared by both sets is included in the resulting
        /// <see cref="ISortedSet{T}"/>
        /// </summary>
        /// <param name="other"></param>
        void Intersect(ISortedEnumerable<T> other);

        /// <summary>
        /// Keeps the elements found in only one of the two sets: shared items are removed and items
        /// only in the other set are added.
        /// </summary>
        void Negate(ISortedEnumerable<T> other);
    }
}
