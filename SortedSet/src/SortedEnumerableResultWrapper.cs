using System;
using System.Collections.Generic;

namespace SortedSet
{
    /// <summary>
    /// This is a simple wrapper so that query result can be passed from a member function to another
    /// </summary>
    [Serializable]
    public class SortedEnumerableResultWrapper<T> : SortedEnumerableBase<T> where T : IComparable<T>
    {
        /// <summary>
        /// Wraps the given enumerable
        /// </summary>
        public SortedEnumerableResultWrapper(IEnumerable<T> target)
        {
            // The enumerable is stored, not copied; for the lazy set operations each enumeration
            // reruns the merge over the current inputs.
            _target = target;
        }

        /// <summary>
        /// The wrapped enumerable
        /// </summary>
        protected readonly IEnumerable<T> _target;

        /// <summary>
        /// Returns the enumerator of the wrapped enumerable
        /// </summary>
        public override IEnumerator<T> GetEnumerator()
        {
            return _target.GetEnumerator();
        }
    }
}
