/*
 * Stores a set of calendar days as a bit array, one bit per day counted from Zaciatok, so checking
 * a date is an index lookup. The constructors build the bits from a sorted date sequence, copy
 * another instance, or take a start day and a ready bit array. The nested enumerator walks the
 * bits and turns each set index back into Zaciatok plus that many days. Count is computed on first
 * use and cached, and Shift hands the set to a proxy that adds the offset while enumerating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SortedSet;

namespace KalendarNamespace
{
    [Serializable]
	public class BitmapDateSet : ReadonlySortedSet<DateTime>, IReadonlyDateSet
	{
        /// <summary>
        /// The bitmap covers every day from zaciatok to koniec inclusive, one bit per day, so the
        /// 1st to the 3rd gives 3 bits. Input dates before the start are skipped, and because the
        /// input is sorted the first date past the end stops the loop. The count cache stays at -1
        /// here, so Count counts the bits on its first call.
        /// </summary>
        public BitmapDateSet(ISortedEnumerable<DateTime> inyDateSet, DateTime zaciatok, DateTime koniec)
        {
            
            Zaciatok = zaciatok.Date;
            _bitmapa = new BitArray(koniec.Date.Subtract(Zaciatok).Days + 1);

            // kvoli kufraciam v zalozkach sa pouziva datetime >= 00:00:01 => musim ich zaokruhlit

            int x = 0;
            int pos;
            foreach (DateTime cas in inyDateSet)
            {
                DateTime datum = cas.Date;
                if (datum > koniec) break;

                // Both sides are whole days, so the difference is a whole number; with the start
                // on the 1st, a date on the 2nd gives index 1.
                pos = (int)Math.Round((datum - Zaciatok).TotalDays);
                if (pos < 0) continue;

                
                // Clears the days between the previous date and this one, so x always points just
                // past the last written bit.
                while (x < pos) 
                {
                    _bitmapa[x] = false;
                    x++;
                }

                _bitmapa[x] = true;                
                x++;
            }
            // Clears the remaining days up to koniec; for the 1st to the 3rd with only the 2nd in
            // the input, index 2 is cleared here.
            pos = (int)Math.Round((koniec.Date - Zaciatok).TotalDays);
            while (x <= pos)
            {
                _bitmapa[x] = false;
                x++;              
            }            
        }

        /// <summary>
        /// Sizes the bitmap from the first to the last date, so the sequence is read twice and must
        /// give the same dates both times. The count is kept as bits are set, so Count needs no
        /// scan later.
        /// </summary>
        public BitmapDateSet(ISortedEnumerable<DateTime> datumy)
        {
            _pocetJednotiek = 0;
            if (datumy == null)
            {
                Zaciatok = new DateTime();
                _bitmapa = new BitArray(0);
            }
            else
            {
                DateTime posledny = DateTime.MinValue;
                foreach (DateTime datum in datumy)
                {
                    // Zaciatok starts at its default value, MinValue, so only the first date sets
                    // it.
                    if (Zaciatok == DateTime.MinValue)
                        Zaciatok = datum.Date;
                    posledny = datum;
                }
                // Dates on the 5th and 8th give a length of 8 - 5 + 1 = 4; an empty sequence
                // leaves Zaciatok unset and gives an empty bitmap.
                int dlzka = (Zaciatok != DateTime.MinValue) ? (int)(posledny.Date - Zaciatok).TotalDays + 1 : 0;
                _bitmapa = new BitArray(dlzka);
                foreach (DateTime vypocitany in datumy)
                {
                    _bitmapa[(int)(vypocitany.Date - Zaciatok).TotalDays] = true;
                    _pocetJednotiek++;
                }
            }
        }

        public BitmapDateSet(BitmapDateSet inyBitmapDateSet)
        {
            Zaciatok = inyBitmapDateSet.Zaciatok;
            _bitmapa = new BitArray(inyBitmapDateSet.Bitmapa);
        }

        public BitmapDateSet(DateTime zaciatok, BitArray bitmapa)
        {
            Zaciatok = zaciatok;
            _bitmapa = new BitArray(bitmapa);
        }


        public BitmapDateSet()
        {
            
            Zaciatok = new DateTime();
            _bitmapa = new BitArray(0);
            
        }



        public DateTime Zaciatok
        {
            get;
            private set;
        }

        private readonly BitArray _bitmapa;
        public BitArray Bitmapa { get { return _bitmapa; } }

        public override System.Collections.Generic.IEnumerator<DateTime> GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Dates before Zaciatok or past the bitmap end are outside the set. The time of day is
        /// dropped before the days are counted.
        /// </summary>
        public override bool Contains(DateTime date)
        {
            int dni = date.Date.Subtract(Zaciatok.Date).Days;
            return (dni >= 0 && dni < Bitmapa.Length) ? Bitmapa[dni] : false;
        }

        /// <summary>
        /// -1 means not counted yet; any other value is returned as it is.
        /// </summary>
        private int _pocetJednotiek = -1;
        public override int Count
        {
            get
            {
                if (_pocetJednotiek != -1) return _pocetJednotiek;

                _pocetJednotiek = 0;
                for (int i = 0; i < _bitmapa.Length; i++)
                    if (_bitmapa[i]) _pocetJednotiek++;

                return _pocetJednotiek;
            }
        }

        /// <summary>
        /// The result is not a BitmapDateSet; the offset is added to each date as it is enumerated.
        /// </summary>
        public IDateSortedEnumerable Shift(TimeSpan offset)
        {
            DateSortedEnumerableProxy proxy = new DateSortedEnumerableProxy(this);
            return proxy.Shift(offset);
        }

        public class Enumerator : IEnumerator<DateTime>
        {
            private readonly BitmapDateSet _bitmapDateSet;
            private int _indexVBitmape;
            private DateTime _current;

            public Enumerator(BitmapDateSet bitmapDateSet)
            {
                _bitmapDateSet = bitmapDateSet;
                _indexVBitmape = -1;

            }

            object IEnumerator.Current
            {
                get { return _current; }
            }

            DateTime IEnumerator<DateTime>.Current
            {
                get { return _current; }
            }

            public void Reset()
            {
                _indexVBitmape = -1;
            }

            /// <summary>
            /// Keeps _current equal to Zaciatok plus _indexVBitmape days. The first call starts at
            /// Zaciatok, and later calls step one day past the last returned date; each cleared bit
            /// then adds another day. With bits 0,1 the first call skips index 0 and returns
            /// Zaciatok plus one day.
            /// </summary>
            public bool MoveNext()
            {
                if (_indexVBitmape < 0) _current = _bitmapDateSet.Zaciatok;
                else
                {
                    // Once the index has run past the end, further calls keep returning false.
                    if (_indexVBitmape >= _bitmapDateSet.Bitmapa.Count) return false;
                    _current += TimeSpan.FromDays(1);
                }

                while (++_indexVBitmape < _bitmapDateSet.Bitmapa.Count &&
						!_bitmapDateSet.Bitmapa[_indexVBitmape])
                {   
                    _current += TimeSpan.FromDays(1);
                }
     
                return (_indexVBitmape < _bitmapDateSet.Bitmapa.Count &&
						_bitmapDateSet.Bitmapa[_indexVBitmape]);
            }

            public void Dispose()
            {
           	}
        }
 	}
}
