using System;
using System.Globalization;

namespace GalsaRa.Struktury
{
    [Serializable]
    public class DatumovyRozsah : IEquatable<DatumovyRozsah>
    {
        /// <summary>
        /// Prazdny is a public mutable field with settable dates, so changing it changes what
        /// JePrazdny reports everywhere.
        /// </summary>
        public static DatumovyRozsah Prazdny = new DatumovyRozsah();

        

        public DatumovyRozsah() : this(DateTime.MinValue, DateTime.MinValue)
        {
        }

        public DatumovyRozsah(DateTime dt) : this(dt, dt)
        {
        }

        public DatumovyRozsah(DatumovyRozsah datumovyRozsah) : this(datumovyRozsah.DatumOd, datumovyRozsah.DatumDo)
        {
        }

        /// <summary>
        /// v poradi DatumOd - DatumDo
        /// aby rozsah probihal zleva doprava
        /// </summary>
        /// <param name="dtOd"></param>
        /// <param name="dtDo"></param>
        public DatumovyRozsah(DateTime dtOd, DateTime dtDo)
        {
            // Swapping reversed input keeps DatumOd <= DatumDo, which PocetDni, Obsahuje and the +
            // operator rely on.
            if (dtDo < dtOd)
            {
                DatumOd = dtDo.Date;
                DatumDo = dtOd.Date;
            }
            else
            {
                DatumOd = dtOd.Date;
                DatumDo = dtDo.Date;
            }
        }

        public DateTime DatumOd { get; set; }
        public DateTime DatumDo { get; set; }

        /// <summary>
        /// pocet dni planovani
        /// vcetne krajnich dni
        /// </summary>
        public int PocetDni => DatumDo.Subtract(DatumOd).Days + 1;

        /// <summary>
        /// zda obsahuje Prazdny rozsah
        /// </summary>
        public bool JePrazdny => this == Prazdny;

        /// <summary>
        /// vraci datum podle indexu zadaneho dne
        /// </summary>
        /// <param name="indexDna"></param>
        /// <returns></returns>
        public DateTime this[int indexDna] => DatumOd.AddDays(indexDna);

        #region Staticke metody

        /// <summary>
        /// prevede text na datumovy rozsah
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static DatumovyRozsah Parse(string s)
        {
            var split = s.Split('-');
            return new DatumovyRozsah(
                DateTime.ParseExact(split[0], "d.M.yyyy", CultureInfo.InvariantCulture),
                DateTime.ParseExact(split[1], "d.M.yyyy", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// pokusi se prevest na datumovy rozsah
        /// </summary>
        /// <param name="s"></param>
        /// <param name="datumovyRozsah"></param>
        /// <returns></returns>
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

#endregion

        #region Public metody

        /// <summary>
        /// zda zadany rozsah je zcela obsazeny
        /// </summary>
        /// <param name="datumovyRozsah"></param>
        /// <returns></returns>
        public bool Obsahuje(DatumovyRozsah datumovyRozsah)
        {
            // A null range is never contained; the check relies on both ranges already being
            // ordered from DatumOd to DatumDo.
            return datumovyRozsah != null && datumovyRozsah.DatumOd >= DatumOd && datumovyRozsah.DatumDo <= DatumDo;
        }

        /// <summary>
        /// zda zadane datum je v tomto rozsahu
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public bool Obsahuje(DateTime dt)
        {
            // Uses whole-day difference from DatumOd, so a time of day on dt is dropped before the
            // index is compared with PocetDni.
            var index = DajIndexDna(dt);
            return index >= 0 && index < PocetDni;
        }

        /// <summary>
        /// vrati index dna na zaklade daneho datumu
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public int DajIndexDna(DateTime dt) => dt.Date.Subtract(DatumOd).Days;

        #endregion

        #region Operatory

        public static DatumovyRozsah operator +(DatumovyRozsah a, DatumovyRozsah b)
        {
            // The result spans both inputs including any gap between them, e.g. 1.1.2020-3.1.2020
            // plus 10.1.2020-12.1.2020 gives 1.1.2020-12.1.2020.
            return new DatumovyRozsah(
                a.DatumOd < b.DatumOd ? a.DatumOd : b.DatumOd,
                a.DatumDo < b.DatumDo ? b.DatumDo : a.DatumDo);
        }

        #endregion

        #region Operatory rovnosti a pomocne metody

        public static bool operator ==(DatumovyRozsah a, DatumovyRozsah b)
        {
            // osetreni pro null
            if (ReferenceEquals(null, a))
                return ReferenceEquals(null, b);

            return a.Equals(b);
        }

        public static bool operator !=(DatumovyRozsah a, DatumovyRozsah b)
        {
            return !(a == b);
        }

        public bool Equals(DatumovyRozsah other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;

            return other.DatumOd.Equals(DatumOd) && other.DatumDo.Equals(DatumDo);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Only the exact type matches, so an instance of a derived type never equals a
            // DatumovyRozsah.
            if (obj.GetType() != typeof (DatumovyRozsah)) return false;
            return Equals((DatumovyRozsah) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (DatumOd.GetHashCode()*397) ^ DatumDo.GetHashCode();
            }
        }

        #endregion

        public override string ToString()
        {
            // Uses the current culture's formatting rules, while Parse reads with the invariant
            // culture.
            return $"{DatumOd:d.M.yyyy}-{DatumDo:d.M.yyyy}";
        }
    }
}
