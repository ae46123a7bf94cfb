/*
 * Converts between date sequences and bitmap strings that have one character per day. Parse reads
 * the string lazily and yields the day of each character that equals the chosen marker.
 * ToBitmapString writes the marker for each date, and '0' for each day between and after them up
 * to the end date.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SortedSet;

namespace KalendarNamespace
{
    public static class DateSortedEnumerable
    {
        /// <summary>
        /// Stops at the end of the string or once the day moves past koncovyDatum; with marker 'X',
        /// "X0X" from the 1st gives the 1st and 3rd.
        /// </summary>
        private static IEnumerable<DateTime> DajDatumyInternal(DateTime zaciatocnyDatum, DateTime koncovyDatum, string bitmapa, char znakIde)
        {
            DateTime datum = zaciatocnyDatum;
            foreach (char znak in bitmapa)
            {
                if (znak == znakIde) yield return datum;
                datum = datum.AddDays(1);
                if (datum > koncovyDatum) break;                
            }
        }

        public static IDateSortedEnumerable Parse(DateTime zaciatocnyDatum, DateTime koncovyDatum, string bitmapa, char znakIde)
        {
            return new DateSortedEnumerableResultWrapper(DajDatumyInternal(zaciatocnyDatum.Date, koncovyDatum.Date, bitmapa, znakIde));            
        }

        /// <summary>
        /// When zaciatocnyDatum is MinValue, the first date replaces it and is handed back through
        /// ref, and no leading zeros are written. Otherwise the days from it up to the first date
        /// come out as '0'. A start on the 1st with dates on the 1st and 3rd gives "X0X" for marker
        /// 'X'.
        /// </summary>
        public static string ToBitmapString(this IDateSortedEnumerable datumy, ref DateTime zaciatocnyDatum, DateTime koncovyDatum, char znakIde)
        {
            StringBuilder sb = new StringBuilder();
            DateTime posledny = zaciatocnyDatum;
            foreach (DateTime datum in datumy)
            {
                if (zaciatocnyDatum == DateTime.MinValue) zaciatocnyDatum = datum;
                if (datum > koncovyDatum) break;
                if (posledny != DateTime.MinValue)
                    for (DateTime i = posledny; i < datum; i = i.AddDays(1)) sb.Append('0');
                sb.Append(znakIde);
                // posledny holds the day after the last written date, so the next gap is counted
                // from there.
                posledny = datum.AddDays(1);
            }

            // Pads with '0' through the end date; MaxValue as the end, or no dates and no start,
            // means no padding.
            if (koncovyDatum != DateTime.MaxValue && posledny != DateTime.MinValue && posledny <= koncovyDatum)
                for (DateTime i = posledny; i <= koncovyDatum; i = i.AddDays(1)) sb.Append('0');

            return sb.ToString();
        }
    }
}
