/*
 * Helpers for PevneKody, a flag set of fixed day codes. They map the nine basic codes to column
 * indices, test overlap between code sets, reject some combinations, order and describe codes as
 * short text, merge two sets, and decide whether a set covers a given date. Most tests break a set
 * into the basic codes in ZakladnePevneKody and check each flag with a bitwise and.
 */
using System;
using System.Linq;

namespace GalsaRa.Struktury
{
    public static class PevneKodyHelper
    {
        /// <summary>
        /// The array order defines the column order of the fixed-code matrices. PevnyKodToIndex and
        /// IndexToPevnyKod must stay in step with it.
        /// </summary>
        public static PevneKody[] ZakladnePevneKody = new[] { PevneKody.Pondelky, PevneKody.Utorky, PevneKody.Stredy, PevneKody.Stvrtky, PevneKody.Piatky, PevneKody.Soboty, PevneKody.Nedele, PevneKody.PracovneDni, PevneKody.Sviatky };
        /// <summary>
        /// Returns the position in ZakladnePevneKody. Any other value, such as Denne or a
        /// combination of codes, gives -1.
        /// </summary>
        public static int PevnyKodToIndex(PevneKody pevnyKod)
        {
            switch (pevnyKod)
            {
                case PevneKody.Pondelky:
                    return 0;
                case PevneKody.Utorky:
                    return 1;
                case PevneKody.Stredy:
                    return 2;
                case PevneKody.Stvrtky:
                    return 3;
                case PevneKody.Piatky:
                    return 4;
                case PevneKody.Soboty:
                    return 5;
                case PevneKody.Nedele:
                    return 6;
                case PevneKody.PracovneDni:
                    return 7;
                case PevneKody.Sviatky:
                    return 8;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// The inverse of PevnyKodToIndex for indices 0 to 8. Any other index throws instead of
        /// returning a sentinel.
        /// </summary>
        public static PevneKody IndexToPevnyKod(int indexPevnehoKodu)
        {
            if (indexPevnehoKodu >= 0 && indexPevnehoKodu < ZakladnePevneKody.Length)
            {
                return ZakladnePevneKody[indexPevnehoKodu];
            }
            else
            {
                throw new ArgumentOutOfRangeException("indexPevnehoKodu");
            }
        }

        /// <summary>
        /// True when any basic code in pevneKody is also in the set, not only when all of them are.
        /// E.g. a set of Pondelky and Utorky contains Utorky with Stredy, because of Utorky. A set
        /// equal to Denne contains anything other than PracovneDni or Sviatky without a flag check.
        /// </summary>
        public static bool Obsahuje(PevneKody mnozinaPevnychKodov, PevneKody pevneKody)
        {
            if (mnozinaPevnychKodov == PevneKody.Denne && (pevneKody != PevneKody.PracovneDni && pevneKody != PevneKody.Sviatky))
            {
                return true;
            }
            foreach (var zakladnyKod in ZakladnePevneKody)
            {
                // Ak je kod v nami hladanej mnozine
                if ((pevneKody & zakladnyKod) == zakladnyKod)
                {
                    // Ak tato mnozina obsahuje kod
                    if ((mnozinaPevnychKodov & zakladnyKod) == zakladnyKod)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rejects sets that hold PracovneDni together with any basic code of DniVTyzdni, and sets
        /// that hold both Nedele and Sviatky.
        /// </summary>
        public static bool JePovolenaKombinacia(PevneKody pevneKody)
        {
            if ((Obsahuje(pevneKody, PevneKody.PracovneDni) && Obsahuje(pevneKody, PevneKody.DniVTyzdni)) ||
                (Obsahuje(pevneKody, PevneKody.Nedele) && Obsahuje(pevneKody, PevneKody.Sviatky)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Denne and Ziadny sort before every other value and count as equal to each other. The
        /// rest are ordered by their DajPopis text through string.CompareTo, e.g. "12" before "13".
        /// </summary>
        public static int CompareTo(PevneKody pk1, PevneKody pk2)
        {
            bool denne1 = (pk1 == PevneKody.Denne || pk1 == PevneKody.Ziadny);
            bool denne2 = (pk2 == PevneKody.Denne || pk2 == PevneKody.Ziadny);
            if (denne1 && denne2)
            {
                return 0;
            }
            if (denne1)
            {
                return -1;
            }
            if (denne2)
            {
                return 1;
            }

            string s1 = DajPopis(pk1);
            string s2 = DajPopis(pk2);

            return s1.CompareTo(s2);
        }

        /// <summary>
        /// Builds the text from one character per flag in a fixed order: X, then 1 to 7, then +. So
        /// PracovneDni with Soboty gives "X6" whichever order the flags were combined in.
        /// </summary>
        public static string DajPopis(PevneKody pevneKody)
        {
            if (pevneKody == PevneKody.PodlaPotreby)
            {
                return "pp";
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if ((pevneKody & PevneKody.PracovneDni) == PevneKody.PracovneDni) sb.Append("X");
            if ((pevneKody & PevneKody.Pondelky) == PevneKody.Pondelky) sb.Append("1");
            if ((pevneKody & PevneKody.Utorky) == PevneKody.Utorky) sb.Append("2");
            if ((pevneKody & PevneKody.Stredy) == PevneKody.Stredy) sb.Append("3");
            if ((pevneKody & PevneKody.Stvrtky) == PevneKody.Stvrtky) sb.Append("4");
            if ((pevneKody & PevneKody.Piatky) == PevneKody.Piatky) sb.Append("5");
            if ((pevneKody & PevneKody.Soboty) == PevneKody.Soboty) sb.Append("6");
            if ((pevneKody & PevneKody.Nedele) == PevneKody.Nedele) sb.Append("7");
            if ((pevneKody & PevneKody.Sviatky) == PevneKody.Sviatky) sb.Append("+");
            return sb.ToString();
        }

        public static PevneKody Sucet(PevneKody pk1, PevneKody pk2)
        {
            //    Nedele a Sviatky je ineho typu ako zvysne pevne kody, lebo Nedele a Sviatky, mozu byt aj v rozsahoch
            //    platnosti typu Pracovne dni.
            //    A ostatne kody typu "Denne", "Pracovne dni" a "Dni vtyzdni" su rozne.
            PevneKody vysledok = pk1 | pk2;
            // Pokryva treats Sviatky as covering Sundays too, so Nedele adds nothing once Sviatky
            // is present and is dropped.
            if ((vysledok & PevneKody.Nedele) == PevneKody.Nedele
                && (vysledok & PevneKody.Sviatky) == PevneKody.Sviatky)
            {
                vysledok &= ~PevneKody.Nedele;
            }
            // Each of these three sets collapses to Denne. E.g. PracovneDni merged with Soboty and
            // Sviatky returns Denne.
            if ((vysledok & PevneKody.Denne) == PevneKody.Denne ||
                ((vysledok & PevneKody.PracovneDni) == PevneKody.PracovneDni
                 && (vysledok & PevneKody.Soboty) == PevneKody.Soboty
                 && (vysledok & PevneKody.Sviatky) == PevneKody.Sviatky) ||
                ((vysledok & PevneKody.DniVTyzdni) == PevneKody.DniVTyzdni
                 && (vysledok & PevneKody.Soboty) == PevneKody.Soboty
                 && (vysledok & PevneKody.Sviatky) == PevneKody.Sviatky))
            {
                return PevneKody.Denne;
            }
            else
            {
                // When DniVTyzdni and Sviatky are both present, PracovneDni is removed from the
                // merged set.
                if ((vysledok & PevneKody.DniVTyzdni) == PevneKody.DniVTyzdni
                    && (vysledok & PevneKody.PracovneDni) == PevneKody.PracovneDni
                    && (vysledok & PevneKody.Sviatky) == PevneKody.Sviatky)
                {
                    vysledok &= ~PevneKody.PracovneDni;
                }
            }
            return vysledok;
        }

        /// <summary>
        /// Decides coverage in three steps. A non-holiday Monday to Friday is covered by
        /// PracovneDni, and a Sunday or holiday is covered by Sviatky. Otherwise the day's own
        /// weekday flag decides, so a holiday Monday is still covered by Pondelky. Example: a
        /// holiday Wednesday with only PracovneDni fails the first two tests, then fails on Stredy,
        /// so the result is false.
        /// </summary>
        public static bool Pokryva(PevneKody pevneKody, DateTime datum, bool jeSviatok)
        {
            bool isSunday = (datum.DayOfWeek == DayOfWeek.Sunday);
            bool jeSviatokAleboNedela = (isSunday | jeSviatok);

            //if it is a weekday
            if (datum.DayOfWeek != DayOfWeek.Saturday
                && datum.DayOfWeek != DayOfWeek.Sunday
                && !jeSviatokAleboNedela)
            {
                if ((pevneKody & PevneKody.PracovneDni) == PevneKody.PracovneDni)
                {
                    return true;
                }
            }

            if (jeSviatokAleboNedela)
            {
                if ((pevneKody & PevneKody.Sviatky) == PevneKody.Sviatky)
                    return true;
            }

            //treba otestovat ci datum vyhovuje maske: (switch)
            switch (datum.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return ((pevneKody & PevneKody.Pondelky) == PevneKody.Pondelky);
                case DayOfWeek.Tuesday:
                    return ((pevneKody & PevneKody.Utorky) == PevneKody.Utorky);
                case DayOfWeek.Wednesday:
                    return ((pevneKody & PevneKody.Stredy) == PevneKody.Stredy);
                case DayOfWeek.Thursday:
                    return ((pevneKody & PevneKody.Stvrtky) == PevneKody.Stvrtky);
                case DayOfWeek.Friday:
                    return ((pevneKody & PevneKody.Piatky) == PevneKody.Piatky);
                case DayOfWeek.Saturday:
                    return ((pevneKody & PevneKody.Soboty) == PevneKody.Soboty);
                case DayOfWeek.Sunday:
                    return ((pevneKody & PevneKody.Nedele) == PevneKody.Nedele);
                default:
                    return false;
            }


        }
    }
}
