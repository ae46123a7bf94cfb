/*
 * Finds the shortest text remark that describes which days in an interval are running days, and
 * turns such a remark back into a set of dates. GetCompoundText builds candidates from every
 * allowed combination of the nine fixed codes (weekdays 1–7, X, +). For each one it expresses the
 * difference between the input dates and the days the codes cover as NegativeMark exceptions:
 * Runs, RunsNot, RunsAlso, and odd or even weeks. Each candidate is measured by the same
 * CasKodyToString routine that later writes the text, run in count-only mode, so the measured
 * length matches the printed one. All day handling uses offsets from dtFm into bool arrays and
 * into the day strings cached by GetCachedDays. GetBitmap goes the other way, from a code string
 * and marks back to dates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Globalization;
using KalendarNamespace;
using SortedSet;


namespace GalsaRa
{
    /// <summary>
    /// Apart from the read-only month-numeral table, it keeps no state of its own; each call builds
    /// its own arrays, and the only shared setting it touches is the static culture in Resources.
    /// </summary>
    public static class GalsaRa
    {
        /// <summary>
        /// Maximálny počet po sebe idúcich chýbajúcich dní, ktoré sa môžu akceptovať
        /// </summary>
        public const int EveryNDayMaxInvalidCount = 2;

        /// <summary>
        /// Minimálny počet dní tvoriacich postupnosť
        /// </summary>
        public const int EveryNDayMinValidCount = 4;

        /// <summary>
        /// Maximálne N pre upozornenie "každý N-tý deň"
        /// </summary>
        public const int EveryNDayMaxN = 31;

        /// <summary>
        /// Vráti najkratšie upozornenie.
        /// </summary>
        /// <param name="dtFm">Od kedy najkratšie upozornenie vyhodnocovať</param>
        /// <param name="dtTo">Do kedy najkratšie upozornenie vyhodnocovať</param>
        /// <param name="bmpHolidays">Typické sviatky</param>
        /// <param name="bmp">Dátumy, ktoré má upozornenie popísať</param>
        /// <param name="bJDF">Či sa má generovať upozornenie vo formáte JDF</param>
        /// <param name="bMonthAsRomanNumeral">Či sa majú do upozornení generovať rímske číslice mesiacov</param>
        public static string GetCompoundText(DateTime dtFm, DateTime dtTo, IReadonlySortedSet<DateTime> bmpHolidays, IReadonlySortedSet<DateTime> bmp, bool bJDF, bool bMonthAsRomanNumeral)
        {
            string _fixedCodes;
            NegativeMark[] _negativeMarks;

            // The short overload passes no culture, so the culture Resources already holds is
            // used, and it asks for both the fixed-code part and the remainder; the out values are
            // discarded.
            return GetCompoundText(
                dtFm, dtTo, bmpHolidays, bmp, bJDF, bMonthAsRomanNumeral,
                out _fixedCodes, out _negativeMarks, null, true, true);
        }

        /// <summary>
        /// Vráti najkratšie upozornenie.
        /// </summary>
        /// <param name="dtFm">Od kedy najkratšie upozornenie vyhodnocovať</param>
        /// <param name="dtTo">Do kedy najkratšie upozornenie vyhodnocovať</param>
        /// <param name="bmpHolidays">Typické sviatky</param>
        /// <param name="bmp">Dátumy, ktoré má upozornenie popísať</param>
        /// <param name="bJDF">Či sa má generovať upozornenie vo formáte JDF</param>
        /// <param name="bMonthAsRomanNumeral">Či sa majú do upozornení generovať rímske číslice mesiacov</param>
        /// <param name="fixedCodes">Výstupné informácie o pevných kódoch</param>
        /// <param name="negativeMarks">Negatívne značky obdobia</param>
        /// <param name="cultureInfo">Jazyk, v ktorom má byť upozornenie vykreslené</param>
        /// <param name="writeFCs">Či sa má vypísať časť obdobia o pevných kódoch</param>
        /// <param name="writeRem">Či sa má vypísať časť obdobia o zvyšku</param>
        public static string GetCompoundText(DateTime dtFm, DateTime dtTo, IReadonlySortedSet<DateTime> bmpHolidays, IReadonlySortedSet<DateTime> bmp, bool bJDF, bool bMonthAsRomanNumeral, out string fixedCodes, out NegativeMark[] negativeMarks, CultureInfo cultureInfo, bool writeFCs, bool writeRem)
        {
            // A null culture leaves the shared Resources culture as it is, so a culture set by an
            // earlier call stays in force for this one.
            if (cultureInfo != null)
                Resources.Culture = cultureInfo;

            // The time of day is dropped so that (dt - dtFm).Days gives whole-day offsets
            // everywhere below; input dates are compared as given, so a bmp date with a time part
            // on the day dtTo falls outside the interval.
            dtFm = dtFm.Date;
            dtTo = dtTo.Date;

            // zistenie pevných kódov
            int[] fcWorkDaysCount = new int[Enum.GetValues(typeof(FixedCodes)).Length];
            // dtVnut collects only the input dates inside the interval; its count decides the two
            // short answers below and it seeds the sorted set that every later candidate is
            // compared with.
            List<DateTime> dtVnut = new List<DateTime>();
            foreach (DateTime dt in bmp)
            {
                if (dt < dtFm || dt > dtTo)
                    continue;

                dtVnut.Add(dt);
                switch (dt.DayOfWeek)
                {
                    case DayOfWeek.Monday: fcWorkDaysCount[0]++; break;
                    case DayOfWeek.Tuesday: fcWorkDaysCount[1]++; break;
                    case DayOfWeek.Wednesday: fcWorkDaysCount[2]++; break;
                    case DayOfWeek.Thursday: fcWorkDaysCount[3]++; break;
                    case DayOfWeek.Friday: fcWorkDaysCount[4]++; break;
                    case DayOfWeek.Saturday: fcWorkDaysCount[5]++; break;
                    case DayOfWeek.Sunday: fcWorkDaysCount[6]++; break;
                }

                // IsHoliday treats every Sunday as a holiday, so here Sundays fall under Holidays,
                // Saturdays under neither, and only Monday to Friday outside bmpHolidays under
                // WorkDays.
                if (IsHoliday(dt, bmpHolidays))
                    fcWorkDaysCount[(int)FixedCodes.Holidays]++;
                else if (dt.DayOfWeek != DayOfWeek.Saturday)
                    fcWorkDaysCount[(int)FixedCodes.WorkDays]++;
            }

            // vstupný parameter bmp s dátumami je v intervale prázdny
            if (dtVnut.Count == 0)
            {
                // No input day lies in the interval, so the answer is one RunsNot mark for the
                // whole range, written with the d.M. format that drops leading zeros, e.g. 5.3.
                // and 9.3. for 5 March to 9 March.
                fixedCodes = "";
                negativeMarks = new NegativeMark[] { new NegativeMark(NegativeMarkType.RunsNot, dtFm, dtTo) };
                return string.Format("{0} {1} {2:d.M.} {3} {4:d.M.}", Resources.RunsNot, Resources.From, dtFm, Resources.To, dtTo);
            }

            // celý interval vyhovuje
            if (dtVnut.Count == (dtTo - dtFm).Days + 1)
            {
                // Every day is present, e.g. 1.3. to 7.3. with seven input dates, so one Runs mark
                // covers it; outside JDF the plain every-day phrase is returned, while JDF spells
                // out the From and To dates.
                fixedCodes = "";
                negativeMarks = new NegativeMark[] { new NegativeMark(NegativeMarkType.Runs, dtFm, dtTo) };
                if (!bJDF)
                    return Resources.RunsEveryday;
                return string.Format("{0} {1} {2:d.M.} {3} {4:d.M.}", Resources.Runs, Resources.From, dtFm, Resources.To, dtTo);
            }

            // Sorted copy of the in-range dates; every candidate's marks are computed as
            // differences from this set.
            SortedSet.SortedSet<DateTime> dtSortedFCBmp = new SortedSet.SortedSet<DateTime>(dtVnut);
            int iDayCount = (dtTo - dtFm).Days + 1;
            // abmpTrivial has one row per FixedCodes value and one column per day offset, and a
            // cell is true when that day belongs to that code; the WorkDays and Holidays rows stay
            // all false when bmpHolidays is null.
            bool[,] abmpTrivial = new bool[Enum.GetValues(typeof(FixedCodes)).Length, iDayCount];
            for (DateTime dt = dtFm; dt <= dtTo; dt = dt.AddDays(1))
            {
                int i = (dt - dtFm).Days;
                switch (dt.DayOfWeek)
                {
                    case DayOfWeek.Monday: abmpTrivial[(int)FixedCodes.Monday, i] = true; break;
                    case DayOfWeek.Tuesday: abmpTrivial[(int)FixedCodes.Tuesday, i] = true; break;
                    case DayOfWeek.Wednesday: abmpTrivial[(int)FixedCodes.Wednesday, i] = true; break;
                    case DayOfWeek.Thursday: abmpTrivial[(int)FixedCodes.Thursday, i] = true; break;
                    case DayOfWeek.Friday: abmpTrivial[(int)FixedCodes.Friday, i] = true; break;
                    case DayOfWeek.Saturday: abmpTrivial[(int)FixedCodes.Saturday, i] = true; break;
                    case DayOfWeek.Sunday: abmpTrivial[(int)FixedCodes.Sunday, i] = true; break;
                }
                // Because Sundays count as holidays, the WorkDays row holds only Monday to Friday
                // days not in bmpHolidays, and the Holidays row holds Sundays plus the listed
                // holidays.
                if (bmpHolidays != null)
                {
                    if (IsHoliday(dt, bmpHolidays))
                        abmpTrivial[(int)FixedCodes.Holidays, i] = true;
                    else if (dt.DayOfWeek != DayOfWeek.Saturday)
                        abmpTrivial[(int)FixedCodes.WorkDays, i] = true;
                }
            }

            // vytvorenie všetkých možných kombinácií pevných kódov; prechádzanie cez všetky kombinácie veľkosti 1, 2, ..., 9
            int[] fcs = new int[9]; // vstupná množina
            // fcs lists the nine code indices 0 to 8 from which Combinations draws subsets.
            for (int i = 0; i < 9; i++)
                fcs[i] = i;

            List<bool[]> lstFCcombs = new List<bool[]>();
            // Every non-empty subset of the nine codes is produced, 511 in all, grouped by size
            // and in lexicographic order within a size; this order matters because a later
            // candidate replaces the best one only when it is strictly shorter.
            for (int i = 1; i <= 9; i++)
                foreach (int[] aArr in new global::GalsaRa.Struktury.Combinations<int>(fcs, i))
                {
                    bool jeVporiadku = true;
                    // _abFC marks the subset's codes in a bool array indexed by FixedCodes, the
                    // form every helper below expects.
                    bool[] _abFC = new bool[9];
                    bool bHasWorkDays = false, bHasHolidays = false, bHasSunday = false, bHasWeekDays = false;
                    int iWeekDaysCount = 0;
                    // The flags accumulate as n rises, so each conflict is caught at its highest
                    // code: X with any of 1–5 at n = 7, X with + and 6 at n = 8, 7 with + at n =
                    // 8, and all seven weekdays at n = 6.
                    for (int n = 0; n < 9; n++)
                    {
                        if (Array.IndexOf(aArr, n) > -1)
                        {
                            _abFC[n] = true;

                            if (n == (int)FixedCodes.WorkDays)
                                bHasWorkDays = true;

                            if (n == (int)FixedCodes.Holidays)
                                bHasHolidays = true;

                            if (n == (int)FixedCodes.Sunday)
                                bHasSunday = true;

                            if (n >= (int)FixedCodes.Monday && n <= (int)FixedCodes.Friday)
                                bHasWeekDays = true;

                            if (n >= (int)FixedCodes.Monday && n <= (int)FixedCodes.Sunday)
                                iWeekDaysCount++;

                            // napríklad X+6 je nezmysel
                            if ((bHasWorkDays && bHasWeekDays) ||
                                (bHasWorkDays && bHasHolidays && _abFC[(int)FixedCodes.Saturday]) ||
                                (bHasSunday && bHasHolidays) ||
                                iWeekDaysCount == 7)
                            {
                                jeVporiadku = false;
                                break;
                            }
                        }
                    }

                    // A subset is kept only without conflicts and when each of its codes covers at
                    // least one input date, e.g. {6, 7} is dropped when the input has no Sunday in
                    // range.
                    if (jeVporiadku && TestIntersection(dtFm, dtSortedFCBmp, _abFC, abmpTrivial))
                        lstFCcombs.Add(_abFC);
                }

            // Day strings are formatted once here and then looked up by day offset in every length
            // measurement and in the final text.
            string[] aCachedDates = GetCachedDays(dtFm, dtTo, bMonthAsRomanNumeral);

            // The baseline candidate uses no fixed codes: GetNegMarks treats a null code set as
            // all days, so the marks describe the input directly, its length becomes the first
            // minimum, and NegMarkStruct stores it with a null code array.
            negativeMarks = GetNegMarks(dtFm, dtTo, dtSortedFCBmp, null);
            NegMarkStruct _minCasKod = new NegMarkStruct(null, negativeMarks);
            int minLength = BitmapStringLength(dtFm, null, negativeMarks, bJDF, aCachedDates, writeFCs, writeRem);


            // test "Každý nepárný (párný) týždeň (e) = od x do z"
            NegativeMark[] arrNegs = GetOddOrEvenWeeksRemark(dtFm, dtTo, dtSortedFCBmp, null);
            // The odd/even-week form over all days competes with the baseline and is kept only if
            // its text is strictly shorter.
            GetMinRemark(dtFm, bJDF, aCachedDates, writeFCs, writeRem, arrNegs, null, ref minLength, ref _minCasKod);

            foreach (bool[] arrFC in lstFCcombs)
            {
                // Without bmpHolidays the WorkDays and Holidays rows were never filled, so subsets
                // containing X or + are skipped.
                if (bmpHolidays == null)
                    if (arrFC[(int)FixedCodes.Holidays] || arrFC[(int)FixedCodes.WorkDays])
                        continue;

                // The marks are now the exceptions between the input and the days that this subset
                // covers according to GetFCBitmap.
                negativeMarks = GetNegMarks(dtFm, dtTo, dtSortedFCBmp, GetFCBitmap(dtFm, dtTo, arrFC, abmpTrivial));

                if (!bJDF)
                {
                    // Outside JDF, runs of at least three RunsAlso dates that are consecutive or
                    // separated only by code days are folded into one range; with writeFCs false
                    // every RunsAlso mark is then relabelled Runs in place, so both the text and
                    // the returned marks call those days Runs.
                    negativeMarks = MergeNegMarksRunsAlso(dtFm, dtTo, GetFCBitmap(dtFm, dtTo, arrFC, abmpTrivial), negativeMarks);
                    if (!writeFCs)
                        foreach (NegativeMark negMark in negativeMarks)
                            if (negMark.Type == NegativeMarkType.RunsAlso)
                                negMark.Type = NegativeMarkType.Runs;
                }

                // The plain-exception candidate and the odd/even-week candidate for this subset
                // each compete for the minimum, and on equal length the earlier candidate stays.
                GetMinRemark(dtFm, bJDF, aCachedDates, writeFCs, writeRem, negativeMarks, arrFC, ref minLength, ref _minCasKod);


                // test "Každý nepárný (párný) týždeň (e) = od x do z"
                arrNegs = GetOddOrEvenWeeksRemark(dtFm, dtTo, dtSortedFCBmp, GetFCBitmap(dtFm, dtTo, arrFC, abmpTrivial));
                GetMinRemark(dtFm, bJDF, aCachedDates, writeFCs, writeRem, arrNegs, arrFC, ref minLength, ref _minCasKod);
            }

            // The winning codes go out without the RunsIn prefix, e.g. 12345; an empty string
            // means the winner used no codes or all nine.
            fixedCodes = FixedCodesToString(_minCasKod.FC, false);
            negativeMarks = _minCasKod.NegMarks;

            string sRemarkVystup = String.Empty;
            // Passing a non-null string switches CasKodyToString from counting to writing.
            CasKodyToString(dtFm, _minCasKod.FC, _minCasKod.NegMarks, bJDF, aCachedDates, writeFCs, writeRem, ref sRemarkVystup);

            if (!bJDF)
            {
                // The every-N-day remark is tried only outside JDF, and it replaces the result
                // only when it is non-empty and shorter than the best measured length.
                string sShortestRunsEveryNDayRemark = GetShortestRunsEveryNDayRemark(dtFm, dtTo, dtSortedFCBmp, aCachedDates);
                if (sShortestRunsEveryNDayRemark.Length > 0 &&
                    sShortestRunsEveryNDayRemark.Length < minLength)
                    sRemarkVystup = sShortestRunsEveryNDayRemark;
            }

            return sRemarkVystup;
        }

        /// <summary>
        /// Vráti textovú reprezentáciu pevných kódov a negatívnych značiek obdobia
        /// </summary>
        /// <param name="dtFm">Dátum, od ktorého vyhodnocovať</param>
        /// <param name="dtTo">Dátum, do ktorého vyhodnocovať</param>
        /// <param name="pevneKody">Pevné kódy</param>
        /// <param name="negativneZnacky">Negatívne značky obdobia</param>
        /// <param name="cultureInfo">Jazyk, v ktorom má byť upozornenie vykreslené</param>
        /// <param name="bJDF">Či sa má generovať upozornenie vo formáte JDF</param>
        /// <param name="bMonthAsRomanNumeral">Či sa majú do upozornení generovať rímske číslice mesiacov</param>
        /// <param name="writeFCs">Či sa má vypísať časť obdobia o pevných kódoch</param>
        /// <param name="writeRem">Či sa má vypísať časť obdobia o zvyšku</param>
        public static string CasKodyToString(DateTime dtFm, DateTime dtTo, char[] pevneKody, NegativeMark[] negativneZnacky, CultureInfo cultureInfo, bool bJDF, bool bMonthAsRomanNumeral, bool writeFCs, bool writeRem)
        {
            if (cultureInfo != null)
                Resources.Culture = cultureInfo;

            // Day strings cover only dtFm to dtTo, so marks whose dates fall outside produce no
            // date text.
            string[] aCachedDates = GetCachedDays(dtFm, dtTo, bMonthAsRomanNumeral);
            bool[] fixedCodes = new bool[Enum.GetValues(typeof(FixedCodes)).Length];
            // Each character is mapped back to its code, e.g. 67 sets Saturday and Sunday;
            // characters that match no code make CharToFixedCode throw InvalidCastException and
            // are skipped.
            if (pevneKody != null)
                foreach (char c in pevneKody)
                    try
                    {
                        fixedCodes[(int)CharToFixedCode(c)] = true;
                    }
                    catch (InvalidCastException)
                    {
                        continue;
                    }

            string bitmapaAkoString = string.Empty;

            // A non-null empty string selects writing mode in the private overload; the length it
            // returns is not needed here.
            CasKodyToString(dtFm, fixedCodes, negativneZnacky, bJDF, 
                            aCachedDates, writeFCs, writeRem, ref bitmapaAkoString);

            return bitmapaAkoString;
        }

        /// <summary>
        /// Vráti množinu dátumov zodpovedajúcu pevným kódom a negatívnym značkám obdobia
        /// </summary>
        /// <param name="dtFm">Dátum, od ktorého vyhodnocovať</param>
        /// <param name="dtTo">Dátum, do ktorého vyhodnocovať</param>
        /// <param name="holidays">Typické sviatky</param>
        /// <param name="WeekDays">Pevné kódy pre deň týždňa</param>
        /// <param name="tcs">Negatívne značky obdobia</param>
        /// <param name="days">Výstupná množina dátumov</param>
        /// <returns>Počet dní, ktoré sa nachádzajú vo výstupnej množine</returns>
        public static int GetBitmap(DateTime dtFm, DateTime dtTo, IReadonlySortedSet<DateTime> holidays, string WeekDays, NegativeMark[] tcs, out DateSet days)
        {
            // An inverted interval gives a null set and a count of zero, not an empty set.
            if (dtFm > dtTo)
            {
                days = null;
                return 0;
            }

            // ak ziadna negativna znacka nezasahuje do intervalu <dtFm, dtTo>, tak sa vrati prazdna mnozina dni
            if (tcs.Length != 0)
            {
                // The result is an empty set only when every mark is Runs, RunsNot or RunsAlso and
                // none of their date ranges overlaps dtFm to dtTo; any other mark type, or any
                // overlap, leads to the full computation.
                bool testIntersection = true;

                foreach (NegativeMark tc in tcs)
                {
                    if ((tc.Type != NegativeMarkType.Runs &&
                         tc.Type != NegativeMarkType.RunsNot &&
                         tc.Type != NegativeMarkType.RunsAlso) ||
                        SortedEnumerable<DateTime>.Intersection(tc.DateRange, new DateRange(dtFm, dtTo)).Any())
                    {
                        testIntersection = false;
                        break;
                    }
                }

                if (testIntersection)
                {
                    days = new DateSet();
                    return 0;
                }
            }

            // The code string is searched for each code character, e.g. 67 selects Saturday and
            // Sunday and X selects workdays.
            bool[] abFC = new bool[9];
            if (WeekDays.Contains("1")) abFC[(int)FixedCodes.Monday] = true;
            if (WeekDays.Contains("2")) abFC[(int)FixedCodes.Tuesday] = true;
            if (WeekDays.Contains("3")) abFC[(int)FixedCodes.Wednesday] = true;
            if (WeekDays.Contains("4")) abFC[(int)FixedCodes.Thursday] = true;
            if (WeekDays.Contains("5")) abFC[(int)FixedCodes.Friday] = true;
            if (WeekDays.Contains("6")) abFC[(int)FixedCodes.Saturday] = true;
            if (WeekDays.Contains("7")) abFC[(int)FixedCodes.Sunday] = true;
            if (WeekDays.Contains("X")) abFC[(int)FixedCodes.WorkDays] = true;
            if (WeekDays.Contains("+")) abFC[(int)FixedCodes.Holidays] = true;

            // b collects days added by marks and bRunsNot days to take away at the end; both are
            // indexed by day offset from dtFm.
            int iDayCount = (dtTo - dtFm).Days + 1;
            bool[] b = new bool[iDayCount];
            bool[] bRunsNot = new bool[iDayCount];

            // With no code character found, every code is selected, and since the seven weekday
            // codes alone match any date, DateFitFixedCodes then accepts every day.
            if (!abFC.Contains(true))
                for (int i = 0; i < 9; i++)
                    abFC[i] = true;

            // hasRuns records that some mark lists running days itself; when none does, all code
            // days count as running. hasRunsNot enables the final removal step.
            bool hasRuns = false, hasRunsNot = false;

            foreach (NegativeMark tc in tcs)
            {
                NegativeMarkType t = tc.Type;
                switch (t)
                {
                    case NegativeMarkType.Runs:
                    case NegativeMarkType.RunsNot:
                        // The mark's range is clipped to the interval, and a single-date mark (To
                        // not after From, such as MinValue) becomes just its From day; only days
                        // that also fit the codes are set.
                        DateTime dtCurrFrom = tc.From; if (dtCurrFrom < dtFm) dtCurrFrom = dtFm;
                        DateTime dtCurrTo = tc.To > dtCurrFrom ? tc.To : dtCurrFrom; if (dtCurrTo > dtTo) dtCurrTo = dtTo;
                        for (DateTime dt = dtCurrFrom; dt <= dtCurrTo; dt = dt.AddDays(1))
                            if (DateFitFixedCodes(dt, abFC, holidays))
                            {
                                int iDt = DateToInd(dt, dtFm);

                                if (tc.Type == NegativeMarkType.Runs)
                                {
                                    hasRuns = true;
                                    b[iDt] = true;
                                }
                                else
                                {
                                    hasRunsNot = true;
                                    // The RunsNot days are removed at the end.
                                    bRunsNot[iDt] = true;
                                }
                            }
                        break;

                    case NegativeMarkType.RunsAlso:
                    case NegativeMarkType.RunsOnly:
                        // RunsAlso and RunsOnly add only their From day, whether or not it fits
                        // the codes; only RunsOnly counts as listing running days, so with
                        // RunsAlso alone the code days are still added below.
                        if (tc.From >= dtFm && tc.From <= dtTo)
                        {
                            var e = DateToInd(tc.From, dtFm);
                            b[e] = true;

                            if (tc.Type == NegativeMarkType.RunsOnly)
                                hasRuns = true;
                        }

                        break;

                    case NegativeMarkType.RunsOddWeeks:
                    case NegativeMarkType.RunsEvenWeeks:
                    case NegativeMarkType.RunsOddWeeksFromTo:
                    case NegativeMarkType.RunsEvenWeeksFromTo:
                        hasRuns = true;

                        // The plain odd and even types span the whole interval, while the FromTo
                        // variants are clipped to their own range, as Runs is above.
                        DateTime dt1 = dtFm;
                        DateTime dt2 = dtTo;

                        if (tc.Type == NegativeMarkType.RunsEvenWeeksFromTo ||
                            tc.Type == NegativeMarkType.RunsOddWeeksFromTo)
                        {
                            dt1 = tc.From; if (dt1 < dtFm) dt1 = dtFm;
                            dt2 = tc.To > dt1 ? tc.To : dt1; if (dt2 > dtTo) dt2 = dtTo;
                        }

                        // The week number is read from the calendar on the first day, and again
                        // every day once the counter reaches 52; otherwise it just rises on
                        // Mondays. E.g. starting on a Wednesday in week 10, days to Sunday are
                        // week 10 and the next Monday starts week 11, while re-reading from 52
                        // lets the count restart at 1 after a year end.
                        int iTyzden = 0;
                        for (DateTime dt = dt1; dt <= dt2; dt = dt.AddDays(1))
                        {
                            if (dt == dt1 || iTyzden >= 52)
                                iTyzden = Utils.DajCisloTyzdna(dt);
                            else
                                if (dt.DayOfWeek == DayOfWeek.Monday)
                                iTyzden++;

                            if (DateFitFixedCodes(dt, abFC, holidays))
                            {
                                // Even-week types keep code days in even-numbered weeks, and odd
                                // types keep those in odd-numbered weeks.
                                bool bEven = iTyzden % 2 == 0;
                                if (tc.Type == NegativeMarkType.RunsEvenWeeks ||
                                    tc.Type == NegativeMarkType.RunsEvenWeeksFromTo)
                                {
                                    if (bEven)
                                    {
                                        int iDt = DateToInd(dt, dtFm);
                                        b[iDt] = true;
                                    }
                                }
                                else
                                    if (!bEven)
                                {
                                    int iDt = DateToInd(dt, dtFm);
                                    b[iDt] = true;
                                }
                            }
                        }
                        break;
                }
            }

            List<DateTime> aDT = new List<DateTime>();
            int n = 0;
            for (DateTime dt = dtFm; dt <= dtTo; dt = dt.AddDays(1))
            {
                if (b[n])
                    aDT.Add(dt);
                n++;
            }
            // With no listing mark, every code day runs; days already added by RunsAlso are not
            // added a second time.
            if (!hasRuns)
            {
                for (DateTime dt = dtFm; dt <= dtTo; dt = dt.AddDays(1))
                    if (DateFitFixedCodes(dt, abFC, holidays))
                        if (!aDT.Contains(dt))
                            aDT.Add(dt);
            }

            // RunsNot days are removed last, so they override days added by any other mark; i--
            // keeps the loop on the element that moved into the removed slot.
            if (hasRunsNot)
            {
                for (int i = 0; i < aDT.Count; i++)
                {
                    int iIndexDt = DateToInd(aDT[i], dtFm);
                    if (bRunsNot[iIndexDt])
                        aDT.RemoveAt(i--);
                }
            }

            days = new DateSet(aDT);
            return days.Count;
        }

        /// <summary>
        /// Overí, či dát dt zodpovedá niektorému z pevných kódov v poli fixedCodes. 
        /// </summary>
        /// <param name="dt">Dátum, ktorý sa overuje</param>
        /// <param name="fixedCodes">Pevné kódy</param>
        /// <param name="holidays">Typické sviatky</param>
        private static bool DateFitFixedCodes(DateTime dt, bool[] fixedCodes, IReadonlySortedSet<DateTime> holidays)
        {
            // A date fits when any selected code matches it: WorkDays means Monday to Friday not
            // in holidays, and Holidays means Sunday or a listed day, so only these two codes call
            // holidays.Contains.
            foreach (FixedCodes f in Enum.GetValues(typeof(FixedCodes)))
                if (fixedCodes[(int)f])
                    switch (f)
                    {
                        case FixedCodes.Monday: if (dt.DayOfWeek == DayOfWeek.Monday) return true; break;
                        case FixedCodes.Tuesday: if (dt.DayOfWeek == DayOfWeek.Tuesday) return true; break;
                        case FixedCodes.Wednesday: if (dt.DayOfWeek == DayOfWeek.Wednesday) return true; break;
                        case FixedCodes.Thursday: if (dt.DayOfWeek == DayOfWeek.Thursday) return true; break;
                        case FixedCodes.Friday: if (dt.DayOfWeek == DayOfWeek.Friday) return true; break;
                        case FixedCodes.Saturday: if (dt.DayOfWeek == DayOfWeek.Saturday) return true; break;
                        case FixedCodes.Sunday: if (dt.DayOfWeek == DayOfWeek.Sunday) return true; break;
                        case FixedCodes.WorkDays: if (dt.DayOfWeek != DayOfWeek.Saturday && dt.DayOfWeek != DayOfWeek.Sunday && !holidays.Contains(dt)) return true; break;
                        case FixedCodes.Holidays: if (dt.DayOfWeek == DayOfWeek.Sunday || holidays.Contains(dt)) return true; break;
                    }
            return false;
        }

        /// <summary>
        /// The day offset from dtFm, the column index used by every day array in this class.
        /// </summary>
        private static int DateToInd(DateTime dt, DateTime dtFm)
        {
            return (dt - dtFm).Days;
        }

        static private void GetMinRemark(DateTime dtFm,
                                         bool bJDF, string[] aCachedDays, bool writeFCs, bool writeRem, 
                                         NegativeMark[] _negativeMarks, bool[] abSelectedFCComb,
                                         ref int minRemarkLength, ref NegMarkStruct minNegMark)
        {
            // The candidate is measured in count-only mode; only a strictly shorter length
            // replaces the best, storing its codes and a new array holding its marks, so ties keep
            // the earlier candidate.
            int _minRemarkLength = BitmapStringLength(
                dtFm, abSelectedFCComb, _negativeMarks, bJDF, aCachedDays, writeFCs, writeRem);

            if (_minRemarkLength < minRemarkLength)
            {
                minRemarkLength = _minRemarkLength;
                minNegMark = new NegMarkStruct(abSelectedFCComb, new NegativeMark[_negativeMarks.Length]);
                _negativeMarks.CopyTo(minNegMark.NegMarks, 0);
            }
        }

        static private string GetShortestRunsEveryNDayRemark(DateTime dtFm, DateTime dtTo, ISortedEnumerable<DateTime> bmpInput, string[] asCachedDates)
        {
            string sShortestRemark = "";

            // The input becomes a bool array by day offset, and GetNegMarksRunsEveryNDay works on
            // its own copy of it.
            bool[] arrInput = MakeBoolBmp(dtFm, dtTo, bmpInput);


            // Steps N from 2 up to EveryNDayMaxN are tried; 7 itself is skipped, while 14, 21 and
            // 28 are still tried.
            for (int N = 2; N <= EveryNDayMaxN; N++)
            {
                if (N == 7) continue;

                List<DateTime> datesUsed;
                NegativeMark[] arrNegs = GetNegMarksRunsEveryNDay(N, dtFm, arrInput, out datesUsed);
                if (arrNegs.Length == 0)
                    continue;

                StringBuilder sbRunsEveryNDay = new StringBuilder();

                // Each every-N-day range is written as From a To b and joined with commas; the
                // N-day phrase, which formats Resources.RunsEveryNDay with N, is put in front
                // afterwards.
                foreach (NegativeMark arrNeg in arrNegs)
                    if (arrNeg.Type == NegativeMarkType.RunsEveryNDayFromTo)
                    {
                        int iFm = (arrNeg.From - dtFm).Days, iTo = (arrNeg.To - dtFm).Days;

                        if (iFm >= 0 && iFm < asCachedDates.Length &&
                            iTo >= 0 && iTo < asCachedDates.Length)
                        {
                            if (sbRunsEveryNDay.Length > 0)
                                sbRunsEveryNDay.Append(", ");

                            sbRunsEveryNDay.Append(Resources.From);
                            sbRunsEveryNDay.Append(" ");
                            sbRunsEveryNDay.Append(FormatDate(asCachedDates, iFm));
                            sbRunsEveryNDay.Append(" ");
                            sbRunsEveryNDay.Append(Resources.To);
                            sbRunsEveryNDay.Append(" ");
                            sbRunsEveryNDay.Append(FormatDate(asCachedDates, iTo));
                        }
                    }

                sbRunsEveryNDay.Insert(0, string.Format(Resources.RunsEveryNDay, N) + " ");

                StringBuilder sbRunsNot = new StringBuilder();
                // Dates missed inside the cycles follow as a single RunsNot list.
                foreach (NegativeMark arrNeg in arrNegs)
                    if (arrNeg.Type == NegativeMarkType.RunsNot)
                    {
                        int iInd = (arrNeg.From - dtFm).Days;
                        if (iInd >= 0 && iInd < asCachedDates.Length)
                        {
                            if (sbRunsNot.Length > 0)
                                sbRunsNot.Append(", ");

                            sbRunsNot.Append(FormatDate(asCachedDates, iInd));
                        }
                    }

                if (sbRunsNot.Length > 0)
                {
                    sbRunsEveryNDay.Append(", ");
                    sbRunsEveryNDay.Append(Resources.RunsNot);
                    sbRunsEveryNDay.Append(" ");
                    sbRunsEveryNDay.Append(sbRunsNot);
                }


                // Every cycle date comes from the input, so the symmetric difference leaves
                // exactly the input dates no cycle used, and each of these becomes a RunsAlso
                // mark.
                ISortedEnumerable<DateTime> datesRemark = SortedEnumerable<DateTime>.SymmetricDifference(
                    bmpInput,
                    new SortedSet.SortedSet<DateTime>(datesUsed));


                List<NegativeMark> lstRunsAlso = new List<NegativeMark>();

                foreach (DateTime dtRunsAlso in datesRemark)
                    lstRunsAlso.Add(new NegativeMark(NegativeMarkType.RunsAlso, dtRunsAlso));


                if (lstRunsAlso.Count > 0)
                {
                    // The extra dates are merged using the input itself as the code set, so three
                    // or more RunsAlso dates joined through input days become one range; a merged
                    // mark prints as From a To b, and a single mark prints as its date.
                    NegativeMark[] _lstRunsAlso = MergeNegMarksRunsAlso(dtFm, dtTo, bmpInput, lstRunsAlso.ToArray());

                    StringBuilder sbRunsAlso = new StringBuilder();
                    foreach (NegativeMark _negMark in _lstRunsAlso)
                    {
                        if (_negMark.To > _negMark.From)
                        {
                            int iFm = (_negMark.From - dtFm).Days, iTo = (_negMark.To - dtFm).Days;
                            if (iFm >= 0 && iFm < asCachedDates.Length &&
                                iTo >= 0 && iTo < asCachedDates.Length)
                            {
                                if (sbRunsAlso.Length > 0)
                                    sbRunsAlso.Append(", ");

                                sbRunsAlso.Append(Resources.From);
                                sbRunsAlso.Append(" ");
                                sbRunsAlso.Append(FormatDate(asCachedDates, iFm));
                                sbRunsAlso.Append(" ");
                                sbRunsAlso.Append(Resources.To);
                                sbRunsAlso.Append(" ");
                                sbRunsAlso.Append(FormatDate(asCachedDates, iTo));
                            }
                        }
                        else
                        {
                            int iInd = (_negMark.From - dtFm).Days;
                            if (iInd >= 0 && iInd < asCachedDates.Length)
                            {
                                if (sbRunsAlso.Length > 0)
                                    sbRunsAlso.Append(", ");

                                sbRunsAlso.Append(FormatDate(asCachedDates, iInd));
                            }
                        }
                    }

                    sbRunsEveryNDay.Append(", ");
                    sbRunsEveryNDay.Append(Resources.RunsAlso);
                    sbRunsEveryNDay.Append(" ");
                    sbRunsEveryNDay.Append(sbRunsAlso);
                }


                // Length is counted in characters of the finished text, and the first shortest N
                // wins ties.
                if (sShortestRemark.Length == 0 ||
                    sbRunsEveryNDay.Length < sShortestRemark.Length)
                    sShortestRemark = sbRunsEveryNDay.ToString();
            }

            return sShortestRemark;
        }

        static private NegativeMark[] GetNegMarksRunsEveryNDay(int N, DateTime dtFm, bool[] bmp, out List<DateTime> lstDatesUsed)
        {
            List<NegativeMark> lstRetNegMarks = new List<NegativeMark>();
            lstDatesUsed = new List<DateTime>();

            // Working on a copy lets dates claimed by one cycle be cleared without touching the
            // caller's array.
            bool[] _bmp = new bool[bmp.Length];
            Array.Copy(bmp, _bmp, bmp.Length);

            int iLastNegMark = -1;

            for (int i = 0; i < _bmp.Length; i++)
            {
                // Each set day still left is tried as a cycle start, e.g. with N = 3 and input
                // days 0, 3, 6, 9 and 12 the cycle from 0 takes 3, 6, 9 and 12 and clears them, so
                // none of them can start another cycle.
                if (_bmp[i])
                {
                    List<DateTime> lstDateValid, lstDateInvalid;
                    int iIndOfLast;
                    bool isCycleValid = FindCycle(N, i, _bmp, dtFm, out lstDateValid, out lstDateInvalid, out iIndOfLast);

                    if (isCycleValid)
                    {
                        // For N a multiple of 7, a start that lies a whole number of weeks after
                        // the previous accepted start is not used, e.g. N = 14, previous start 0,
                        // candidate 7.
                        bool isOldWeekValid = iLastNegMark > -1 && N % 7 == 0 && (i - iLastNegMark) % 7 == 0;
                        if (!isOldWeekValid)
                        {
                            iLastNegMark = i;
                            lstDatesUsed.Add(dtFm.AddDays(i));
                            lstDatesUsed.AddRange(lstDateValid);
                            foreach (DateTime _dt in lstDateValid)
                            {
                                int index = (_dt - dtFm).Days;
                                if (index >= 0 && index < _bmp.Length)
                                    _bmp[index] = false;
                            }

                            // One RunsEveryNDayFromTo mark spans from the start to the cycle's
                            // last index, followed by one RunsNot for each missed date inside it.
                            lstRetNegMarks.Add(new NegativeMark(NegativeMarkType.RunsEveryNDayFromTo, 
                                                    dtFm.AddDays(i), dtFm.AddDays(iIndOfLast)));

                            foreach (DateTime _dt in lstDateInvalid)
                                lstRetNegMarks.Add(new NegativeMark(NegativeMarkType.RunsNot, _dt));
                        }
                    }
                }
            }

            return lstRetNegMarks.ToArray();
        }

        static private bool FindCycle(int N, int iDayIndex, bool[] _bmp, DateTime dtFm, out List<DateTime> lstDateValid, out List<DateTime> lstDateInvalid, out int iIndOfLast)
        {
            // It steps from iDayIndex by N, counting set days with the start as the first and
            // recording misses. One miss is allowed; two in a row (EveryNDayMaxInvalidCount) end
            // the walk, step iEnd back 2N to the last hit and drop both misses. E.g. with N = 2,
            // days 0, 2, 4, 8 and 10 set and 12 and 14 unset, the cycle ends at 10 with 6 as its
            // only miss, and it is valid with at least EveryNDayMinValidCount days.
            lstDateValid = new List<DateTime>();
            lstDateInvalid = new List<DateTime>();
            int invalidCount = 0;
            int count = 1;
            iIndOfLast = -1;

            int iEnd;
            for (iEnd = iDayIndex + N; iEnd < _bmp.Length; iEnd += N)
            {
                if (_bmp[iEnd])
                {
                    count++;
                    lstDateValid.Add(dtFm.AddDays(iEnd));
                    invalidCount = 0;
                }
                else
                {
                    invalidCount++;
                    lstDateInvalid.Add(dtFm.AddDays(iEnd));
                    if (invalidCount == EveryNDayMaxInvalidCount)
                    {
                        iEnd -= 2 * N;
                        lstDateInvalid.RemoveAt(lstDateInvalid.Count - 1);
                        lstDateInvalid.RemoveAt(lstDateInvalid.Count - 1);
                        break;
                    }
                }
            }

            if (count >= EveryNDayMinValidCount)
            {
                // Running off the array leaves iEnd one step past the end, so it steps back N to
                // the last index examined.
                if (iEnd >= _bmp.Length)
                    iEnd -= N;

                iIndOfLast = iEnd;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Zlúči po sebe idúce značky RunsAlso do jedného rozsahu dátumov
        /// </summary>
        static private NegativeMark[] MergeNegMarksRunsAlso(DateTime dtFm, DateTime dtTo, IEnumerable<DateTime> _bmpFC, IEnumerable<NegativeMark> aNegMarks)
        {
            // Defaults: merge only runs of at least three marks, and stretch the merged range over
            // adjoining code days.
            return MergeNegMarksRunsAlso(dtFm, dtTo, _bmpFC, aNegMarks, 3, true);
        }

        /// <summary>
        /// Zlúči po sebe idúce značky RunsAlso do jedného rozsahu dátumov
        /// </summary>
        /// <param name="iMinMergeCount">Značky sa zlúčia, len ak ich je aspoň iMinMergeCount</param>
        /// <param name="bNatiahnutPrvyAPoslednyDatum">Či sa má prvý a posledný dátum rozsahu natiahnuť po súvislých dňoch pevných kódov</param>
        static private NegativeMark[] MergeNegMarksRunsAlso(DateTime dtFm, DateTime dtTo, IEnumerable<DateTime> _bmpFC, IEnumerable<NegativeMark> aNegMarks, int iMinMergeCount, bool bNatiahnutPrvyAPoslednyDatum)
        {
            // Marks of other types keep their places; only neighbouring RunsAlso entries, which
            // GetNegMarks lists in date order, are folded together.
            List<NegativeMark> lstRetNegMarks = new List<NegativeMark>(aNegMarks);
            bool[] bmpFC = MakeBoolBmp(dtFm, dtTo, _bmpFC);

            for (int i = 0; i < lstRetNegMarks.Count; i++)
            {
                if (lstRetNegMarks[i].Type == NegativeMarkType.RunsAlso)
                {
                    int j = i + 1;
                    for (; j < lstRetNegMarks.Count; j++)
                    {
                        if (lstRetNegMarks[j].Type != NegativeMarkType.RunsAlso)
                            break;
                            
                        // A mark joins when it falls on the next day or when every day between it
                        // and the previous mark is a code day; the first gap day outside the codes
                        // ends the run.
                        if ((lstRetNegMarks[j].From - lstRetNegMarks[j - 1].From) > new TimeSpan(1, 0, 0, 0))
                        {
                            bool isConsecutive = true;

                            for (DateTime dt = lstRetNegMarks[j - 1].From.AddDays(1); dt < lstRetNegMarks[j].From; dt = dt.AddDays(1))
                                if (!bmpFC[(dt - dtFm).Days])
                                {
                                    isConsecutive = false;
                                    break;
                                }

                            if (!isConsecutive)
                                break;
                        }
                    }

                    // merge 
                    if (j != i + 1)         // count greater than 1
                        if (j >= i + iMinMergeCount)
                        {
                            // E.g. with code days at offsets 0–4 and 7–11, no code day at 13, and
                            // RunsAlso at 5, 6 and 12, all three join, the start stretches back to
                            // 0, the end stays at 12, and the first mark spans 0 to 12 while the
                            // other two are removed.
                            DateTime dtFirst = lstRetNegMarks[i].From;
                            DateTime dtLast = lstRetNegMarks[j - 1].From;

                            if (bNatiahnutPrvyAPoslednyDatum)
                            {
                                for (DateTime dt = dtFirst.AddDays(-1); dt >= dtFm; dt = dt.AddDays(-1))
                                {
                                    if (!bmpFC[(dt - dtFm).Days])
                                        break;
                                    dtFirst = dt;
                                }
                                for (DateTime dt = dtLast.AddDays(1); dt <= dtTo; dt = dt.AddDays(1))
                                {
                                    if (!bmpFC[(dt - dtFm).Days])
                                        break;
                                    dtLast = dt;
                                }
                            }

                            // The first mark of the run is changed in place to hold the range, and
                            // the merged followers are taken out of the list.
                            lstRetNegMarks[i].From = dtFirst;
                            lstRetNegMarks[i].To = dtLast;

                            for (int k = i + 1; k < j; k++)
                                lstRetNegMarks.RemoveAt(i + 1);
                        }
                }
            }

            return lstRetNegMarks.ToArray();
        }


        // bmp môže byť null, vtedy sú nastavené všetky dni
        static private bool[] MakeBoolBmp(DateTime dtFm, DateTime dtTo, IEnumerable<DateTime> bmp)
        {
            bool[] retRes = new bool[(dtTo - dtFm).Days + 1];

            if (bmp == null)
            {
                for (int i = 0; i < retRes.Length; i++)
                    retRes[i] = true;
            }
            else
            {
                foreach (DateTime dt in bmp)
                {
                    // Dates outside the interval are ignored, so the array always has one slot per
                    // day from dtFm to dtTo.
                    if (dt < dtFm || dt > dtTo)
                        continue;

                    int index = (dt - dtFm).Days;
                    retRes[index] = true;                
                }
            }

            return retRes;
        }

        static private SortedSet.SortedSet<DateTime> GetFCBitmap(DateTime dtFm, DateTime dtTo, bool[] abFC, bool[,] abmpTrivial)
        {
            // A day is included when any selected code's row is true for it, e.g. codes 6 and 7
            // give every weekend day of the interval.
            List<DateTime> retDates = new List<DateTime>((dtTo-dtFm).Days + 1);
            for (DateTime dt = dtFm; dt <= dtTo; dt = dt.AddDays(1))
            {
                int index = (dt - dtFm).Days;
                if (index >= 0 && index < abmpTrivial.GetLength(1))
                    for (int i = 0; i < 9; i++)
                        if (abFC[i] && abmpTrivial[i, index])
                        {
                            retDates.Add(dt);
                            break;
                        }
            }
            
            return new SortedSet.SortedSet<DateTime>(new SortedEnumerableResultWrapper<DateTime>(retDates));
        }

        static private bool TestIntersection(DateTime dtFm, IEnumerable<DateTime> bmpInput, bool[] abFC, bool[,] abmpTrivial)
        {
            // It fails as soon as one selected code covers no input date, so each code of an
            // accepted subset contributes at least one running day.
            for (int i = 0; i < 9; i++)
                if (abFC[i])
                {
                    bool isIntersection = false;
                    foreach (DateTime dt in bmpInput)
                    {
                        int index = (dt - dtFm).Days;
                        if (index >= 0 && index < abmpTrivial.GetLength(1))
                            if (abmpTrivial[i, index])
                            {
                                isIntersection = true;
                                break;
                            }
                    }

                    if (!isIntersection)
                        return false;
                }

            return true;
        }

        
        // Negative marks reprezentujú negáciu pevných kódov. 
        static private NegativeMark[] GetNegMarks(DateTime dtFm, DateTime dtTo, IEnumerable<DateTime> bmp, IEnumerable<DateTime> bmpFC)
        {
            // abBmp marks input days and abFC code days, where a null bmpFC means every day. The
            // result is the RunsAlso days (input days outside the codes) plus, when some code day
            // is missing from the input, either a Runs or a RunsNot description, whichever costs
            // less.
            bool[] abBmp = MakeBoolBmp(dtFm, dtTo, bmp);
            bool[] abFC = MakeBoolBmp(dtFm, dtTo, bmpFC);


            // abBmpOut is the running mask passed to GetRunsRunsNotRemarks, and abFCIsExtra flags
            // RunsAlso days so that no single-day Runs mark is written for them.
            bool[] abBmpOut = new bool[abBmp.Length];
            bool[] abFCIsExtra = new bool[abBmp.Length];
            List<NegativeMark> lstRunsAlso = new List<NegativeMark>();
            List<NegativeMark> lstRetNegMarks;
            int iFCCountNotIn = 0;
            for (int i = 0; i < abBmp.Length; i++)
            {
                // Run Also 
                if (!abFC[i] && abBmp[i])
                {
                    lstRunsAlso.Add(new NegativeMark(NegativeMarkType.RunsAlso, dtFm.AddDays(i)));
                    abFCIsExtra[i] = true;
                }

                // A code day missing from the input is off and an input day is on; a day that is
                // neither is on only when it is the first or last day, follows an on day, or
                // precedes an input day, so such free days extend the stretches around them.
                abBmpOut[i] = (!abFC[i] || abBmp[i]) && (i <= 0 || abBmpOut[i - 1] || i >= abBmp.Length - 1 || abBmp[i + 1] || abBmp[i]);

                // With real codes, it walks back from i-1 over days that are neither code nor
                // input to the nearest day that is both; if that day lies after index 0 and before
                // i-1, the stretch from it to i-1 is marked as running.
                if (bmpFC != null)
                {
                    int ii;
                    for (ii = i - 1; ii >= 0; ii--)
                        if (abFC[ii] && abBmp[ii])
                            break;
                        else
                            if (abBmp[ii] != abFC[ii])
                            {
                                ii = i - 1;
                                break;
                            }

                    if (ii > 0 && ii < i - 1)
                        for (; ii <= i - 1; ii++)
                            abBmpOut[ii] = true;

                }



                // != FC count
                if (abFC[i] && !abBmp[i]) iFCCountNotIn++;
            }

            // When every code day runs, the codes plus RunsAlso already describe the input, so no
            // Runs or RunsNot marks are built.
            if (iFCCountNotIn > 0)
            {
                NegativeMark[] retRuns = GetRunsRunsNotRemarks(dtFm, abBmpOut, abFC, abBmp, abFCIsExtra, true);
                NegativeMark[] retRunsNot = GetRunsRunsNotRemarks(dtFm, abBmpOut, abFC, abBmp, abFCIsExtra, false);

                int iCountRuns = 0, iCountRunsNot = 0;
                // Cost counts a range (To set) as two dates and a single date as one, e.g. a Runs
                // range plus one RunsNot costs 3; on a tie the Runs form is chosen.
                for (int i = 0; i < retRuns.Length; i++) iCountRuns += (retRuns[i].To > DateTime.MinValue) ? 2 : 1;
                for (int i = 0; i < retRunsNot.Length; i++) iCountRunsNot += (retRunsNot[i].To > DateTime.MinValue) ? 2 : 1;

                // Runs alebo RunsNot, ktore vrati kratsiu remark
                lstRetNegMarks = new List<NegativeMark>(iCountRuns <= iCountRunsNot ? retRuns : retRunsNot);
            }
            else
                lstRetNegMarks = new List<NegativeMark>();

            // RunsAlso
            lstRetNegMarks.AddRange(lstRunsAlso);

            return lstRetNegMarks.ToArray();
        }

        // Each even (odd) week . . .
        static private NegativeMark[] GetOddOrEvenWeeksRemark(DateTime dtFm, DateTime dtTo, IEnumerable<DateTime> bmp, IEnumerable<DateTime> bmpFC)
        {
            bool[] abFC = MakeBoolBmp(dtFm, dtTo, bmpFC);
            bool[] abBmp = MakeBoolBmp(dtFm, dtTo, bmp);


            // Each list starts with a header mark with From at MinValue that names the parity; it
            // prints the odd or even weeks phrase with no date.
            List<NegativeMark> lstRetEven = new List<NegativeMark>()
            {
                new NegativeMark(NegativeMarkType.RunsEvenWeeks, DateTime.MinValue)
            };

            List<NegativeMark> lstRetOdd = new List<NegativeMark>()
            {
                new NegativeMark(NegativeMarkType.RunsOddWeeks, DateTime.MinValue)
            };


            // The week counter follows the same rule as in GetBitmap, so a remark built here maps
            // back to the same days there.
            int iTyzden = 0;

            for (int i = 0; i < abFC.Length; i++)
            {
                DateTime dt = dtFm.AddDays(i);

                if (i == 0 || iTyzden >= 52)
                    iTyzden = Utils.DajCisloTyzdna(dt);
                else
                    if (dt.DayOfWeek == DayOfWeek.Monday)
                    iTyzden++;


                bool bEven = iTyzden % 2 == 0;

                // Both parities are judged for every day: expected days missing from the input
                // become RunsNot, and input days that are not expected become RunsAlso.
                ResolveEvenOdd(i, abFC, dt, true, bEven, abBmp, ref lstRetEven);
                ResolveEvenOdd(i, abFC, dt, false, bEven, abBmp, ref lstRetOdd);
            }

            // The list with fewer marks wins, odd on a tie; GetMinRemark then judges its text
            // length against the other candidates.
            return (lstRetEven.Count < lstRetOdd.Count) ? lstRetEven.ToArray() : lstRetOdd.ToArray();
        }

        static private void ResolveEvenOdd(int i, bool[] abFC, DateTime dt, bool even, bool isEven, bool[] abSrc, ref List<NegativeMark> lstRet)
        {
            // A day is expected when it is a code day in a week of the wanted parity, e.g. in the
            // even list a code day in week 11 is not expected, so if it is in the input it becomes
            // RunsAlso.
            bool bEven_or_bOdd = abFC[i];
            if (even != isEven)
                bEven_or_bOdd = false;

            if (bEven_or_bOdd && !abSrc[i])
                lstRet.Add(new NegativeMark(NegativeMarkType.RunsNot, dt));

            if (!bEven_or_bOdd && abSrc[i])
                lstRet.Add(new NegativeMark(NegativeMarkType.RunsAlso, dt));
        }

        static private NegativeMark[] GetRunsRunsNotRemarks(DateTime dtFm, bool[] abBmp, bool[] abFC, bool[] abSrc, bool[] abRunsAlso, bool bType)
        {
            // Writes Runs marks over the true blocks of the mask abBmp when bType is true, and
            // RunsNot marks over its false blocks otherwise; abFC holds code days, abSrc input
            // days and abRunsAlso the days already listed as RunsAlso.
            List<NegativeMark> lstRetNegMarks = new List<NegativeMark>();

            for (int i = 0; i < abBmp.Length; i++)
            {
                if (abBmp[i] == bType)
                {
                    // retCounterRunsNot counts gap RunsNot marks added inside this block, and full
                    // counts code days missing from the input in a RunsNot block.
                    int retCounterRunsNot = 0;

                    bool isFirst = abBmp[i];
                    int iIndexBegin = i;
                    int full = 0;

                    if (!bType && abFC[iIndexBegin])
                        if (!abSrc[iIndexBegin])
                            full++;

                    // hladam koniec Runs/RunsNot bloku
                    int j;
                    // A true block tolerates a one-day gap followed by true again: the gap stays
                    // in the block and, if it is a code or input day, is recorded as a single
                    // RunsNot, e.g. mask 1 1 0 1 1 gives one block with a RunsNot on its third
                    // day. A false block ends at its first change.
                    for (j = iIndexBegin + 1; j < abBmp.Length; j++)
                    {
                        if (!bType && abFC[j])
                            if (!abSrc[j])
                                full++;

                        if (isFirst != abBmp[j])
                        {
                            if (!isFirst || j + 1 >= abBmp.Length || isFirst != abBmp[j + 1])
                                break;
                            else
                                if (abFC[j] || abSrc[j])
                                {
                                    lstRetNegMarks.Add(new NegativeMark(NegativeMarkType.RunsNot, dtFm.AddDays(j)));
                                    retCounterRunsNot++;

                                }
                        }
                    }
                    int iIndexEnd = j - 1;

                    // The outer loop resumes after the block's last day.
                    i = iIndexEnd;

                    // A RunsNot block holding exactly one missing code day is written as one
                    // RunsNot date on the block's first day, without the trimming below.
                    if (!bType && full == 1)
                    {
                        lstRetNegMarks.Add(new NegativeMark(NegativeMarkType.RunsNot, dtFm.AddDays(iIndexBegin)));
                        continue;
                    }


                    // The block is trimmed to the first and last days whose input state matches
                    // its meaning (input days for Runs, non-input days for RunsNot); a RunsNot end
                    // is also pulled back past days that are neither code nor input days.
                    while (iIndexBegin < abBmp.Length && abSrc[iIndexBegin] != bType)
                        iIndexBegin++;

                    while (iIndexEnd >= iIndexBegin && (abSrc[iIndexEnd] != bType || (!bType && !abFC[iIndexEnd] && !abSrc[iIndexEnd])))
                        iIndexEnd--;

                    if (iIndexEnd >= iIndexBegin)
                    {
                        NegativeMark nRun = new NegativeMark(bType ? NegativeMarkType.Runs : NegativeMarkType.RunsNot, dtFm.AddDays(iIndexBegin));
                        // Three or more days get a To; exactly two days become two single dates
                        // with To left at MinValue, e.g. offsets 3–4 give two marks while 3–6 give
                        // one range.
                        if (iIndexEnd > iIndexBegin)
                            nRun.To = (iIndexEnd - 1 == iIndexBegin) ? DateTime.MinValue : dtFm.AddDays(iIndexEnd);

                        // A single-day Runs on a day already listed as RunsAlso is not written;
                        // inserting before this block's gap RunsNot marks keeps each range ahead
                        // of its own exceptions.
                        if (!bType || nRun.To > nRun.From || !abRunsAlso[iIndexBegin])
                            lstRetNegMarks.Insert(lstRetNegMarks.Count - retCounterRunsNot, nRun);

                        if (iIndexEnd - 1 == iIndexBegin)
                            if (!bType || !abRunsAlso[iIndexEnd])
                                lstRetNegMarks.Insert(lstRetNegMarks.Count - retCounterRunsNot, new NegativeMark(nRun.Type, dtFm.AddDays(iIndexEnd)));
                    }
                }
            }

            // Adjacent RunsNot marks are joined when no input day lies from the end of the first
            // through the start of the second, e.g. RunsNot 5 and RunsNot 8 with 6 and 7 not in
            // the input become RunsNot 5 to 8; x-- re-checks the grown mark against its new
            // neighbour.
            for (int x = 0; x < lstRetNegMarks.Count; x++)
            {
                if (x < lstRetNegMarks.Count - 1)
                {
                    if (lstRetNegMarks[x].Type == NegativeMarkType.RunsNot &&
                        lstRetNegMarks[x + 1].Type == NegativeMarkType.RunsNot)
                    {
                        DateTime dt1_cur = lstRetNegMarks[x].To == DateTime.MinValue ? lstRetNegMarks[x].From : lstRetNegMarks[x].To;
                        DateTime dt2_cur = lstRetNegMarks[x + 1].To == DateTime.MinValue ? lstRetNegMarks[x + 1].From : lstRetNegMarks[x + 1].To;

                        bool bunch = true;
                        int iMax = (lstRetNegMarks[x + 1].From - dtFm).Days;
                        for (int j = (dt1_cur - dtFm).Days; j <= iMax; j++)
                            if (abSrc[j])
                            {
                                bunch = false;
                                break;
                            }

                        if (bunch)
                        {
                            lstRetNegMarks[x].To = dt2_cur;
                            lstRetNegMarks.RemoveAt(x + 1);
                            x--;
                        }
                    }
                    else if (lstRetNegMarks[x].Type == NegativeMarkType.Runs &&
                        lstRetNegMarks[x + 1].Type == NegativeMarkType.Runs &&
                        lstRetNegMarks[x].To > DateTime.MinValue &&
                        lstRetNegMarks[x + 1].To > DateTime.MinValue)
                    {
                        // Two adjacent Runs ranges are joined when at most one code day between
                        // them is missing from the input; the first takes the second's end and a
                        // RunsNot for dtFirstNotRun is placed by the last later RunsNot (before it
                        // when that mark is later, after it otherwise) or appended when there is
                        // none.
                        bool bunch = true;
                        DateTime dtFirstNotRun = DateTime.MinValue;
                        int iMax = (lstRetNegMarks[x + 1].From - dtFm).Days;
                        for (int j = (lstRetNegMarks[x].To - dtFm).Days; j <= iMax; j++)
                            if (abFC[j] && !abSrc[j])
                            {
                                if (dtFirstNotRun > DateTime.MinValue)
                                {
                                    bunch = false;
                                    break;
                                }
                                else
                                {
                                    dtFirstNotRun = dtFm.AddDays(j);
                                }
                            }

                        if (bunch)
                        {
                            lstRetNegMarks[x].To = lstRetNegMarks[x + 1].To;
                            int iInsert = -1;
                            for (int k = x + 2; k < lstRetNegMarks.Count; k++)
                                if (lstRetNegMarks[k].Type == NegativeMarkType.RunsNot)
                                    iInsert = (lstRetNegMarks[k].From > dtFirstNotRun) ? k : k + 1;

                            NegativeMark nRunNot = new NegativeMark(NegativeMarkType.RunsNot, dtFirstNotRun);
                            if (iInsert < 0)
                                lstRetNegMarks.Add(nRunNot);
                            else
                                lstRetNegMarks.Insert(iInsert, nRunNot);

                            lstRetNegMarks.RemoveAt(x + 1);
                            x--;
                        }
                    }
                }
            }

            return lstRetNegMarks.ToArray();
        }

        static private void PridajPodretazec(bool ibaSpocitatDlzku, ref int celkovaDlzka, 
                                             ref StringBuilder sb, string retazec)
        {
            // The length is always added while the text is appended only when writing, so
            // measuring and writing go through the same steps.
            celkovaDlzka = celkovaDlzka + retazec.Length;
            if (!ibaSpocitatDlzku)
                sb.Append(retazec);
        }


        static private int BitmapStringLength(DateTime dtFm, bool[] abFC, IEnumerable<NegativeMark> aNegMarks, bool bJDF, string[] asCachedDates, bool writeFCs, bool writeRem)
        {
            // A null string puts CasKodyToString in count-only mode, so the returned length equals
            // that of the text it would write.
            string atr = null;
            return CasKodyToString(dtFm, abFC, aNegMarks, bJDF, asCachedDates, writeFCs, writeRem, ref atr);
        }

        static private int CasKodyToString(DateTime dtFm, bool[] abFC, IEnumerable<NegativeMark> aNegMarks, bool bJDF, string[] asCachedDates, bool writeFCs, bool writeRem, ref string bitmapaAkoString)
        {
            // A null bitmapaAkoString means count-only mode; otherwise the finished text is stored
            // into it at the end.
            bool ibaSpocitatDlzku = bitmapaAkoString == null;
            int retCelkovaDlzka = 0;
            StringBuilder sb = new StringBuilder();

            string sFC = "";
            // sFC is the RunsIn phrase followed by the codes, e.g. the RunsIn text, a space and
            // 12345; it stays empty when codes are not written, when there are none, or when all
            // nine are set.
            if (writeFCs)
                sFC = FixedCodesToString(abFC);

            if (writeRem)
            {
                List<NegativeMark> negMarks = new List<NegativeMark>(aNegMarks);

                // Outside JDF, marks of the same type are ordered by date; List.Sort is not
                // stable, so marks of different types that the comparer treats as equal may swap
                // places.
                if (!bJDF)
                    negMarks.Sort(delegate(NegativeMark n1, NegativeMark n2)
                    {
                        if (n2.Type != n1.Type)
                        {
                            // Runs marks go first, then RunsAlso marks, then the others.
                            if ((n2.Type == NegativeMarkType.Runs || n2.Type == NegativeMarkType.RunsAlso) && n1.Type != NegativeMarkType.Runs)
                                return 1;
                            else if (n1.Type == NegativeMarkType.Runs || n1.Type == NegativeMarkType.RunsAlso)
                                return -1;
                        }
                        else
                            return n1.From.CompareTo(n2.From);

                        return 0;
                    });

                for (int n = 0; n < negMarks.Count; n++)
                {
                    NegativeMark negMark = negMarks[n];

                    // Marks are separated by commas, a space is added where the type changes, and
                    // each type's keyword is written once per run of that type.
                    if (n > 0)
                        PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, ",");

                    NegativeMarkType aType = negMark.Type;

                    if (n > 0 && aType != negMarks[n - 1].Type)
                        PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, " ");


                    // The first mark writes its keyword unless it is a Runs mark after the code
                    // phrase, in which case its dates follow the codes directly; any other first
                    // type gets a comma and space appended to sFC, and that extra length is
                    // counted because sFC.Length is added at the end.
                    if ((n == 0 && sFC.Length > 0 && aType != NegativeMarkType.Runs) ||
                        (n == 0 && sFC.Length == 0) ||
                        (n > 0 && aType != negMarks[n - 1].Type))
                    {
                        if (n == 0 && sFC.Length > 0 && aType != NegativeMarkType.Runs)
                            sFC += ", ";

                        switch (aType)
                        {
                            case NegativeMarkType.Runs: PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, Resources.Runs); break;
                            case NegativeMarkType.RunsAlso: PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, Resources.RunsAlso); break;
                            case NegativeMarkType.RunsOnly: PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, Resources.RunsOnly); break;
                            case NegativeMarkType.RunsNot: PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, Resources.RunsNot); break;
                            case NegativeMarkType.RunsOddWeeks:
                            case NegativeMarkType.RunsOddWeeksFromTo:
                                PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, Resources.RunsOddWeeks);
                                break;
                            case NegativeMarkType.RunsEvenWeeks:
                            case NegativeMarkType.RunsEvenWeeksFromTo:
                                PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, Resources.RunsEvenWeeks);
                                break;
                        }
                    }



                    // The RunsOddWeeks and RunsEvenWeeks headers and RunsEveryNDayFromTo marks
                    // write no date here.
                    if (aType == NegativeMarkType.Runs ||
                        aType == NegativeMarkType.RunsAlso ||
                        aType == NegativeMarkType.RunsOnly ||
                        aType == NegativeMarkType.RunsNot ||
                        aType == NegativeMarkType.RunsOddWeeksFromTo ||
                        aType == NegativeMarkType.RunsEvenWeeksFromTo)
                    {
                        DateTime dtFrom = negMark.From;
                        DateTime dtTo = negMark.To;

                        // A single date is written for RunsOnly, for RunsAlso in JDF and for any
                        // mark whose To is not after From; other marks print as the From text, a
                        // start date, the To text and an end date.
                        if ((bJDF && aType == NegativeMarkType.RunsAlso) || aType == NegativeMarkType.RunsOnly || dtTo <= dtFrom)
                        {
                            int iStart = (dtFrom - dtFm).Days;

                            if (iStart >= 0 && iStart < asCachedDates.Length)
                            {
                                PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, " ");
                                PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, FormatDate(asCachedDates, iStart));
                            }
                        }
                        else
                        {
                            int iStart = (dtFrom - dtFm).Days;
                            int iEnd = (dtTo - dtFm).Days;
                            // A range starting before dtFm is clipped to offset 0 when it ends
                            // inside; offsets outside the cached span add no date text.
                            if (iStart < 0 && iEnd > 0) iStart = 0;
                            if (iStart >= 0 && iStart < asCachedDates.Length && iEnd >= 0 && iEnd < asCachedDates.Length)
                            {
                                PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, " ");
                                PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, Resources.From);
                                PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, " ");
                                PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, FormatDate(asCachedDates, iStart));

                                PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, " ");
                                PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, Resources.To);
                                PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, " ");
                                PridajPodretazec(ibaSpocitatDlzku, ref retCelkovaDlzka, ref sb, FormatDate(asCachedDates, iEnd));
                            }
                        }
                    }
                }
            }

            // sFC goes in front of the marks, so its length, including any appended comma, is
            // added once to the total.
            retCelkovaDlzka += sFC.Length;

            if (!ibaSpocitatDlzku)
                bitmapaAkoString = sFC + sb.ToString();

            return retCelkovaDlzka;
        }

        /// <summary>
        /// Index 0 is empty so that month numbers 1 to 12 index directly.
        /// </summary>
        static private readonly string[] romanNumerals = new string[] { "", "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X", "XI", "XII" };

        static private string FormatDate(string[] asCachedDates, int iDayInd)
        {
            return asCachedDates[iDayInd];
        }

        static private string FormatDate(DateTime dt, bool bMonthAsRomanNumeral)
        {
            // E.g. 5 March gives 5.3., or 5.III. with roman months.
            StringBuilder sb = new StringBuilder(8);
            sb.Append(dt.Day);
            sb.Append(".");

            if (bMonthAsRomanNumeral)
                sb.Append(romanNumerals[dt.Month]);
            else
                sb.Append(dt.Month);

            sb.Append(".");
            return sb.ToString();
        }

        static private string FixedCodesToString(bool[] aFC)
        {
            return FixedCodesToString(aFC, true);
        }

        static private string FixedCodesToString(bool[] aFC, bool bFull)
        {
            // Codes are listed in enum order, e.g. Monday to Friday give 12345; with bFull the
            // RunsIn text and a space go in front, and the result is empty for no codes or all
            // nine.
            StringBuilder sb = new StringBuilder();
            int countOfFC = 0;

            if (aFC != null)
                for (int i = 0; i < 9; i++)
                    if (aFC[i])
                    {
                        countOfFC++;
                        sb.Append(FixedCodeToChar(i));
                    }

            if (bFull) sb.Insert(0, Resources.RunsIn + " ");
            return (countOfFC > 0 && countOfFC < 9) ? sb.ToString() : "";
        }

        static private FixedCodes CharToFixedCode(char c)
        {
            // Reverse of FixedCodeToChar over the nine codes; any other character throws
            // InvalidCastException, which the public CasKodyToString catches.
            foreach (FixedCodes f in Enum.GetValues(typeof(FixedCodes)))
                if (FixedCodeToChar(f) == c)
                    return f;

            throw new InvalidCastException("Nemozno pretypovat na FixedCodes!");
        }

        static private char FixedCodeToChar(int iFC)
        {
            // The enum values are the array slots used throughout.
            return FixedCodeToChar((FixedCodes)iFC);
        }

        static private char FixedCodeToChar(FixedCodes fc)
        {
            switch (fc)
            {
                case FixedCodes.WorkDays: return 'X';
                case FixedCodes.Holidays: return '+';
                case FixedCodes.Monday: return '1';
                case FixedCodes.Tuesday: return '2';
                case FixedCodes.Wednesday: return '3';
                case FixedCodes.Thursday: return '4';
                case FixedCodes.Friday: return '5';
                case FixedCodes.Saturday: return '6';
                case FixedCodes.Sunday: return '7';
                default: return '\0';
            }
        }

        static private bool IsHoliday(DateTime dt, IReadonlySortedSet<DateTime> bmpHolidays)
        {
            // Sunday always counts; other days count only when bmpHolidays is given and contains
            // them.
            return dt.DayOfWeek == DayOfWeek.Sunday || (bmpHolidays != null && bmpHolidays.Contains(dt));
        }

        static private string[] GetCachedDays(DateTime dtFm, DateTime dtTo, bool bMonthAsRomanNumeral)
        {
            // Entry i holds the text for dtFm plus i days, matching the offsets used for all day
            // arrays.
            string[] asCachedDates = new string[(dtTo - dtFm).Days + 1]; 
            int i = 0;
            for (DateTime dt = dtFm; dt <= dtTo; dt = dt.AddDays(1), i++)
                asCachedDates[i] = GalsaRa.FormatDate(dt, bMonthAsRomanNumeral);

            return asCachedDates;
        }

        /// <summary>
        /// Záznam spojujúci pevné kódy (reprezentujúci rozsah dátumov) a negatívne značky (reprezentujúce negáciu pevných kódov pre daný rozsah dátumov)
        /// </summary>
        private class NegMarkStruct
        {
            public NegMarkStruct(bool[] abFC, NegativeMark[] lstNegMarks)
            {
                // FC is null for the baseline candidate without codes, and FixedCodesToString then
                // gives an empty string.
                FC = abFC;
                NegMarks = lstNegMarks;
            }

            /// <summary>
            /// Negatívne značky obdobia
            /// </summary>
            public NegativeMark[] NegMarks { get; private set; }

            /// <summary>
            /// Pevné kódy reprezentujúce rozsah dátumov zadaný negatívnou značkou
            /// </summary>
            public bool[] FC { get; private set; }
        }

        /// <summary>
        /// A mark whose To is MinValue, or any To not after From, stands for the single day From;
        /// its fields are public and the merge steps change them in place.
        /// </summary>
        public class NegativeMark : IEquatable<NegativeMark>
        {
            public NegativeMark(NegativeMarkType type, DateTime dt) : this(type, dt, DateTime.MinValue) {}

            public NegativeMark(NegativeMarkType type, DateTime dtFrom, DateTime dtTo)
            {
                Type = type;
                From = dtFrom;
                To = dtTo;
            }

            public bool Equals(NegativeMark other)
            {
                return Type == other.Type && From == other.From && To == other.To;
            }

            /// <summary>
            /// Single-day marks give a one-day range, which GetBitmap uses to test overlap with the
            /// interval.
            /// </summary>
            public DateRange DateRange
            {
                get
                {
                    if (To > From)
                        return new DateRange(From, To);
                    else
                        return new DateRange(From, From);
                }
            }

            /// <summary>
            /// Typ negatívnej značky
            /// </summary>
            public NegativeMarkType Type;

            /// <summary>
            /// Lavé ohraničenie rozsahu dátumov negatívnej značky
            /// </summary>
            public DateTime From;

            /// <summary>
            /// Pravé ohraničenie rozsahu dátumov negatívnej značky
            /// </summary>
            public DateTime To;

        };


        /// <summary>
        /// Typ negatívnej značky
        /// </summary>
        public enum NegativeMarkType
        {
            /// <summary>
            /// Daný rozsah dátumov sa má prevádzkovať, ak nie je vymedzený pevnými kódmi
            /// </summary>
            Runs = 1,

            /// <summary>
            /// Pevný kód má byť aj v danom rozsahu dátumov, ak nie je vymedzený iným pevným kódom
            /// </summary>
            RunsAlso = 2,

            /// <summary>
            /// Daný rozsah dátumov sa má prevádzkovať vždy, aj ak je vymedzený pevnými kódmi
            /// </summary>
            RunsOnly = 3,

            /// <summary>
            /// Daný rozsah dátumov sa nemá prevádzkovať, ak nie je vymedzený pevnými kódmi
            /// </summary>
            RunsNot = 4,

            /// <summary>
            /// Každý nepárny týždeň sa prevádzkuje
            /// </summary>
            RunsOddWeeks = 5,

            /// <summary>
            /// Každý párny týždeň sa prevádzkuje
            /// </summary>
            RunsEvenWeeks = 6,

            /// <summary>
            /// Od rozsahu dátumov sa prevádzkuje každý nepárny týždeň
            /// </summary>
            RunsOddWeeksFromTo = 7,

            /// <summary>
            /// Od rozsahu dátumov sa prevádzkuje každý párny týždeň
            /// </summary>
            RunsEvenWeeksFromTo = 8,

            /// <summary>
            /// Marks one every-N-day range built by GetNegMarksRunsEveryNDay; CasKodyToString
            /// writes neither a keyword nor a date for it, so only GetShortestRunsEveryNDayRemark
            /// renders it.
            /// </summary>
            RunsEveryNDayFromTo = 9
        };
    }
}
