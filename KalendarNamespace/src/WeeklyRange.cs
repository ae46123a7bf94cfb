using System;
using System.Collections.Generic;

using SortedSet;

namespace KalendarNamespace
{
	/// <summary>
	/// Represents a date range by start and end date.
	/// The sorted set contains all days within the range beginning
	/// with the start date and ending with end date. Only every seventh day is
	/// contained in the sorted set.
	/// </summary>
	[Serializable]
	public class WeeklyRange : ReadonlySortedSet<DateTime>, IDateSortedEnumerable
	{
		private DateTime m_start;
		private DateTime m_end;

		/// <summary>
		/// Sets the first element of range to start if start and dayOfWeek are
		/// compatible (start.DayOfWeek == dayOfWeek). Otherwise, the first
		/// element is set to the first date in the range which is compatible
		/// with dayOfWeek.
		/// </summary>
		/// <param name="start">inclusive start of the WeeklyRange</param>
		/// <param name="end">inclusive end of the WeeklyRange</param>
		/// <param name="dayOfWeek">the day of week of the elements within the range</param>
		public WeeklyRange(DateTime start, DateTime end, DayOfWeek dayOfWeek)
		{
			// diff is the number of days, from 0 to 6, forward to the next matching weekday. For
			// example, a Friday start with Monday requested gives -4 + 7 = 3.
			int diff = (int)dayOfWeek - (int)start.DayOfWeek;
			if (diff < 0) diff += 7;

			m_start = start.Date + new TimeSpan(diff, 0, 0, 0);
			// If the adjusted start falls after end, the range is empty: Count returns 0 and the
			// enumerator yields nothing.
			m_end = end.Date;
		}

		public override IEnumerator<DateTime> GetEnumerator()
		{
			return new Enumerator(m_start, m_end);
		}

		public override bool Contains(DateTime dateTime)
		{
			// Membership requires the same weekday as m_start. Time of day is not stripped here,
			// so a date carrying a time past m_end is excluded.
			return m_start <= dateTime && dateTime <= m_end && dateTime.DayOfWeek == m_start.DayOfWeek;
		}

		public override int Count
		{
			get
			{
				if (m_end < m_start)
					return 0;
				// This counts the dates 7 days apart from m_start through m_end. For example, 28
				// days apart gives 28/7 + 1 = 5 dates.
				return m_end.Subtract(m_start).Days / 7 + 1; // jeden den navyse
			}
		}

		public IDateSortedEnumerable Shift(TimeSpan offset)
		{
			var proxy = new DateSortedEnumerableProxy(this);
			return proxy.Shift(offset);
		}

		private class Enumerator : IEnumerator<DateTime>
		{
			bool m_atStart;
			readonly DateTime m_start;
			DateTime m_current;
			readonly DateTime m_end;

			public Enumerator(DateTime start, DateTime end)
			{
				m_start = start;
				m_atStart = true;
				m_current = start;
				m_end = end;
			}

			public void Dispose() { }

			public void Reset()
			{
				m_current = m_start;
				m_atStart = true;
			}

			DateTime IEnumerator<DateTime>.Current
			{
				get { return m_current; }
			}

			object System.Collections.IEnumerator.Current
			{
				get { return m_current; }
			}

			public bool MoveNext()
			{
				// The first MoveNext reports the start itself without stepping, so the start date
				// is yielded before the 7-day steps begin.
				if (m_atStart)
				{
					m_atStart = false;
					return m_current <= m_end;
				}

				m_current += new TimeSpan(7, 0, 0, 0);

				return m_current <= m_end;
			}
		}
	}
}
