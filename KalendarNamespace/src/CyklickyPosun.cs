/*
 * Rotates a sorted date sequence by one day inside a closed period given by a start and an end
 * date, as extension methods that return sorted wrappers. Shifting left moves each date a day
 * earlier, and a date on the start wraps around to the end. Shifting right moves each date a day
 * later, and a date on the end wraps to the start. The wrap checks compare whole DateTime values,
 * so the times of day must match the bounds exactly.
 */
using System;
using System.Collections.Generic;
using SortedSet;

namespace KalendarNamespace
{
    public static class CyklickyPosun
    {
        public static ISortedEnumerable<DateTime> PosunCyklickyVlavo(this ISortedEnumerable<DateTime> datumy, DateTime zaciatokGrafikonu, DateTime koniecGrafikonu)
        {
            return new SortedEnumerableResultWrapper<DateTime>(PosunCyklickyVlavoInternal(datumy, zaciatokGrafikonu, koniecGrafikonu));
        }

        /// <summary>
        /// Runs lazily. In a sorted input only the first date can sit on the start, so its wrapped
        /// copy is yielded last to keep the output sorted; a first date before the start is
        /// dropped. For the period 1st to 10th, dates on the 1st and 5th give the 4th, then the
        /// 10th.
        /// </summary>
        private static IEnumerable<DateTime> PosunCyklickyVlavoInternal(IEnumerable<DateTime> datumy, DateTime zaciatokGrafikonu, DateTime koniecGrafikonu)
        {
            var enumerator = datumy.GetEnumerator();
            if (!enumerator.MoveNext()) yield break;

            DateTime prvy = enumerator.Current;
            if (prvy > zaciatokGrafikonu) yield return prvy - TimeSpan.FromDays(1);

            while (enumerator.MoveNext())
            {
                yield return enumerator.Current - TimeSpan.FromDays(1);
            }

            if (prvy == zaciatokGrafikonu) yield return koniecGrafikonu;
        }
 
        public static ISortedEnumerable<DateTime> PosunCyklickyVpravo(this ISortedEnumerable<DateTime> datumy, DateTime zaciatokGrafikonu, DateTime koniecGrafikonu)
        {
            return new SortedEnumerableResultWrapper<DateTime>(PosunCyklickyVpravoInternal(datumy, zaciatokGrafikonu, koniecGrafikonu));
        }

        /// <summary>
        /// Collects the dates into a list because a last date on the end wraps to the start. That
        /// date must come first, but it is only known after the whole input is read. For the period
        /// 1st to 10th, dates on the 3rd and 10th give the 1st, then the 4th.
        /// </summary>
        private static IEnumerable<DateTime> PosunCyklickyVpravoInternal(IEnumerable<DateTime> datumy, DateTime zaciatokGrafikonu, DateTime koniecGrafikonu)
        {
            LinkedList<DateTime> shiftedDates = new LinkedList<DateTime>();

            var enumerator = datumy.GetEnumerator();
            if (enumerator.MoveNext())
            {
                DateTime datum = enumerator.Current;
 
                while (enumerator.MoveNext())
                {                   
                    shiftedDates.AddLast(datum + TimeSpan.FromDays(1));
                    datum = enumerator.Current;
                }

                if (datum != koniecGrafikonu)
                    shiftedDates.AddLast(datum + TimeSpan.FromDays(1));
                else
                    shiftedDates.AddFirst(zaciatokGrafikonu);
            }
 
            return shiftedDates;
        }
    }

}
