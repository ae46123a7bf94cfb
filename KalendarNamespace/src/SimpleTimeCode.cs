/*
 * Turns a sorted set of service dates into weekday codes: a byte with one bit per weekday, or a
 * string of day digits 1-7 that may give way to X, +, 6+ or 0. Both code paths take the span from
 * the earliest to the latest date and, when it is 14 days or shorter, use the given period
 * instead. They count the set's dates per weekday inside the span, count each weekday's
 * occurrences in the span, and let the private threshold test pick the weekdays shown.
 */
using System;

using SortedSet;

namespace KalendarNamespace
{
	public class SimpleTimeCode
	{
		#region KONSTANTY

		/// <summary>
		/// A weekday with at least this many dates in the span is shown whatever the span's length.
		/// </summary>
		const int MIN_POCET_IDE_NA_ZOBRAZENIE_DNA = 7;

		/// <summary>
		/// Ak je počet platných dní menej ako túto konštantu, vypočítaná symbolika sa začne vzťahovať
		/// iba k obdobiu počas ktorého môže vlak premávať, aby premávky na 2 dni nevyzerali blbo.
		/// 7 dní je raz za týždeň, takže pri 14 dňoch sa premávka bude opakovať 2x a platnosť == 14 premávka pokryje celé obdobie.
		/// Chceme sa venovať iba tým vláčikom ktoré premávajú 3x a viac počas obdobia.
		/// </summary>
		const int MIN_POCET_PRE_ANO_LEN_PRISLUSNY_DEN = 14;
		#endregion KONSTANTY

		/// <summary>
		/// Bits: Sunday 0x01, Monday 0x02, Tuesday 0x04 up to Saturday 0x40; Monday and Friday
		/// qualifying give 0x22.
		/// </summary>
		public static byte DodajOmeObdobia(IReadonlySortedSet<DateTime> bmp, IReadonlySortedSet<DateTime> bmpSviatky, DateTime ZacObdobia, DateTime KonObdobia)
		{
			byte nSum = 0;

			DateTime PrvyDen = DateTime.MinValue;
			DateTime PoslednyDen = DateTime.MinValue;
			// Relies on ascending enumeration, so the first date seen is the earliest; an empty
			// set leaves both at MinValue, a 1-day span that falls back to the period.
			foreach (DateTime dt in bmp)
			{
				if (PrvyDen == DateTime.MinValue)
				{
					PrvyDen = dt;
				}
				PoslednyDen = dt;
			}
			int NumberOfPlatneDni = (PoslednyDen - PrvyDen).Days + 1;

			// A set whose dates lie within 3 days, for example, is judged against the whole
			// ZacObdobia..KonObdobia period.
			if (NumberOfPlatneDni <= MIN_POCET_PRE_ANO_LEN_PRISLUSNY_DEN)
			{
				PrvyDen = ZacObdobia;
				PoslednyDen = KonObdobia;
			}

			NumberOfPlatneDni = (PoslednyDen - PrvyDen).Days + 1;
			// Indices 0-6 run Monday to Sunday, unlike DayOfWeek, where Sunday is 0.
			int[] PoctyPremavani = new int[9];
			foreach (DateTime dt in bmp)
			{
				if (dt < PrvyDen || dt > PoslednyDen)
					continue;
				switch (dt.DayOfWeek)
				{
					case DayOfWeek.Monday:
						++PoctyPremavani[0];
						break;

					case DayOfWeek.Tuesday:
						++PoctyPremavani[1];
						break;

					case DayOfWeek.Wednesday:
						++PoctyPremavani[2];
						break;

					case DayOfWeek.Thursday:
						++PoctyPremavani[3];
						break;

					case DayOfWeek.Friday:
						++PoctyPremavani[4];
						break;

					case DayOfWeek.Saturday:
						++PoctyPremavani[5];
						break;

					case DayOfWeek.Sunday:
						++PoctyPremavani[6];
						break;
				}

			}

			int[] PoctyDni = new int[9];
			// Weekdays are counted over the same span as the service days above.
			for (DateTime dt = PrvyDen; dt <= PoslednyDen; dt = dt.AddDays(1))
			{
				switch (dt.DayOfWeek)
				{
					case DayOfWeek.Monday:
						++PoctyDni[0];
						break;

					case DayOfWeek.Tuesday:
						++PoctyDni[1];
						break;

					case DayOfWeek.Wednesday:
						++PoctyDni[2];
						break;

					case DayOfWeek.Thursday:
						++PoctyDni[3];
						break;

					case DayOfWeek.Friday:
						++PoctyDni[4];
						break;

					case DayOfWeek.Saturday:
						++PoctyDni[5];
						break;

					case DayOfWeek.Sunday:
						++PoctyDni[6];
						break;
				}

			}

			if (VyhovujePocetDniPreZobrazenie(PoctyPremavani[0], PoctyDni[0], NumberOfPlatneDni))
				nSum |= 0x02;
			if (VyhovujePocetDniPreZobrazenie(PoctyPremavani[1], PoctyDni[1], NumberOfPlatneDni))
				nSum |= 0x04;
			if (VyhovujePocetDniPreZobrazenie(PoctyPremavani[2], PoctyDni[2], NumberOfPlatneDni))
				nSum |= 0x08;
			if (VyhovujePocetDniPreZobrazenie(PoctyPremavani[3], PoctyDni[3], NumberOfPlatneDni))
				nSum |= 0x10;
			if (VyhovujePocetDniPreZobrazenie(PoctyPremavani[4], PoctyDni[4], NumberOfPlatneDni))
				nSum |= 0x20;
			if (VyhovujePocetDniPreZobrazenie(PoctyPremavani[5], PoctyDni[5], NumberOfPlatneDni))
				nSum |= 0x40;
			if (VyhovujePocetDniPreZobrazenie(PoctyPremavani[6], PoctyDni[6], NumberOfPlatneDni))
				nSum |= 0x01;

			return nSum;
		}

		public static string DajSkratkuPremavania1Az7(ISortedEnumerable<DateTime> bmp)
		{
			// Lists every weekday with at least one date, Monday first, with no threshold: dates
			// only on Mondays and Wednesdays give "13", an empty set "".
			return DajSkratkuPremavania1Az7(DajPremavania1Az7(bmp));
		}

		private static string DajSkratkuPremavania1Az7(int[] premavania)
		{
			string s = string.Empty;
			for (int i = 0; i < 7; i++)
				if (premavania[i] > 0)
					s += (i + 1).ToString();
			return s;
		}

		public static int[] DajPremavania1Az7(ISortedEnumerable<DateTime> bmp)
		{
			int[] PoctyPremavani = new int[7];

			foreach (DateTime dt in bmp)
			{
				switch (dt.DayOfWeek)
				{
					case DayOfWeek.Monday:
						++PoctyPremavani[0];
						break;

					case DayOfWeek.Tuesday:
						++PoctyPremavani[1];
						break;

					case DayOfWeek.Wednesday:
						++PoctyPremavani[2];
						break;

					case DayOfWeek.Thursday:
						++PoctyPremavani[3];
						break;

					case DayOfWeek.Friday:
						++PoctyPremavani[4];
						break;

					case DayOfWeek.Saturday:
						++PoctyPremavani[5];
						break;

					case DayOfWeek.Sunday:
						++PoctyPremavani[6];
						break;

				}
			}

			return PoctyPremavani;
		}

		public static string DodajZnakOmeObdobia(IReadonlySortedSet<DateTime> bmp, IReadonlySortedSet<DateTime> bmpSviatky, DateTime ZacObdobia, DateTime KonObdobia, bool KrizikPlusPP)
		{
			string ss = "";

			DateTime PrvyDen = DateTime.MinValue;
			DateTime PoslednyDen = DateTime.MinValue;
			foreach (DateTime dt in bmp)
			{
				if (PrvyDen == DateTime.MinValue)
				{
					PrvyDen = dt;
				}
				PoslednyDen = dt;
			}
			int NumberOfPlatneDni = (PoslednyDen - PrvyDen).Days + 1;

			// Same widening as in DodajOmeObdobia; NumberOfPlatneDni is then recomputed from the
			// span actually used, and that value also gates the X, + and 6+ checks.
			if (NumberOfPlatneDni <= MIN_POCET_PRE_ANO_LEN_PRISLUSNY_DEN)
			{
				PrvyDen = ZacObdobia;
				PoslednyDen = KonObdobia;
			}

			NumberOfPlatneDni = (PoslednyDen - PrvyDen).Days + 1;
			int[] PoctyPremavani = new int[9];
			foreach (DateTime dt in bmp)
			{
				if (dt < PrvyDen || dt > PoslednyDen)
					continue;

				switch (dt.DayOfWeek)
				{
					case DayOfWeek.Monday:
						++PoctyPremavani[0];
						break;

					case DayOfWeek.Tuesday:
						++PoctyPremavani[1];
						break;

					case DayOfWeek.Wednesday:
						++PoctyPremavani[2];
						break;

					case DayOfWeek.Thursday:
						++PoctyPremavani[3];
						break;

					case DayOfWeek.Friday:
						++PoctyPremavani[4];
						break;

					case DayOfWeek.Saturday:
						++PoctyPremavani[5];
						break;

					case DayOfWeek.Sunday:
						++PoctyPremavani[6];
						break;
				}

				// Index 8 counts Sundays and dates in bmpSviatky, index 7 the remaining
				// non-Saturday days; a Saturday not in bmpSviatky lands in neither.
				if (dt.DayOfWeek == DayOfWeek.Sunday || bmpSviatky.Contains(dt))
					++PoctyPremavani[8]; // Sviatky s nedelou
				else if (dt.DayOfWeek != DayOfWeek.Saturday)
					++PoctyPremavani[7]; // normal days
			}

			// zistim, ci premava vzdy
			bool bAllWorkingDays = true;
			// Each flag survives only if, on every day of the span, bmp holds exactly one class of
			// days: bAllWorkingDays the days that are not Saturday, Sunday or in bmpSviatky;
			// bAllSaturdaySundaySviatky the Sundays and bmpSviatky days; bAllWorkingDays_Sat those
			// plus all Saturdays.
			bool bAllSaturdaySundaySviatky = true;
			bool bAllWorkingDays_Sat = true;

			int[] PoctyDni = new int[9];
			for (DateTime dt = PrvyDen; dt <= PoslednyDen; dt = dt.AddDays(1))
			{
				switch (dt.DayOfWeek)
				{
					case DayOfWeek.Monday:
						++PoctyDni[0];
						break;

					case DayOfWeek.Tuesday:
						++PoctyDni[1];
						break;

					case DayOfWeek.Wednesday:
						++PoctyDni[2];
						break;

					case DayOfWeek.Thursday:
						++PoctyDni[3];
						break;

					case DayOfWeek.Friday:
						++PoctyDni[4];
						break;

					case DayOfWeek.Saturday:
						++PoctyDni[5];
						break;

					case DayOfWeek.Sunday:
						++PoctyDni[6];
						break;
				}

				bool bIsHoliday = dt.DayOfWeek == DayOfWeek.Sunday || bmpSviatky.Contains(dt);
				bool bIsWorkingDay = false;
				if (bIsHoliday)
					++PoctyDni[8]; // Sviatky s nedelou
				else if (dt.DayOfWeek != DayOfWeek.Saturday)
				{
					++PoctyDni[7]; // normal days
					bIsWorkingDay = true;
				}

				bool bIsValid = bmp.Contains(dt);
				if (bIsValid && !bIsWorkingDay || !bIsValid && bIsWorkingDay)
					bAllWorkingDays = false;
				if (bIsValid && !bIsHoliday || !bIsValid && bIsHoliday)
					bAllSaturdaySundaySviatky = false;
				if (bIsValid && !bIsHoliday && dt.DayOfWeek != DayOfWeek.Saturday || !bIsValid && (bIsHoliday || dt.DayOfWeek == DayOfWeek.Saturday))
					bAllWorkingDays_Sat = false;
			}

			for (int i = (int)Dni.Po; i <= (int)Dni.Ne; i++)
			{
				bool bPokryteVsetky;
				ss += VyhovujePocetDniPreZobrazenie((Dni)i, PoctyPremavani, PoctyDni, NumberOfPlatneDni, out bPokryteVsetky);
			}

			if (KrizikPlusPP)
			{
				// The sum covers only indices 0-6, i.e. dates inside the span, so a set whose
				// dates all lie outside the widened period returns "0".
				int nSucetDnovPremavania = 0;
				for (int i = 0; i < 7; i++)
					nSucetDnovPremavania += PoctyPremavani[i];
				if (nSucetDnovPremavania == 0)
					return "0"; // Ak vyhodnotim, ze vlak nikdy nepremaval.
				// These symbols are only considered when the span in use is longer than 14 days;
				// otherwise the digit string stands.
				if (NumberOfPlatneDni > MIN_POCET_PRE_ANO_LEN_PRISLUSNY_DEN)
				{
					if (bAllWorkingDays)
						return "X"; // pracovne dni
					if (bAllSaturdaySundaySviatky)
						return "+"; // sviatky
					if (bAllWorkingDays_Sat)
						return "6+"; // soboty a sviatky
				}
			}
			if (ss == "")
				return "0";
			return ss;
		}

		/// <summary>
		/// Returns the weekday's digit when it passes the threshold, else ""; vsetkyPokryte turns
		/// false when it passes without covering every such weekday, e.g. 4 of 5 Mondays gives "1"
		/// and false.
		/// </summary>
		private static string VyhovujePocetDniPreZobrazenie(Dni den, int[] aPremavania, int[] aPoctyDni, int PlatneDni, out bool vsetkyPokryte)
		{
			vsetkyPokryte = true;
			if (VyhovujePocetDniPreZobrazenie(aPremavania[(int)den], aPoctyDni[(int)den], PlatneDni))
			{
				if (aPremavania[(int)den] != aPoctyDni[(int)den])
					vsetkyPokryte = false;
				return DenToString(den);
			}
			return "";
		}

		/// <summary>
		/// The callers in this class pass only Po..Ne; PracDni and Sviatky map to X and +, and any
		/// other value throws.
		/// </summary>
		private static string DenToString(Dni den)
		{
			switch (den)
			{
				case Dni.Po:
					return "1";
				case Dni.Ut:
					return "2";
				case Dni.Str:
					return "3";
				case Dni.Stv:
					return "4";
				case Dni.Pi:
					return "5";
				case Dni.So:
					return "6";
				case Dni.Ne:
					return "7";
				case Dni.PracDni:
					return "X";
				case Dni.Sviatky:
					return "+";
				default:
					throw new ArgumentOutOfRangeException("den");
			}
		}

		/// <summary>
		/// Values match the count array indices: 0-6 Monday to Sunday, 7 working days, 8 Sundays
		/// and bmpSviatky days.
		/// </summary>
		private enum Dni
		{
			Po = 0,
			Ut = 1,
			Str = 2,
			Stv = 3,
			Pi = 4,
			So = 5,
			Ne = 6,
			PracDni = 7,
			Sviatky = 8
		}

		/// <summary>
		/// Zero never qualifies and 7 or more always does. Otherwise a span of 14 days or less
		/// needs half of that weekday's occurrences rounded up, e.g. 2 of 4 or 2 of 3; a longer
		/// span needs strictly more than half, so 3 of 5 passes but 2 of 4 fails.
		/// </summary>
		private static bool VyhovujePocetDniPreZobrazenie(int PocetDni, int CelkovyPocetDniObdobia, int Obdobie)
		{
			if (PocetDni <= 0)
				return false;
			if (PocetDni >= MIN_POCET_IDE_NA_ZOBRAZENIE_DNA)
				return true; // jednoducha premavka
			if (Obdobie <= MIN_POCET_PRE_ANO_LEN_PRISLUSNY_DEN)
			{
				if (PocetDni >= (CelkovyPocetDniObdobia + 1) / 2)
					return true;
			}
			else
			{
				if ((2 * PocetDni) > CelkovyPocetDniObdobia)
					return true; // dost casta premavka
			}
			return false; // vlak premava len zopar dni v obdobi
		}

	}
}
