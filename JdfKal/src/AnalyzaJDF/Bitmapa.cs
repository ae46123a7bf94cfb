/*
 * Keeps a day-per-bit calendar as a list of booleans, where index i stands for a start date plus i
 * days. It can be built from a '0'/'1' character sequence, from booleans, or by testing each day
 * of a date range against a DateSet. DajDatumy and ToDateSet turn it back into dates. The start
 * date is not stored, so callers must pass the same one used to build it.
 */
using System;
using System.Collections.Generic;
using DateSet = KalendarNamespace.DateSet;

namespace JdfKal.AnalyzaJDF
{
    public class Bitmapa : List<bool>
    {
        public Bitmapa()
        {
        }

        public Bitmapa(IEnumerable<char> s)
        {
            // Any character other than '1' becomes false.
            foreach (var c in s)
                Add(c == '1');
        }

        public Bitmapa(IEnumerable<bool> arrB)
        {
            foreach (var b in arrB)
                Add(b);
        }

        public Bitmapa(DateTime dtOd, DateTime dtDo, DateSet dateSet)
        {
            // The range includes both ends, so dtOd later than dtDo gives an empty bitmap.
            for (var d = dtOd; d <= dtDo; d = d.AddDays(1))
                Add(dateSet.Contains(d));
        }

        public void RemoveLast()
        {
            RemoveAt(Count - 1);
        }

        public bool[] AsBoolArray()
        {
            var result = new bool[Count];
            for (var i = 0; i < Count; i++)
                result[i] = this[i];
            return result;
        }

        public IEnumerable<DateTime> DajDatumy(DateTime dtZaciatok)
        {
            for (var i = 0; i < Count; i++)
                if (this[i])
                    yield return dtZaciatok.AddDays(i);
        }

        public DateSet ToDateSet(DateTime dtOd)
        {
            var lstDates = new List<DateTime>();
            for (var i = 0; i < Count; i++)
                if (this[i])
                    lstDates.Add(dtOd.AddDays(i));
            return new DateSet(lstDates);
        }
    }
}
