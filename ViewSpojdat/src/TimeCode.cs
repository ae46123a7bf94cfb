/*
 * Works out on which days of a period a scheduled service runs, from a weekday mask and a list of
 * dated rule records, and counts those days. GetBMs is the entry point. It builds one flag per day
 * and applies the records in fixed passes by rule type. It then filters the days by weekday and
 * public-holiday flags and finally forces the extra days on. The helpers place a record's month
 * and day into the period's years, look up the caller's per-day holiday list and give ISO 8601
 * week numbers for the odd and even week rules.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using GalsaRa;

public class TimeCode
{
  public TimeCode()
  {
  }


  /// <summary>
  /// DateTime.MinValue (year 1) fails this test, and GetBMs uses that to mark an absent or
  /// impossible date.
  /// </summary>
  private static bool IsDateValid(DateTime dt) 
  {
    return dt.Year >= 1900;
  }


  /// <summary>
  /// When the full date misses, the date is matched by month and day alone, so a record from any
  /// year can fall in the period. For a period from Dec 1 to Jan 31, mmi is 12 and mmx is 1, so the
  /// wrapped branch runs, and Jan 15 of any year matches through mm == mmx and 15 &lt;= 31.
  /// </summary>
  private static bool IsDateInRange(DateTime date, DateTime dateMin, DateTime dateMax)
  {
    if (date >= dateMin && date <= dateMax) return true;

    int mm  = date.Month;
    int mmi = dateMin.Month;
    int mmx = dateMax.Month;
    int mday  = date.Day;
    int mdayi = dateMin.Day;
    int mdayx = dateMax.Day;

    if (mmi < mmx)
    {
      if ((mm > mmi && mm < mmx) || (mm == mmi && mday >= mdayi) || (mm == mmx && mday <= mdayx)) return true;
    }
    else if (mmi > mmx)
    {
      if ((mm > mmi || mm < mmx) || (mm == mmi && mday >= mdayi) || (mm == mmx && mday <= mdayx)) return true;
    }
    else
    {
      if (mm == mmi && mday >= mdayi && mday <= mdayx) return true;
    }
    return false;
  }


  /// <summary>
  /// Tries the date as given, then moved into the year of dateMin, then into the year of dateMax.
  /// It returns true at the first try that lies inside the period and leaves date set to it, so Mar
  /// 3 2019 with a period in 2024 becomes Mar 3 2024.
  /// </summary>
  private static bool FitYearToRange(ref DateTime date, DateTime dateMin, DateTime dateMax)
  {
    int y = date.Year;

    if (date >= dateMin && date <= dateMax) return true;
    // A year that lacks the day (Feb 29 outside a leap year) is not tried.
    if (HasDay(dateMin.Year, date)) date = new DateTime(dateMin.Year, date.Month, date.Day);
    if (date >= dateMin && date <= dateMax) return true;
    if (HasDay(dateMax.Year, date)) date = new DateTime(dateMax.Year, date.Month, date.Day);
    if (date >= dateMin && date <= dateMax) return true;
    // On failure the original year is put back, so callers still see the record's own year.
    date = new DateTime(y, date.Month, date.Day);
    return false;
  }


  private static bool HasDay(int year, DateTime date)
  {
    return date.Day <= DateTime.DaysInMonth(year, date.Month);
  }


  /// <summary>
  /// Reads the caller's holiday flag by the date's day offset from dateFrom; dates before dateFrom
  /// or past the end of the list count as not public.
  /// </summary>
  private static bool IsPublicDay(DateTime dateFrom, List<bool> holidays, DateTime date)
  {
    if (date < dateFrom || date >= dateFrom.AddDays(holidays.Count)) return false;

    TimeSpan ts = date - dateFrom;
    return holidays[ts.Days];
  }


  public static bool IsLeapYear(int year)
  {
    return ((year % 4) == 0 && ((year % 100) != 0 || (year % 400) == 0));
  }


  /// <summary>
  /// Returns the ISO 8601 week number: weeks start on Monday and week 1 holds the year's first
  /// Thursday. Only the number comes back, so Jan 1 2021 yields 53 without saying that the week
  /// belongs to 2020.
  /// </summary>
  public static int GetWeekOfYear(DateTime dt)
  {
    int y = dt.Year;
    int m = dt.Month;
    int d = dt.Day;
    int iFirstDayThird = 4;
    int week = 0;
    
    // Days before the first of each month in a common year; the leap day is added next for months
    // after February.
    int[] mnDayOfYear = { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334 };

    int returnYear;
    int doy = d + mnDayOfYear[m - 1];
    if (IsLeapYear(y) && (m > 2)) doy++;

    int yy = (y - 1) % 100;
    int c  = (y - 1) - yy;
    int g  = yy + yy / 4;
    // Weekday of Jan 1 from the prior year's century and year within the century, 1 for Monday to
    // 7 for Sunday. For 2021: yy is 20, c is 2000, g is 25, and (0 + 25) % 7 = 4, giving 5, a
    // Friday.
    int jan1Weekday = 1 + ((((c / 100) % 4) * 5) + g) % 7;

    int h = doy + (jan1Weekday - 1);

    // Weekday of dt on the same 1 to 7 scale, counted on from Jan 1.
    int weekday = 1 + ((h - 1) % 7);

    // Early January days before the first Monday belong to the last week of the prior year when
    // Jan 1 falls Friday to Sunday. That week is 53 if Jan 1 is a Friday, or a Saturday after a
    // leap year.
    if (doy <= (8 - jan1Weekday) && jan1Weekday > iFirstDayThird)
    {
      returnYear = y - 1;
      if (jan1Weekday == (iFirstDayThird + 1) || (jan1Weekday == (iFirstDayThird + 2) && IsLeapYear(y - 1)))
        week = 53;
      else
        week = 52;
    }
    else
      returnYear = y;

    if (returnYear == y)
    {
      int yearLength;
      if (IsLeapYear(y))
        yearLength = 366;
      else
        yearLength = 365;

      // Days whose week's Thursday falls in the next year go to that year's week 1: Dec 30 2024 is
      // a Monday (weekday 1) with doy 365 of 366, and 1 < 3.
      if ((yearLength - doy) < (4 - weekday))
      {
        returnYear = y + 1;
        week = 1;
      }
    }

    if (returnYear == y)
    {
      // Counts days from the Monday on or before Jan 1 to the end of dt's week. When Jan 1 is
      // Friday to Sunday, that first partial week belongs to the old year, so one is taken off.
      // For Jan 4 2021: 4 + 6 + 4 = 14, 14 / 7 = 2, minus 1 gives week 1.
      int j = doy + (7 - weekday) + (jan1Weekday - 1);
      week = j / 7;
      if (jan1Weekday > iFirstDayThird)
        week -= 1;
    }

    return week;
  }

  /// <summary>
  /// One rule record: its type and a date span. ONLY and ALSO use DateFrom alone, and the plain odd
  /// and even week rules use neither date. Elsewhere a DateTo before 1900 or before DateFrom is
  /// read as DateFrom.
  /// </summary>
  public struct TC_REC
  {
    public TimeCode.TCTC type;
    public DateTime DateFrom;
    public DateTime DateTo;

    public TC_REC(TimeCode.TCTC _type, DateTime _DateFrom, DateTime _DateTo)
    {
      type   = _type;
      DateFrom = _DateFrom;
      DateTo   = _DateTo;
    }
  }
  /// <summary>
  /// GetBMs applies these types in the order ONLY, RUNS, ODDWEEKS, EVENWEEKS, ODDWEEKS_FROMTO,
  /// EVENWEEKS_FROMTO, RUNSNOT, ALSO, not in order of value.
  /// </summary>
  public enum TCTC
  {
    TCTC_RUNS = 1,
    TCTC_RUNS_ALSO = 2,
    TCTC_RUNS_ONLY = 3,
    TCTC_RUNSNOT = 4,
    TCTC_RUNS_ODDWEEKS = 5,
    TCTC_RUNS_EVENWEEKS = 6,
    TCTC_RUNS_ODDWEEKS_FROMTO = 7,
    TCTC_RUNS_EVENWEEKS_FROMTO = 8
  }

  //week days of train 
  public enum TCHC
  {
    /// <summary>
    /// Bits of the WeekDays mask of GetBMs; bit k sets checkDays[k], where 0 to 6 are Monday to
    /// Sunday.
    /// </summary>
    TCHC_HC1 = 1,
    TCHC_HC2 = 2,
    TCHC_HC3 = 4,
    TCHC_HC4 = 8,
    TCHC_HC5 = 16,
    TCHC_HC6 = 32,
    TCHC_HC7 = 64,
    TCHC_HCX = 128, //not on business holidays
    TCHC_HCH = 256  //business holidays
  }

  /// <summary>
  /// Fills days with one flag per day for DayCount days from dateFrom and returns how many are set;
  /// holidays is indexed by the same day offset.
  /// </summary>
  public static int GetBMs(DateTime dateFrom, int DayCount, List<bool> holidays, int WeekDays, List<TC_REC> tcs, out List<bool> days)
  {
    days = new List<bool>();
    
    DateTime dateTo = dateFrom.AddDays(DayCount - 1);
    // A DayCount of zero or less puts dateTo before dateFrom, so days stays empty and 0 is
    // returned.
    if (!IsDateValid(dateFrom) || !IsDateValid(dateTo) || (dateFrom > dateTo)) return 0;

    TimeSpan ts;
    TimeSpan dayShortStep = new TimeSpan(1, 0, 0, 0);
    // Six hours of slack, used only by the bounded odd and even week rules when comparing days
    // against the record span.
    TimeSpan dayLongStep = new TimeSpan(0, 6, 0, 0);
    List<bool> EnableVarDates = new List<bool>(DayCount);


    for (int i = 0; i < DayCount; i++)
    {
      days.Add(true);
      EnableVarDates.Add(false);
    }

    // With no records every day starts running, and only the weekday mask below can clear it.
    if (tcs.Count > 0)
    {   
		//handle Sunday as public holidays
        for (int i = 0; i < holidays.Count; i++)
        {
          DateTime dt = dateFrom.AddDays(i);
          // This writes into the caller's list, so the Sunday flags remain set after the call.
          if (dt.DayOfWeek == DayOfWeek.Sunday) holidays[i] = true;
        }

      bool run = false;
      for (int i = 0; i < days.Count; i++) days[i] = false;

      // Each pass over tcs handles only records of type tctc; after the last record, tctc moves to
      // the next type and i is reset.
      TCTC tctc = TCTC.TCTC_RUNS_ONLY;

      for (int i = 0; i < tcs.Count; i++)
      {
        TC_REC tc = tcs[i];
        // Time of day is dropped so that span comparisons and day offsets work on whole dates.
        if (IsDateValid(tc.DateFrom)) tc.DateFrom = new DateTime(tc.DateFrom.Year, tc.DateFrom.Month, tc.DateFrom.Day);
        if (IsDateValid(tc.DateTo)) tc.DateTo = new DateTime(tc.DateTo.Year, tc.DateTo.Month, tc.DateTo.Day);

        if (tc.type == tctc)
        {
          switch (tctc)
          {
            case TCTC.TCTC_RUNS_ONLY: //run only
              // Only records name one day by DateFrom. A day that lies outside the period in the
              // period's first year is placed in the year of dateTo. A Feb 29 that the year of
              // dateFrom lacks goes to the year of dateTo, and one that year lacks is no day of
              // the period.
              int yRO = HasDay(dateFrom.Year, tc.DateFrom) ? dateFrom.Year : dateTo.Year;
              DateTime dtRO = HasDay(yRO, tc.DateFrom) ? new DateTime(yRO, tc.DateFrom.Month, tc.DateFrom.Day) : DateTime.MinValue;
              if (IsDateValid(dtRO) && IsDateInRange(dtRO, dateFrom, dateTo) && (dtRO >= dateFrom || HasDay(dateTo.Year, dtRO)))
              {
                if (dtRO < dateFrom) dtRO = new DateTime(dateTo.Year, dtRO.Month, dtRO.Day);
                ts = dtRO - dateFrom;
                days[ts.Days] = true;
              }
              run = true;
              break;
            case TCTC.TCTC_RUNS: //run
              DateTime dtRF = tc.DateFrom;
              DateTime dtRT = tc.DateTo;
              // A missing or reversed end makes a one-day span.
              if (!IsDateValid(dtRT) || (dtRT < dtRF)) dtRT = dtRF;
              // Each end is placed into a year of the period on its own; any overlap with the
              // period is then clipped and marked as running.
              FitYearToRange(ref dtRF, dateFrom, dateTo);
              FitYearToRange(ref dtRT, dateFrom, dateTo);
              if (dtRF <= dateTo && dtRT >= dateFrom)
              {
                if (dtRF < dateFrom) dtRF = dateFrom;
                if (dtRT > dateTo) dtRT = dateTo;
                ts = dtRT - dateFrom;
                int iRT = ts.Days;
                ts = dtRF - dateFrom;
                for (int j = ts.Days; j <= iRT; j++) days[j] = true;
              }
              run = true;
              break;
            // Week rules only clear days, so they narrow what the ONLY and RUNS passes left, and
            // several records of these types intersect.
            case TCTC.TCTC_RUNS_ODDWEEKS_FROMTO: //odd week
            case TCTC.TCTC_RUNS_EVENWEEKS_FROMTO: //even week
            case TCTC.TCTC_RUNS_ODDWEEKS:
            case TCTC.TCTC_RUNS_EVENWEEKS:
              DateTime dtWOFrom = dateFrom;
              DateTime dtWOTo = dateTo;

              if (tctc == TCTC.TCTC_RUNS_ODDWEEKS_FROMTO || tctc == TCTC.TCTC_RUNS_EVENWEEKS_FROMTO)
              {
                dtWOFrom = tc.DateFrom;
                dtWOTo = tc.DateTo;
                if (!IsDateValid(dtWOTo) || (dtWOTo < dtWOFrom)) dtWOTo = dtWOFrom;

                int n = 0;
                for (DateTime dt = dateFrom; dt <= dateTo; dt += dayShortStep)
                {
                  // Days lying more than six hours before the record start or after its end are
                  // cleared before the parity test.
                  if (dt + dayLongStep < dtWOFrom || dt - dayLongStep > dtWOTo)
                    days[n] = false;
                  n++;
                }
              }
 
              int i2 = 0;
              for (DateTime dt = dateFrom; dt <= dateTo; dt += dayShortStep)
              {
                if (tctc == TCTC.TCTC_RUNS_ODDWEEKS || tctc == TCTC.TCTC_RUNS_ODDWEEKS_FROMTO)
                {
                  // Odd rules keep odd ISO weeks, so week 53 counts as odd.
                  if ((GetWeekOfYear(dt) % 2) == 0)
                    days[i2] = false;
                }
                else
                {
                  if ((GetWeekOfYear(dt) % 2) != 0)
                    days[i2] = false;
                }
                i2++;
              }
              break;
            // Clears the span after the same year placement and clipping as RUNS.
            case TCTC.TCTC_RUNSNOT: //exclude
              DateTime dtFN = tc.DateFrom;
              DateTime dtTN = tc.DateTo;
              if (!IsDateValid(dtTN) || (dtTN < dtFN)) dtTN = dtFN;
              FitYearToRange(ref dtFN, dateFrom, dateTo);
              FitYearToRange(ref dtTN, dateFrom, dateTo);
              if (dtFN <= dateTo && dtTN >= dateFrom)
              {
                if (dtFN < dateFrom) dtFN = dateFrom;
                if (dtTN > dateTo) dtTN = dateTo;
                ts = dtTN - dateFrom;
                int iTN = ts.Days;
                ts = dtFN - dateFrom;
                for (int j = ts.Days; j <= iTN; j++) days[j] = false;
              }
              break;
            case TCTC.TCTC_RUNS_ALSO: //also
              DateTime dtAV = tc.DateFrom;
              // Extra days are only flagged here and are applied after the weekday filter, so they
              // run even on days the mask excludes.
              if (FitYearToRange(ref dtAV, dateFrom, dateTo))
              {
                ts = dtAV - dateFrom;
                int nn = ts.Days;
                EnableVarDates[nn] = true;
              }
              break;
          }
        }
  
        if (i == tcs.Count - 1) //last iteration from array
        {
          if (tctc == TCTC.TCTC_RUNS && !run)
          {
            // If no ONLY or RUNS record was seen, days is still all false here, and inverting it
            // makes every day run before the week and exclusion passes.
            for (int j = 0; j < days.Count; j++) days[j] = !days[j];
          }
          if (tctc == TCTC.TCTC_RUNS_ALSO)
            break;

          bool iterate = false;
          switch (tctc)
          {
            case TCTC.TCTC_RUNS_ONLY:
              // When the last record is itself RUNS_ONLY, setting i past the end stops all later
              // passes, so only those dates stand.
              if (tc.type == tctc)
                iterate = true;
              tctc = TCTC.TCTC_RUNS;
              break;
            case TCTC.TCTC_RUNS:
              tctc = TCTC.TCTC_RUNS_ODDWEEKS;
              break;
            case TCTC.TCTC_RUNS_ODDWEEKS:
              tctc = TCTC.TCTC_RUNS_EVENWEEKS;
              break;
            case TCTC.TCTC_RUNS_EVENWEEKS:
              tctc = TCTC.TCTC_RUNS_ODDWEEKS_FROMTO;
              break;
            case TCTC.TCTC_RUNS_ODDWEEKS_FROMTO:
              tctc = TCTC.TCTC_RUNS_EVENWEEKS_FROMTO;
              break;
            case TCTC.TCTC_RUNS_EVENWEEKS_FROMTO:
              tctc = TCTC.TCTC_RUNSNOT;
              break;
            case TCTC.TCTC_RUNSNOT:
              tctc = TCTC.TCTC_RUNS_ALSO;
              break;
          }

          // i = -1 becomes 0 after the loop increment, which restarts the scan for the next type.
          if (iterate)
            i = tcs.Count;
          else
            i = -1;
        }
      }
    }

    //day of week
    bool[] checkDays = new bool[] { false, false, false, false, false, false, false, false, false };
    bool EnableCheckDays = false;
    for (int i = 0; i < 9; i++)
    {
      // Bits above 256 are ignored; any set bit turns the filter on, and a zero mask keeps every
      // day.
      if ((WeekDays & (1 << i)) != 0)
      {
        EnableCheckDays = true;
        switch (1 << i)
        {
          case (int)TCHC.TCHC_HC1:
            checkDays[0] = true;
            break;
          case (int)TCHC.TCHC_HC2:
            checkDays[1] = true;
            break;
          case (int)TCHC.TCHC_HC3:
            checkDays[2] = true;
            break;
          case (int)TCHC.TCHC_HC4:
            checkDays[3] = true;
            break;
          case (int)TCHC.TCHC_HC5:
            checkDays[4] = true;
            break;
          case (int)TCHC.TCHC_HC6:
            checkDays[5] = true;
            break;
          case (int)TCHC.TCHC_HC7:
            checkDays[6] = true;
            break;
          case (int)TCHC.TCHC_HCX:
            checkDays[7] = true;
            break;
          case (int)TCHC.TCHC_HCH:
            checkDays[8] = true;
            break;
        }
      }
    }

    if (EnableCheckDays)
    {
      // Maps DayOfWeek, where Sunday is 0, to 0 for Monday through 6 for Sunday, matching
      // checkDays.
      int i = (int)dateFrom.DayOfWeek - 1;
      if (i < 0) i = 6; //sunday

      int n = 0;
      for (DateTime dt = dateFrom; dt <= dateTo; dt += dayShortStep)
      {
        switch (i)
        {
          case 0: case 1: case 2: case 3: case 4: //Monday - Friday
            if (!checkDays[i])
            {
              // A weekday outside the mask still runs under HCX unless it is a public day and HCH
              // is not set; under HCH alone it runs only on public days.
              if (checkDays[7]) //HCX
              {
                if (!checkDays[8] && IsPublicDay(dateFrom, holidays, dt)) days[n] = false; //HCX not HCH
              }
              else if (checkDays[8])  //HCH
              {
                if (!IsPublicDay(dateFrom, holidays, dt)) days[n] = false;
              }
              else
                days[n] = false;
            }
            break;
          case 5: //Saturday
            if (!checkDays[i])
            {
              // On Saturday, HCX does not add the day: it runs only if HCH is set and the day is
              // public.
              if (checkDays[7]) //HCX
              {
                if (!(checkDays[8] && IsPublicDay(dateFrom, holidays, dt))) days[n] = false;
              }
              else if (checkDays[8])  //HCH
              {
                if (!IsPublicDay(dateFrom, holidays, dt)) days[n] = false;
              }
              else
                days[n] = false;
            }
            break;
          case 6: //Sunday
            // The holiday list is not read here: HCH alone keeps every Sunday.
            if (!checkDays[i] && !checkDays[8]) days[n] = false; //add sunday only if trains runs on sunday or maybe public holiday
            break;
        }
        i++;
        if (i > 6) i = 0; //sunday
        n++;
      }
    }

    int nBMs = 0;
    for (int i = 0; i < days.Count; i++)
    {
      // The count is taken after the extra days are applied, so it equals the number of true
      // entries in days.
      if (EnableVarDates[i]) days[i] = true;
      if (days[i]) nBMs++;
    }

    return nBMs;
  }

};
