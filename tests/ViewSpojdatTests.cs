/*
 * Tests for a WinForms viewer of timetable batches and its calendar control, plus its time-code
 * and JDF helpers. The form test points Form1 at a sample batch through the FldrJDF registry value
 * and reads named controls. The calendar tests build a CalendarGrid directly and read cells of its
 * SourceGrid. DayCells and Days turn cells and dates into day numbers so the two sides of an
 * assertion compare. Time codes are run over January 2024, in which 1.1. and 6.1. are flagged as
 * holidays.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalendarGrid;
using ViewSpojdat;
using Xunit;

namespace Tests
{
    public class ViewSpojdatTests
    {
        /// <summary>
        /// The path is resolved against the test assembly's base directory, so the data folder has
        /// to sit beside the test binaries.
        /// </summary>
        internal static readonly string Batch = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "batch");
        static DateTime D(int month, int day) { return new DateTime(2024, month, day); }

        static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches nested controls too. Single fails the test unless exactly one control of
            // the type has the name.
            return parent.Controls.Find(name, true).OfType<T>().Single();
        }

        // The day cells of a calendar (not its headers, week numbers or blanks), week by week.
        static List<SourceGrid.Cells.Cell> DayCells(SourceGrid.Grid grid)
        {
            // Column 0 holds the day names and is skipped. An int value and a back colour other
            // than SystemColors.Control mark a day cell.
            var cells = new List<SourceGrid.Cells.Cell>();
            for (int c = 1; c < grid.ColumnsCount; c++)
                for (int r = 0; r < grid.Rows.Count; r++)
                    if (grid[r, c] != null && grid[r, c].Value is int && grid[r, c].View.BackColor != SystemColors.Control)
                        cells.Add(grid[r, c]);
            return cells;
        }

        static int[] Days(IEnumerable<SourceGrid.Cells.Cell> cells) { return cells.Select(c => (int)c.Value).ToArray(); }
        static int[] Days(IEnumerable<DateTime> dates) { return dates.Select(d => d.Day).ToArray(); }

        [Fact]
        public void FormShowsTheTripsOfTheLastBatch()
        {
            // The value is written before Form1 is built, so the form opens on this batch.
            Application.UserAppDataRegistry.SetValue("FldrJDF", Batch);
            using (var form = new Form1())
            {
                var trips = Find<ListBox>(form, "lstConns");
                Assert.Equal(new[] { "100001/1", "100001/2" }, trips.Items.Cast<string>());
                // The first trip is selected at start, and the dates, group title and note show
                // its data.
                Assert.Equal(0, trips.SelectedIndex);
                Assert.Equal(D(1, 1).ToShortDateString(), Find<TextBox>(form, "tbFm").Text);
                Assert.Equal(D(3, 31).ToShortDateString(), Find<TextBox>(form, "tbTo").Text);
                Assert.Equal("Linka: 100001", Find<GroupBox>(form, "groupBox2").Text);
                var note = Find<ListBox>(form, "lbPoznamky");
                Assert.Equal("ide v X, nejde 14.2., ide tiež 2.3.", note.Items[0]);

                var grid = form.Controls.Find("grid", true).OfType<SourceGrid.Grid>().Single();
                // The day names come from the Slovak DateTimeFormatInfo in Form1's resources.
                Assert.Equal("pondelok", grid[3, 0].Value);
                // Following the note, a day runs if it is a weekday other than a holiday or 14.2.,
                // and Saturday 2.3. also runs.
                var holidays = new[] { D(1, 1), D(1, 6), D(3, 29) };
                var all = new KalendarNamespace.DateRange(D(1, 1), D(3, 31)).ToList();
                // Every day from 1.1. to 31.3. has exactly one cell.
                Assert.Equal(all.Count, DayCells(grid).Count);
                var running = all.Where(d => d == D(3, 2) || d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday && !holidays.Contains(d) && d != D(2, 14));
                Assert.Equal(Days(running), Days(DayCells(grid).Where(c => c.View.BackColor == Color.GreenYellow)));
                // Sundays and holidays are shown in bold.
                var bold = all.Where(d => d.DayOfWeek == DayOfWeek.Sunday || holidays.Contains(d));
                Assert.Equal(Days(bold), Days(DayCells(grid).Where(c => c.View.Font != null && c.View.Font.Bold)));

                // Selecting the second trip reloads the note and the calendar; that trip runs only
                // on Saturdays.
                trips.SelectedIndex = 1;
                Assert.Equal("ide v 6", note.Items.Cast<string>().Single());
                Assert.Equal(Days(all.Where(d => d.DayOfWeek == DayOfWeek.Saturday)), Days(DayCells(grid).Where(c => c.View.BackColor == Color.GreenYellow)));
            }

            // A batch without lines opens with an empty list.
            Application.UserAppDataRegistry.SetValue("FldrJDF", Path.Combine(Batch, "..", "empty"));
            using (var form = new Form1())
                Assert.Empty(Find<ListBox>(form, "lstConns").Items);
        }

        [Fact]
        public void CalendarLaysOutMonthsWeeksAndItems()
        {
            // The sk-SK format gives Slovak names and weeks starting on Monday.
            using (var calendar = new CalendarGrid.CalendarGrid { Width = 400, DateTimeFormatInfo = new CultureInfo("sk-SK").DateTimeFormat })
            {
                var grid = calendar.Controls.OfType<SourceGrid.Grid>().Single();
                // Added out of order: LoadCalendar finds each item only when the list is sorted.
                calendar.AddCalendarItem(new CalendarGridItem(D(2, 20)) { BackColor = Color.Red });
                calendar.AddCalendarItem(new CalendarGridItem(D(1, 3)) { BackColor = Color.Yellow, ForeColor = Color.Blue, ToolTipText = "tip" });
                calendar.AddCalendarItem(new CalendarGridItem(D(3, 1)));
                calendar.AddCalendarItem(new CalendarGridItem(D(2, 15)) { Bold = true });
                // The items take effect only once LoadCalendar builds the grid.
                calendar.LoadCalendar();

                // Two months a band (width 400): Jan in columns 1-5, Feb in 6-10; March in a second band.
                Assert.Equal(20, grid.Rows.Count);
                // Row 0 holds the year across the band's ten day columns, row 1 the months, row 2
                // the week numbers, and rows 3 to 9 Monday to Sunday. 1.2.2024 falls in week 5.
                Assert.Equal(2024, grid[0, 1].Value);
                Assert.Equal(10, grid[0, 1].ColumnSpan);
                Assert.Same(grid[0, 1], grid[0, 10]);
                Assert.Equal("január", grid[1, 1].Value);
                Assert.Equal(5, grid[1, 1].ColumnSpan);
                Assert.Equal("február", grid[1, 6].Value);
                Assert.Equal(3, grid[0, 0].RowSpan);
                Assert.Equal("pondelok", grid[3, 0].Value);
                Assert.Equal("nedeľa", grid[9, 0].Value);
                Assert.Equal(1, grid[2, 1].Value);
                Assert.Equal(5, grid[2, 6].Value);
                Assert.Equal(new object[] { 1, 2, 3, 4, 5, 6, 7 }, Enumerable.Range(3, 7).Select(r => grid[r, 1].Value));
                // February starts on a Thursday, so its first column leaves Monday to Wednesday
                // blank.
                Assert.Equal(new object[] { "", "", "", 1, 2, 3, 4 }, Enumerable.Range(3, 7).Select(r => grid[r, 6].Value));

                // Wednesday 3.1. of week 1 sits at row 5, column 1, with the item's colours and
                // tooltip. Bold was not set.
                Assert.Equal(Color.Yellow, grid[5, 1].View.BackColor);
                Assert.Equal(Color.Blue, grid[5, 1].View.ForeColor);
                Assert.Equal("tip", grid[5, 1].ToolTipText);
                Assert.False(grid[5, 1].View.Font != null && grid[5, 1].View.Font.Bold);
                // Thursday 15.2. is in week 7, the third February column.
                Assert.Equal(15, grid[6, 8].Value);
                Assert.True(grid[6, 8].View.Font.Bold);
                // Tuesday 20.2. is red, and the next day is not.
                Assert.Equal(Color.Red, grid[4, 9].View.BackColor);
                Assert.NotEqual(Color.Red, grid[5, 9].View.BackColor);

                // The second band starts at row 10. Friday 1.3. is in week 9, row 17. An item
                // without colours shows DeepSkyBlue.
                Assert.Equal(2024, grid[10, 1].Value);
                Assert.Equal("marec", grid[11, 1].Value);
                Assert.Equal(9, grid[12, 1].Value);
                Assert.Equal(1, grid[17, 1].Value);
                Assert.Equal(Color.DeepSkyBlue, grid[17, 1].View.BackColor);

                // After Clear only 30.4. is loaded, so one month is laid out. April 2024 spans
                // five weeks, giving five day columns and one ten-row band; Tuesday 30.4. is in
                // the fifth.
                calendar.Clear();
                calendar.AddCalendarItem(new CalendarGridItem(D(4, 30)));
                calendar.LoadCalendar();
                Assert.Equal(1 + 5, grid.ColumnsCount);
                Assert.Equal(10, grid.Rows.Count);
                Assert.Equal(Color.DeepSkyBlue, grid[4, 5].View.BackColor);
            }
        }

        [Fact]
        public void CalendarWithoutWeeksFromSundayMarksItemsByDay()
        {
            // en-US weeks start on Sunday. With ShowWeeks off, a band has no week-number row.
            using (var calendar = new CalendarGrid.CalendarGrid { Width = 400, ShowWeeks = false, DateTimeFormatInfo = new CultureInfo("en-US").DateTimeFormat })
            {
                var grid = calendar.Controls.OfType<SourceGrid.Grid>().Single();
                // An item with a time of day, and a date given twice.
                foreach (var date in new[] { D(1, 3).AddHours(8), D(1, 10), D(1, 10), D(1, 17) })
                    calendar.AddCalendarItem(new CalendarGridItem(date) { BackColor = Color.Red });
                calendar.LoadCalendar();

                // A band is the year, the month and the seven days from Sunday; 1.1.2024 is a Monday.
                Assert.Equal(9, grid.Rows.Count);
                Assert.Equal(2024, grid[0, 1].Value);
                Assert.Equal("January", grid[1, 1].Value);
                Assert.Equal("Sunday", grid[2, 0].Value);
                Assert.Equal("Saturday", grid[8, 0].Value);
                // 1.1.2024 is a Monday, so the Sunday row of the first column is blank.
                Assert.Equal(new object[] { "", 1, 2, 3, 4, 5, 6 }, Enumerable.Range(2, 7).Select(r => grid[r, 1].Value));
                // 3.1., 10.1. and 17.1. are Wednesdays, row 5, columns 1 to 3. Each marks its
                // day's cell despite the hour on 3.1. and the repeated 10.1.
                Assert.Equal(new[] { Color.Red, Color.Red, Color.Red }, new[] { 1, 2, 3 }.Select(c => grid[5, c].View.BackColor));
            }
        }

        /// <summary>
        /// Returns count flags with the given 1-based days set; Running passes it to GetBMs with
        /// 1.1. and 6.1.
        /// </summary>
        static List<bool> Flags(int count, params int[] januaryDays)
        {
            var flags = new bool[count];
            foreach (int day in januaryDays) flags[day - 1] = true;
            return flags.ToList();
        }

        /// <summary>
        /// Runs GetBMs over the 31 days of January 2024, checks that the returned count equals the
        /// number of set days, and returns those days as numbers.
        /// </summary>
        static int[] Running(int weekDays, params TimeCode.TC_REC[] records)
        {
            List<bool> days;
            int count = TimeCode.GetBMs(D(1, 1), 31, Flags(31, 1, 6), weekDays, records.ToList(), out days);
            Assert.Equal(count, days.Count(b => b));
            return Enumerable.Range(1, 31).Where(d => days[d - 1]).ToArray();
        }

        static TimeCode.TC_REC Rec(TimeCode.TCTC type, DateTime from, DateTime to) { return new TimeCode.TC_REC(type, from, to); }

        [Fact]
        public void TimeCodesGiveTheRunningDays()
        {
            // x is every Monday-to-Friday day of January except holiday 1.1.
            int[] x = { 2, 3, 4, 5, 8, 9, 10, 11, 12, 15, 16, 17, 18, 19, 22, 23, 24, 25, 26, 29, 30, 31 };
            // Weekday code 0 puts no weekday limit on the days. hc1 with hc3 gives the Mondays and
            // Wednesdays, and hch gives the flagged days 1 and 6 with the Sundays.
            const int hc1 = 1, hc3 = 4, hcx = 128, hch = 256;
            Assert.Equal(new[] { 1, 3, 8, 10, 15, 17, 22, 24, 29, 31 }, Running(hc1 | hc3));
            Assert.Equal(x, Running(hcx));
            Assert.Equal(new[] { 1, 6, 7, 14, 21, 28 }, Running(hch));
            Assert.Equal(Enumerable.Range(1, 31).ToArray(), Running(0));
            // A range from the previous year still selects 10. to 12.1.
            Assert.Equal(new[] { 10, 11, 12 }, Running(0, Rec(TimeCode.TCTC.TCTC_RUNS, D(1, 10).AddYears(-1), D(1, 12).AddYears(-1))));
            // TCTC_RUNS_ONLY leaves just its own day.
            Assert.Equal(new[] { 15 }, Running(0, Rec(TimeCode.TCTC.TCTC_RUNS_ONLY, D(1, 15), DateTime.MinValue)));
            // The runs-not day 10 leaves the working days, and Saturday 13 is added.
            Assert.Equal(x.Where(d => d != 10).Concat(new[] { 13 }).OrderBy(d => d),
                Running(hcx, Rec(TimeCode.TCTC.TCTC_RUNSNOT, D(1, 10), DateTime.MinValue), Rec(TimeCode.TCTC.TCTC_RUNS_ALSO, D(1, 13), DateTime.MinValue)));
            // ISO weeks of January 2024: 1 is 1.-7.1., 2 is 8.-14.1., and so on.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 15, 16, 17, 18, 19, 20, 21, 29, 30, 31 }, Running(0, Rec(TimeCode.TCTC.TCTC_RUNS_ODDWEEKS, DateTime.MinValue, DateTime.MinValue)));
            Assert.Equal(new[] { 8, 14, 22, 28 }, Running(hc1 | 64, Rec(TimeCode.TCTC.TCTC_RUNS_EVENWEEKS, DateTime.MinValue, DateTime.MinValue)));
            // The FROMTO variants limit the weeks to 10.-20.1.: odd week 3 gives 15. to 20., even
            // week 2 gives 10. to 14.
            Assert.Equal(new[] { 15, 16, 17, 18, 19, 20 }, Running(0, Rec(TimeCode.TCTC.TCTC_RUNS_ODDWEEKS_FROMTO, D(1, 10), D(1, 20))));
            Assert.Equal(new[] { 10, 11, 12, 13, 14 }, Running(0, Rec(TimeCode.TCTC.TCTC_RUNS_EVENWEEKS_FROMTO, D(1, 10), D(1, 20))));

            // A 29.2. outside a leap year: the runs-not day is no day of January 2025, and the
            // runs-only day of 1.12.2023-29.2.2024 is found in 2024.
            List<bool> days;
            var feb29 = D(2, 29);
            // With no flags or codes all 31 days would run, so the count of 31 shows the runs-not
            // day removed nothing.
            Assert.Equal(31, TimeCode.GetBMs(new DateTime(2025, 1, 1), 31, Flags(31), 0, new List<TimeCode.TC_REC> { Rec(TimeCode.TCTC.TCTC_RUNSNOT, feb29, DateTime.MinValue) }, out days));
            // 91 days from 1.12.2023 end on 29.2.2024, index 90, the only running day.
            Assert.Equal(1, TimeCode.GetBMs(new DateTime(2023, 12, 1), 91, Flags(91), 0, new List<TimeCode.TC_REC> { Rec(TimeCode.TCTC.TCTC_RUNS_ONLY, feb29, DateTime.MinValue) }, out days));
            Assert.True(days[90]);
        }

        [Fact]
        public void WeekOfYearAtYearEndsAndLeapYears()
        {
            // Early-January days belong to the last week of the year before: Friday 1.1.2021 to
            // week 53, Saturday 1.1.2022 to week 52. Monday 30.12.2024 starts week 1 of 2025.
            Assert.Equal(53, TimeCode.GetWeekOfYear(new DateTime(2021, 1, 1)));
            Assert.Equal(52, TimeCode.GetWeekOfYear(new DateTime(2022, 1, 1)));
            Assert.Equal(53, TimeCode.GetWeekOfYear(new DateTime(2005, 1, 1)));
            Assert.Equal(52, TimeCode.GetWeekOfYear(new DateTime(2017, 1, 1)));
            Assert.Equal(1, TimeCode.GetWeekOfYear(new DateTime(2024, 12, 30)));
            Assert.Equal(53, TimeCode.GetWeekOfYear(new DateTime(2020, 12, 31)));
            Assert.Equal(24, TimeCode.GetWeekOfYear(new DateTime(2024, 6, 15)));
            // Centuries are leap years only when divisible by 400.
            Assert.True(TimeCode.IsLeapYear(2000));
            Assert.True(TimeCode.IsLeapYear(2024));
            Assert.False(TimeCode.IsLeapYear(1900));
            Assert.False(TimeCode.IsLeapYear(2023));
        }

        [Fact]
        public void JdfFieldsDatesAndBitmaps()
        {
            string[] fields;
            // Fields are quoted, separated by commas and closed by a semicolon. The empty field is
            // kept, and the return value is the field count.
            Assert.Equal(3, JDFUtils.ParseJDFString("\"a\",\"\",\"b c\";", out fields));
            Assert.Equal(new[] { "a", "", "b c" }, fields);
            // The leading space is ignored and the digits read as ddMMyyyy. An empty string gives
            // DateTime.MinValue.
            Assert.Equal(D(2, 14), JDFUtils.GetDateFromStr(" 14022024"));
            Assert.Equal(DateTime.MinValue, JDFUtils.GetDateFromStr(""));
            // true prints as 1 and false as 0, and null gives an empty string. When reading back,
            // any character other than 1 is false.
            Assert.Equal("101", JDFUtils.BitmapToString(new[] { true, false, true }));
            Assert.Equal("", JDFUtils.BitmapToString(null));
            Assert.Equal(new[] { true, false, true }, JDFUtils.StringToBitmap("1x1"));

            // The string's characters become the bits, so index 1 is false. Add appends a bit, and
            // the two RemoveLast calls drop it and the final 1.
            var bitmapa = new ViewSpojdat.Bitmapa("1011");
            Assert.False(bitmapa[1]);
            bitmapa.Add(true);
            bitmapa.RemoveLast();
            bitmapa.RemoveLast();
            Assert.Equal(new[] { true, false, true }, bitmapa.AsBoolArray());
            Assert.Equal(new[] { false, true }, new ViewSpojdat.Bitmapa(new[] { false, true }).AsBoolArray());
        }
    }
}
