/*
 * Stores one bit per calendar day over a date range, so sets of days can be built, queried and
 * combined. The range is copied in at construction and the BitArray is sized to its day count.
 * Index 0 is Platnost.Zaciatok and each further index is one day later, and every date-based
 * member relies on this when it turns a date into an index. The two combining members build a
 * result over the combined range of both inputs and map each input into it by its offset.
 * OdstranNepokryteDniZoZaciatkuAKonca is the only member that changes the range after
 * construction, and it shrinks the range together with the bits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Text;
using System.Xml.Serialization;
using System.Linq;
using KalendarNamespace;
using GalsaRa.Syntax;

namespace GalsaRa.Struktury
{
    [Serializable]
    public class Bitmapa
    {
        /// <summary>
        /// A mutable copy of the range. Trimming moves its Zaciatok and Koniec, and every
        /// date-to-index conversion reads them.
        /// </summary>
        private readonly KalendarNamespace.DatumovyRozsah _platnost;
        /// <summary>
        /// Not readonly because trimming replaces it with a shorter array.
        /// </summary>
        private BitArray _bitmapa;
        private const string OddelovacDni = "\t";

        public Bitmapa(KalendarNamespace.DatumovyRozsah platnost) : this(platnost, false)
        {
        }

        /// <summary>
        /// Dates outside platnost are skipped rather than rejected. The remaining dates start set,
        /// and every other day starts clear.
        /// </summary>
        public Bitmapa(KalendarNamespace.DatumovyRozsah platnost, IEnumerable<DateTime> datumy) : this(platnost, false)
        {
            foreach (var datum in datumy)
            {
                if (datum >= platnost.Zaciatok && datum <= platnost.Koniec)
                {
                    this[datum] = true;
                }
            }
        }

        /// <summary>
        /// The bitmap keeps its own copy of platnost, so trimming it changes no other holder's range.
        /// </summary>
        public Bitmapa(KalendarNamespace.DatumovyRozsah platnost, bool implicitnaHodnota)
        {
            _platnost = new KalendarNamespace.DatumovyRozsah(platnost);
            _bitmapa = new BitArray(_platnost.PocetDni, implicitnaHodnota);
        }

        public KalendarNamespace.DatumovyRozsah Platnost
        {
            get { return _platnost; }
        }

        /// <summary>
        /// Raw positional access where index 0 is Platnost.Zaciatok. An index outside 0 to PocetDni
        /// - 1 makes BitArray throw.
        /// </summary>
        public bool this[int index]
        {
            get { return _bitmapa.Get(index); }
            set { _bitmapa.Set(index, value); }
        }

        /// <summary>
        /// The index is the number of whole days from Zaciatok, with any time part dropped by
        /// TimeSpan.Days; e.g. Zaciatok Jan 1 and datum Jan 4 12:00 give index 3. There is no range
        /// check here, so Pridaj and Obsahuje test the range before calling it.
        /// </summary>
        public bool this[DateTime datum]
        {
            get { return _bitmapa[(datum - _platnost.Zaciatok).Days]; }
            set { _bitmapa[(datum - _platnost.Zaciatok).Days] = value; }
        }

        /// <summary>
        /// Builds a new list on each call by stepping a date forward in step with the index, so the
        /// dates come out in ascending order.
        /// </summary>
        public List<DateTime> ZapnuteDni
        {
            get
            {
                var result = new List<DateTime>();
                var dt = Platnost.Zaciatok;
                for (int i = 0; i < PocetDni; i++)
                {
                    if (_bitmapa[i])
                    {
                        result.Add(dt);
                    }
                    dt = dt.AddDays(1);
                }

                return result;
            }
        }

        public int PocetDni
        {
            get { return _bitmapa.Count; }
        }

        /// <summary>
        /// Flips every day in place, including days that were never set.
        /// </summary>
        public void Neguj()
        {
            _bitmapa.Not();
        }

        /// <summary>
        /// Overlays one syntax segment onto b1 over the combined range. Days set in b1 are set
        /// first. A segment day is then copied over only when its bit equals segment.Pozitivny, so
        /// a positive segment only adds its set days and a negative one only clears days where its
        /// bitmap is false. E.g. with Pozitivny false, a day set in b1 but clear in b2 ends clear.
        /// </summary>
        public static Bitmapa Prirataj(Bitmapa b1, ISyntaktickySegment segment, Bitmapa bmpSviatky)
        {
            var b2 = segment.ToBitmap(bmpSviatky);

            var vysledok = new Bitmapa(b1.Platnost + b2.Platnost);
            // Each input's first and last day as indices in the result, used to shift result
            // indices back to input indices.
            var indexZaciatku1 = vysledok.Platnost.DajIndexDna(b1.Platnost.Zaciatok);
            var indexKonca1 = vysledok.Platnost.DajIndexDna(b1.Platnost.Koniec);
            var indexZaciatku2 = vysledok.Platnost.DajIndexDna(b2.Platnost.Zaciatok);
            var indexKonca2 = vysledok.Platnost.DajIndexDna(b2.Platnost.Koniec);

            for (int i = 0; i < vysledok.Platnost.PocetDni; i++)
            {
                if (i >= indexZaciatku1 && i <= indexKonca1 && b1[i - indexZaciatku1])
                {
                    vysledok[i] = true;
                }

                if (i >= indexZaciatku2 && i <= indexKonca2 && segment.Pozitivny == b2[i - indexZaciatku2])
                {
                    vysledok[i] = b2[i - indexZaciatku2];
                }
            }

            return vysledok;
        }

        /// <summary>
        /// Unlike Prirataj, every day inside b2's range is copied from b2 whether set or clear, so
        /// b2 wins wherever the ranges overlap. Outside b2's range, only b1's set days survive.
        /// E.g. a day set in b1 and clear in b2 ends clear.
        /// </summary>
        public static Bitmapa operator +(Bitmapa b1, Bitmapa b2)
        {
            var vysledok = new Bitmapa(b1.Platnost + b2.Platnost);
            var indexZaciatku1 = vysledok.Platnost.DajIndexDna(b1.Platnost.Zaciatok);
            var indexKonca1 = vysledok.Platnost.DajIndexDna(b1.Platnost.Koniec);
            var indexZaciatku2 = vysledok.Platnost.DajIndexDna(b2.Platnost.Zaciatok);
            var indexKonca2 = vysledok.Platnost.DajIndexDna(b2.Platnost.Koniec);


            for (int i = 0; i < vysledok.Platnost.PocetDni; i++)
            {
                if (i >= indexZaciatku1 && i <= indexKonca1 && b1[i - indexZaciatku1])
                {
                    vysledok[i] = true;
                }

                if (i >= indexZaciatku2 && i <= indexKonca2)
                {
                    vysledok[i] = b2[i - indexZaciatku2];
                }
            }

            return vysledok;
        }

        public void Pridaj(IEnumerable<DateTime> datumy)
        {
            foreach (var datum in datumy)
            {
                Pridaj(datum);
            }
        }

        /// <summary>
        /// Out-of-range dates are ignored silently, so adding a list that contains them never
        /// throws.
        /// </summary>
        public void Pridaj(DateTime datum)
        {
            if (datum < _platnost.Zaciatok || datum > _platnost.Koniec)
            {
                return;
            }

            this[datum] = true;
        }

        public void Vycisti()
        {
            _bitmapa.SetAll(false);
        }

        /// <summary>
        /// Stops at the first date that is not contained. An empty list gives true.
        /// </summary>
        public bool ObsahujeVsetky(IEnumerable<DateTime> datumy)
        {
            foreach (var datum in datumy)
            {
                if (!Obsahuje(datum))
                {
                    return false;

                }
            }

            return true;
        }

        /// <summary>
        /// Unlike the date indexer, a date outside the range gives false instead of reaching the
        /// array.
        /// </summary>
        public bool Obsahuje(DateTime datum)
        {
            if (datum < Platnost.Zaciatok || datum > Platnost.Koniec)
            {
                return false;
            }

            return this[datum];
        }

        /// <summary>
        /// Reports whether the day was set before clearing it. There is no range check, so datum
        /// must lie within Platnost.
        /// </summary>
        public bool Odstran(DateTime datum)
        {
            if (!this[datum])
            {
                return false;
            }
            this[datum] = false;
            return true;
        }

        public void NastavVsetky(bool hodnota)
        {
            _bitmapa.SetAll(hodnota);
        }

        /// <summary>
        /// Lays the bits out as a month grid: one 0 or 1 per day followed by a tab, and a line
        /// break after each Sunday. Before a month's first day it adds as many padding cells as
        /// Utils.DajIndexDnaTyzdna gives for that weekday, so the columns line up by weekday.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            var datum = Platnost.Zaciatok;
            for (int i = 0; i < PocetDni; i++)
            {
                // The second test is true on the first day of a month, so each month starts on
                // new lines with its own indent.
                if (datum == Platnost.Zaciatok || datum.Month != datum.AddDays(-1).Month)
                {
                    // Blank lines separate months, but none are written before the first month.
                    if (datum != Platnost.Zaciatok)
                    {
                        sb.AppendLine();
                        sb.AppendLine();
                    }
                    for (int j = 0; j < Utils.DajIndexDnaTyzdna(datum.DayOfWeek); j++)
                    {
                        sb.Append(" " + OddelovacDni);
                    }
                }

                sb.Append(Convert.ToInt32(this[i]) + OddelovacDni);


                if (datum.DayOfWeek == DayOfWeek.Sunday)
                {
                    sb.AppendLine();
                }

                datum = datum.AddDays(1);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Finds the run of consecutive days starting at dtOd that all hold hodnotaPoduseku, and
        /// returns it as a date range. A dtOd before the range, or one whose own bit differs, gives
        /// the empty range. Example: bits 0,1,1,1,0 with dtOd at index 1 and true: the loop stops
        /// at 4, steps back to 3, and the range is dtOd to dtOd plus 2 days.
        /// </summary>
        public KalendarNamespace.DatumovyRozsah DajPodusek(DateTime dtOd, bool hodnotaPoduseku)
        {
            var indexOd = _platnost.DajIndexDna(dtOd);
            var indexAktualny = indexOd;

            if (!(indexAktualny >= 0 && _bitmapa[indexAktualny] == hodnotaPoduseku))
            {
                return KalendarNamespace.DatumovyRozsah.Prazdny;
            }

            while (indexAktualny < PocetDni && _bitmapa[indexAktualny] == hodnotaPoduseku)
            {
                indexAktualny++;
            }

            // The loop stops one past the run, on a non-matching day or at PocetDni, so one step
            // back is the last day of the run.
            indexAktualny--;

            return new KalendarNamespace.DatumovyRozsah(dtOd, dtOd.AddDays(indexAktualny - indexOd));
        }

        /// <summary>
        /// Copies the bits of a sub-range into a new bitmap whose index 0 is the sub-range's first
        /// day. Example: platnost Jan 1 to Jan 31 and range Jan 10 to Jan 12 give start 9, so
        /// source bits 9 to 11 land at 0 to 2.
        /// </summary>
        public Bitmapa DajPodmnozinu(KalendarNamespace.DatumovyRozsah datumovyRozsah)
        {
            // datumovyRozsah je niekde vnutri povodnej platnosti kalendara. 
            var vysledok = new Bitmapa(datumovyRozsah);
            var start = _platnost.DajIndexDna(datumovyRozsah.Zaciatok);
            for (int i = start; i <= _platnost.DajIndexDna(datumovyRozsah.Koniec); i++)
            {
                if (_bitmapa[i])
                {
                    vysledok[i - start] = true;
                }
            }

            return vysledok;

        }

        /// <summary>
        /// Combines two bitmaps day by day through the given function, e.g. a logical and gives the
        /// days set in both. The ranges must be equal by DatumovyRozsah.Equals, so the arrays line
        /// up index for index.
        /// </summary>
        public static Bitmapa Transformuj(Bitmapa a, Bitmapa b, Func<bool, bool, bool> transformacnaFunkcia)
        {
            if (!a._platnost.Equals(b._platnost))
            {
                throw new Exception("a a b musia mat rovnaku platnost!");
            }

            var vysledok = new Bitmapa(a._platnost);
            for (int i = 0; i < a._bitmapa.Count; i++)
            {
                vysledok._bitmapa[i] = transformacnaFunkcia(a._bitmapa[i], b._bitmapa[i]);
            }

            return vysledok;
        }

        /// <summary>
        /// Trims clear days from both ends and moves Platnost inward one day per removed bit, so
        /// index 0 stays at Zaciatok. Example: 0,1,1,0,0 loses two days at the end and one at the
        /// start, leaving 1,1. If no day is set, the trailing loop removes every bit and moves only
        /// Koniec.
        /// </summary>
        public void OdstranNepokryteDniZoZaciatkuAKonca()
        {
            if (_bitmapa.Count == 0)
            {
                return;
            }

            // The bits are copied into a list because BitArray cannot remove elements.
            bool[] nepokryteDni = new bool[_bitmapa.Count];
            _bitmapa.CopyTo(nepokryteDni, 0);

            List<bool> p = new List<bool>(nepokryteDni);
            while (p.Count > 0 && p[p.Count - 1] == false)
            {
                p.RemoveAt(p.Count - 1);
                Platnost.Koniec = Platnost.Koniec.AddDays(-1);
            }
            while (p.Count > 0 && p[0] == false)
            {
                p.RemoveAt(0);
                Platnost.Zaciatok = Platnost.Zaciatok.AddDays(1);
            }
            _bitmapa = new BitArray(p.ToArray());
        }
    }
}
