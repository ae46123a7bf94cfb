/*
 * Represents every day from a start date to an end date, both inclusive, as a read-only sorted set
 * without storing the days. Times of day are dropped when the range is built and when Contains
 * checks a date. The enumerator produces the days one at a time, and Count is worked out from the
 * two bounds. Shift passes the range to a proxy that adds an offset as it enumerates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SortedSet;

namespace KalendarNamespace
{
    [Serializable]
    public class DateRange : ReadonlySortedSet<DateTime>, IDateSortedEnumerable
    {
        public DateRange(DatumovyRozsah datumovyRozsah)
            : this(datumovyRozsah.Zaciatok, datumovyRozsah.Koniec)
         {
 
        }    
    
        private readonly DateTime m_start;
        private DateTime m_end;

        public DateRange(DateTime start, DateTime end) 
        {
            m_start = start.Date;
            m_end = end.Date;
        }
        
        #region SortedSet Interface
        public override IEnumerator<DateTime> GetEnumerator()
        {
            return new Enumerator(m_start, m_end);
        }

        

        /// <summary>
        /// The first MoveNext returns the start itself without stepping, and each later call adds a
        /// day until the end is reached.
        /// </summary>
        private class Enumerator : IEnumerator<DateTime>
        {
            private bool m_atStart;
            private readonly DateTime m_start;
            private DateTime m_current;
            private readonly DateTime m_end;
            
            public Enumerator(DateTime start, DateTime end)
            {
                m_start = start;
                m_atStart = true;
                m_current = start;
                m_end = end;
            }

            public void Dispose()
            {
            }

            public void Reset()
            {
                m_current = m_start;
                m_atStart = true;
            }

            DateTime IEnumerator<DateTime>.Current
            {
                get { return m_current; }
            }

            object IEnumerator.Current
            {
                get { return m_current; }
            }

            public bool MoveNext()
            {
                // An end before the start gives no days, so the first call already returns false.
                if (m_atStart)
                {
                    m_atStart = false;
                    return m_start <= m_end;
                }
                else if (m_current < m_end)
                {
                    m_current = m_current + TimeSpan.FromDays(1);
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// A date at any time on the end day still counts, since only the date parts are compared.
        /// </summary>
        public override bool Contains(DateTime dateTime)
        {
            return m_start <= dateTime.Date && dateTime.Date <= m_end;
        }

        public override int Count
        {
            get
            {
                // Inclusive count, e.g. 1st to 3rd gives 2 + 1 = 3. An end before the start gives
                // an empty range, as the enumerator does.
                return m_end < m_start ? 0 : m_end.Subtract(m_start).Days + 1;
            }
        }
        
        #endregion


        // IDateSortedEnumerable

        public IDateSortedEnumerable Shift(TimeSpan offset)
        {
            DateSortedEnumerableProxy proxy = new DateSortedEnumerableProxy(this);
            return proxy.Shift(offset);
        }
    }

}
