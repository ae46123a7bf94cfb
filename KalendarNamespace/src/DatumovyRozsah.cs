/*
 * Holds an inclusive range of whole days as its first and last date at midnight, with day
 * counting, indexing, containment and overlap tests, merging, value equality and day-by-day
 * enumeration. The constructors order the two dates and drop the time of day before storing them.
 * ToString writes two d.M.yyyy dates joined by a hyphen, Parse reads that same shape back, and the
 * attached type converter relies on both for string conversion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;

namespace KalendarNamespace
{

	[Serializable]
	[TypeConverter(typeof(DatumovyRozsahConverter))]
	public class DatumovyRozsah : IEquatable<DatumovyRozsah>, IEnumerable<DateTime>
	{
		public DatumovyRozsah() : this(DateTime.MinValue, DateTime.MinValue) { }

		public DatumovyRozsah(DateTime den) : this(den, den) { }

		public DatumovyRozsah(DatumovyRozsah datumovyRozsah) : this(datumovyRozsah.Zaciatok, datumovyRozsah.Koniec) { }

		/// <summary>
		/// Swaps the arguments when koniec comes before zaciatok, so a range built from reversed
		/// dates equals the one built in order.
		/// </summary>
		public DatumovyRozsah(DateTime zaciatok, DateTime koniec)
		{
			if (koniec < zaciatok)
			{
				Zaciatok = koniec.Date;
				Koniec = zaciatok.Date;
			}
			else
			{
				Zaciatok = zaciatok.Date;
				Koniec = koniec.Date;
			}
		}

		public DateTime Zaciatok { get; set; }

		public DateTime Koniec { get; set; }

		/// <summary>
		/// Counts both ends: a range whose end is two days after its start has 3 days, and a
		/// one-day range has 1.
		/// </summary>
		public int PocetDni
		{
			get { return (Koniec - Zaciatok).Days + 1; }
		}

		/// <summary>
		/// True for the parameterless constructor, which sets both ends to DateTime.MinValue.
		/// </summary>
		public bool JePrazdny
		{
			get { return Zaciatok == DateTime.MinValue; }
		}

		public static DatumovyRozsah Prazdny = new DatumovyRozsah();

		/// <summary>
		/// No bounds check: any index, negative or past PocetDni, just offsets Zaciatok by that
		/// many days.
		/// </summary>
		public DateTime this[int indexDna]
		{
			get { return Zaciatok.AddDays(indexDna); }
		}

		/// <summary>
		/// Needs at least two hyphen-separated parts; parts after the second are ignored, fewer
		/// throw, and each part must match d.M.yyyy exactly.
		/// </summary>
		public static DatumovyRozsah Parse(string s)
		{
			string[] csZoznamDatumov = s.Split('-');

			return new DatumovyRozsah(DateTime.ParseExact(csZoznamDatumov[0], "d.M.yyyy", CultureInfo.InvariantCulture), DateTime.ParseExact(csZoznamDatumov[1], "d.M.yyyy", CultureInfo.InvariantCulture));
		}

		public static bool TryParse(string s, out DatumovyRozsah datumovyRozsah)
		{
			datumovyRozsah = null;
			try
			{
				datumovyRozsah = Parse(s);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		public bool Obsahuje(DatumovyRozsah datumovyRozsah)
		{
			return datumovyRozsah != null && datumovyRozsah.Zaciatok >= Zaciatok && datumovyRozsah.Koniec <= Koniec;
		}

		public bool Obsahuje(DateTime dt)
		{
			int indexDna = DajIndexDna(dt);
			return indexDna >= 0 && indexDna < PocetDni;
		}

		public bool MajuPrienik(DatumovyRozsah datumovyRozsah)
		{
			return datumovyRozsah != null && MajuPrienik(datumovyRozsah.Zaciatok, datumovyRozsah.Koniec);
		}

		/// <summary>
		/// Both ends count as overlapping; the arguments keep their time of day, so a
		/// zaciatokPlatnosti later than midnight on Koniec's day gives no overlap.
		/// </summary>
		public bool MajuPrienik(DateTime zaciatokPlatnosti, DateTime koniecPlatnosti)
		{
			return Zaciatok <= koniecPlatnosti && Koniec >= zaciatokPlatnosti;
		}

		public int DajIndexDna(DateTime dt)
		{
			// The result is negative before Zaciatok. The time of day on dt is dropped first, so
			// any time on the day before Zaciatok gives -1.
			return (dt.Date - Zaciatok).Days;
		}

		// Plus spojí dva rozsahy
		public static DatumovyRozsah operator +(DatumovyRozsah a, DatumovyRozsah b)
		{
			// Gives the smallest range covering both, gap included: ranges of days 1-3 and 10-12
			// give days 1-12.
			DateTime zaciatok = a.Zaciatok < b.Zaciatok ? a.Zaciatok : b.Zaciatok;
			DateTime koniec = a.Koniec < b.Koniec ? b.Koniec : a.Koniec;
			return new DatumovyRozsah(zaciatok, koniec);
		}

		public static bool operator ==(DatumovyRozsah a, DatumovyRozsah b)
		{
			if (ReferenceEquals(a, null))
				return ReferenceEquals(b, null);
			return a.Equals(b);
		}

		public static bool operator !=(DatumovyRozsah a, DatumovyRozsah b)
		{
			return !(a == b);
		}

		public bool Equals(DatumovyRozsah other)
		{
			if (ReferenceEquals(other, null))
				return false;
			if (ReferenceEquals(this, other))
				return true;
			return other.Zaciatok.Equals(Zaciatok) && other.Koniec.Equals(Koniec);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			// Exact type match, so an instance of a derived type never equals a DatumovyRozsah.
			if (obj.GetType() != typeof(DatumovyRozsah))
				return false;
			return Equals((DatumovyRozsah)obj);
		}

		public override int GetHashCode()
		{
			return Zaciatok.GetHashCode()*397 ^ Koniec.GetHashCode();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<DateTime> GetEnumerator()
		{
			return DajDatumy(Zaciatok, Koniec).GetEnumerator();
		}

		public override string ToString()
		{
			return string.Format("{0:d.M.yyyy}-{1:d.M.yyyy}", Zaciatok, Koniec);
		}

		public static IEnumerable<DateTime> DajDatumy(DateTime dtOd, DateTime dtDo)
		{
			for (DateTime dt = dtOd; dt <= dtDo; dt = dt.AddDays(1))
			{
				yield return dt;
			}
		}
	}

}
