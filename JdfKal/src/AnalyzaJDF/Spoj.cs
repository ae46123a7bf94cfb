/*
 * Models a connection of a line: its number, its set of operating days, and lists of marks and
 * text codes. Poznamka turns that day set into a note measured against the line's validity period.
 * SpojCollection finds connections by number.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using DateSet = KalendarNamespace.DateSet;

namespace JdfKal.AnalyzaJDF
{
    public class Spoj
    {
        public StringCollection PK;
        public List<GalsaRa.GalsaRa.NegativeMark> tcs = new List<GalsaRa.GalsaRa.NegativeMark>();
        public List<TEXT_CKOD> text_cs = new List<TEXT_CKOD>();

        public Spoj(Linka linka, string spoj)
        {
            Linka = linka;
            Cislo = spoj;
        }

        public Linka Linka { get; private set; }

        public string Cislo { get; private set; }

        public DateSet Kalendar { get; set; }

        public string Poznamka
        {
            get
            {
                // The calendar counts as daily only when it holds one date per day of the validity
                // period and starts and ends on its bounds; for a 10-day period it needs exactly
                // 10 dates.
                if (Kalendar.Count == (Linka.PlatiDo.Date - Linka.PlatiOd.Date).Days + 1 && Kalendar.First() == Linka.PlatiOd && Kalendar.Last() == Linka.PlatiDo)
                    return "ide denne";
                // Otherwise the text is composed from the period, that period's holidays and the
                // connection's calendar.
                return GalsaRa.GalsaRa.GetCompoundText(Linka.PlatiOd, Linka.PlatiDo,
                    new DateSet(GalsaRa.Utils.DajSviatky(Linka.PlatiOd, Linka.PlatiDo, false, false)),
                    Kalendar, true, false);
            }
        }

        public override string ToString()
        {
            return string.Format("{0}/{1}", Linka.Cislo, Cislo);
        }
    }

    public class SpojCollection : List<Spoj>
    {
        /// <summary>
        /// Linear search by number; returns the first match, or -1 when absent.
        /// </summary>
        public int IndexOf(string sCisloSpoja)
        {
            for (var i = 0; i < Count; i++)
                if (this[i].Cislo == sCisloSpoja)
                    return i;
            return -1;
        }
    }
}
