/*
 * Holds dates in the SortedSet library's sorted set and adds the date-set interface. Besides
 * copying another sequence, it can be filled from a byte bitmap in which each byte stands for one
 * day from a start date. Shift returns a shifted view through a proxy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SortedSet;

namespace KalendarNamespace
{
    [Serializable]
    public class DateSet : SortedSet.SortedSet<DateTime>, IReadonlyDateSet
    {
        public DateSet()
        {
            
        }

        public DateSet(ISortedEnumerable<DateTime> other)
            : base (other)
        {
            
        }

        public DateSet(IEnumerable<DateTime> other)
            : base(other)
        {

        }
        

        private static ISortedEnumerable<DateTime> Filter(byte[] bitmap, DateTime start, DateTime end)
        {
            return new SortedEnumerableResultWrapper<DateTime>(FilterInternal(bitmap, start, end));
        }

        /// <summary>
        /// Byte i stands for the start day plus i days, and any non-zero byte puts that day in the
        /// set, so bytes 1,0,1 from the 1st give the 1st and 3rd. The days run through end's date,
        /// so the array needs at least one byte per day in that range.
        /// </summary>
        private static IEnumerable<DateTime> FilterInternal(byte[] bitmap, DateTime start, DateTime end)
        {
            var date = start.Date;
            for (int i = 0; date <= end.Date; i++, date += TimeSpan.FromDays(1))
                if (bitmap[i] != 0) yield return date;
        }
        
        public DateSet(byte[] bitmap, DateTime start, DateTime end) : base(Filter(bitmap, start, end))
        {
            
        }    

        /// <summary>
        /// Builds a new DateSet from this one through the sorted-sequence constructor.
        /// </summary>
        public override object Clone()
        {
            return new DateSet(this);   
        }

        public IDateSortedEnumerable Shift(TimeSpan offset)
        {
            DateSortedEnumerableProxy proxy = new DateSortedEnumerableProxy(this);
            return proxy.Shift(offset);
        }
    }
}
