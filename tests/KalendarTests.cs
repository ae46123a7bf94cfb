/*
 * Tests KalendarNamespace's date sets on March 2024, where M(day) builds a March date. The tests
 * cover day ranges, weekly ranges, bitmap-backed sets, shifting, bitmap strings, cyclic shifts,
 * DatumovyRozsah with its type converter, and the SimpleTimeCode helpers that turn running days
 * into weekday masks, code symbols and per-weekday counts. 1.3.2024 is a Friday, so the Mondays
 * are 4., 11., 18. and 25.3.; the expected values rely on that.
 */
using System;
using System.ComponentModel;
using System.Linq;
using KalendarNamespace;
using SortedSet;
using Xunit;

namespace Tests
{
    public class KalendarTests
    {
        static DateTime M(int day) { return new DateTime(2024, 3, day); }
        static DateTime[] Ms(params int[] days) { return days.Select(M).ToArray(); }

        [Fact]
        public void DateRangeHoldsWholeDays()
        {
            // A start at 10:00 still includes the whole of 1.3., and Contains ignores the time of
            // day, so 3.3. at 23:00 is inside.
            var range = new DateRange(M(1).AddHours(10), M(3));
            Assert.Equal(Ms(1, 2, 3), range);
            Assert.Equal(3, range.Count);
            Assert.True(range.Contains(M(3).AddHours(23)));
            Assert.False(range.Contains(M(4)));
            var reversed = new DateRange(M(5), M(3));
            Assert.Empty(reversed);
            Assert.Equal(0, reversed.Count);
        }

        [Fact]
        public void WeeklyRangeStartsAtTheFirstMatchingWeekday()
        {
            // The range starts at the first Monday on or after 1.3., which is 4.3. 1.–3.3. holds
            // no Monday and gives an empty range.
            var mondays = new WeeklyRange(M(1), M(31), DayOfWeek.Monday);
            Assert.Equal(Ms(4, 11, 18, 25), mondays);
            Assert.Equal(4, mondays.Count);
            Assert.True(mondays.Contains(M(11)));
            Assert.False(mondays.Contains(M(12)));
            var none = new WeeklyRange(M(1), M(3), DayOfWeek.Monday);
            Assert.Empty(none);
            Assert.Equal(0, none.Count);
        }

        [Fact]
        public void DateSetsAreBuiltFromDayMapsAndDates()
        {
            // Index 0 is 1.3., and any nonzero byte, 1 or 2 alike, marks a day.
            Assert.Equal(Ms(1, 3), new DateSet(new byte[] { 1, 0, 2 }, M(1), M(3)));
            // Bounds of 1.–5.3. drop 29.2. and 9.3. Contains is false for 29.2. at 12:00, which
            // lies before the start.
            var clipped = new BitmapDateSet(new DateSet(new[] { new DateTime(2024, 2, 29), M(1), M(3), M(9) }), M(1), M(5));
            Assert.Equal(Ms(1, 3), clipped);
            Assert.Equal(2, clipped.Count);
            Assert.True(clipped.Contains(M(3)));
            Assert.False(clipped.Contains(M(9)));
            Assert.False(clipped.Contains(M(1).AddHours(-12)));
            // Without bounds the set starts at its first date, 2.3., and its Bitmapa has one entry
            // for each of the four days 2.–5.3.
            var fromDates = new BitmapDateSet(new DateSet(Ms(2, 5)));
            Assert.Equal(M(2), fromDates.Zaciatok);
            Assert.Equal(4, fromDates.Bitmapa.Length);
            Assert.Equal(Ms(2, 5), fromDates);
            Assert.Equal(2, fromDates.Count);
        }

        [Fact]
        public void ShiftMovesEveryDate()
        {
            var day = TimeSpan.FromDays(1);
            Assert.Equal(Ms(2, 4), new DateSet(Ms(1, 3)).Shift(day));
            Assert.Equal(Ms(2, 4), new BitmapDateSet(new DateSet(Ms(1, 3))).Shift(day));
            Assert.Equal(Ms(2, 3), new DateRange(M(1), M(2)).Shift(day));
            // The Mondays 4.3. and 11.3. move to Tuesdays 5.3. and 12.3.
            Assert.Equal(Ms(5, 12), new WeeklyRange(M(1), M(11), DayOfWeek.Monday).Shift(day));
            Assert.Equal(Ms(3, 5), new DateSet(Ms(1, 3)).Shift(day).Shift(day));
            Assert.Equal(Ms(2, 4), new DateSortedEnumerableWrapper(new DateSet(Ms(1, 3))).Shift(day));
        }

        [Fact]
        public void BitmapStringsParseAndPrint()
        {
            // Reading starts at 1.3. and stops at 4.3. The first four characters 1, 0, 1, 1 give
            // 1.3., 3.3. and 4.3., and the rest of the string is ignored.
            Assert.Equal(Ms(1, 3, 4), DateSortedEnumerable.Parse(M(1), M(4), "101101", '1'));
            var dates = new DateSortedEnumerableWrapper(new DateSet(Ms(2, 4)));
            DateTime start = M(1);
            // One character per day from 1.3. to 6.3.
            Assert.Equal("0X0X00", dates.ToBitmapString(ref start, M(6), 'X'));
            start = DateTime.MinValue;
            // A start of MinValue is replaced by the first date, 2.3., and written back through
            // ref.
            Assert.Equal("X0X00", dates.ToBitmapString(ref start, M(6), 'X'));
            Assert.Equal(M(2), start);
            start = M(1);
            // An end of MaxValue stops after the last date, 4.3.
            Assert.Equal("0X0X", dates.ToBitmapString(ref start, DateTime.MaxValue, 'X'));
            // No dates and no start give an empty bitmap.
            start = DateTime.MinValue;
            Assert.Equal("", new DateSortedEnumerableWrapper(new DateSet()).ToBitmapString(ref start, M(6), 'X'));
        }

        [Fact]
        public void CyclicShiftWrapsAtThePeriodEnds()
        {
            // Shifting left moves 5.3. to 4.3. and wraps 1.3. round to 31.3. Shifting right wraps
            // 31.3. to 1.3.
            Assert.Equal(Ms(4, 31), new DateSet(Ms(1, 5)).PosunCyklickyVlavo(M(1), M(31)));
            Assert.Equal(Ms(1, 6), new DateSet(Ms(5, 31)).PosunCyklickyVpravo(M(1), M(31)));
            Assert.Equal(Ms(3, 6), new DateSet(Ms(2, 5)).PosunCyklickyVpravo(M(1), M(31)));
        }

        [Fact]
        public void DatumovyRozsahParsesJoinsAndCompares()
        {
            // The text is two d.M.yyyy dates joined by '-'. PocetDni counts both ends, giving 10
            // for 1.–10.3.
            var r = DatumovyRozsah.Parse("1.3.2024-10.3.2024");
            Assert.Equal(M(1), r.Zaciatok);
            Assert.Equal(10, r.PocetDni);
            DatumovyRozsah bad;
            Assert.False(DatumovyRozsah.TryParse("1.3.2024", out bad));
            Assert.Null(bad);
            // A reversed range is accepted with its ends in order, 20.–31.3. The converter below
            // orders 2.3. and 1.3. the same way.
            Assert.True(DatumovyRozsah.TryParse("31.3.2024-20.3.2024", out bad));
            Assert.Equal(new DatumovyRozsah(M(20), M(31)), bad);
            // + gives the span from the earliest start to the latest end, 1.–31.3., although
            // 11.–19.3. lie in neither range.
            Assert.Equal("1.3.2024-31.3.2024", (r + bad).ToString());
            Assert.True(r.Obsahuje(new DatumovyRozsah(M(2), M(10))));
            Assert.False(r.Obsahuje(new DatumovyRozsah(M(2), M(11))));
            Assert.True(r.Obsahuje(M(10)));
            Assert.False(r.Obsahuje(M(11)));
            Assert.False(r.Obsahuje(M(1).AddHours(-12)));
            Assert.False(r.MajuPrienik(bad));
            // 1.–10.3. and 10.–20.3. share day 10, and that is enough to overlap.
            Assert.True(r.MajuPrienik(M(10), M(20)));
            // A day before the start gives -1, and 10.3. is index 9 counted from 1.3.
            Assert.Equal(-1, r.DajIndexDna(M(1).AddDays(-1)));
            Assert.Equal(9, r.DajIndexDna(M(10)));
        }

        [Fact]
        public void ConverterReadsAndWritesText()
        {
            var converter = TypeDescriptor.GetConverter(typeof(DatumovyRozsah));
            Assert.Equal(new DatumovyRozsah(M(1), M(2)), converter.ConvertFrom("1.3.2024-2.3.2024"));
            Assert.Equal("1.3.2024-2.3.2024", converter.ConvertTo(new DatumovyRozsah(M(2), M(1)), typeof(string)));
            // Unreadable text throws a plain Exception whose message names the input and its type.
            var ex = Assert.Throws<Exception>(() => converter.ConvertFrom("abc"));
            Assert.StartsWith("Nemôže skonvertovať 'abc' (System.String), pretože ", ex.Message);
        }

        [Fact]
        public void WeekdayMaskFollowsTheHalfRules()
        {
            var mondaysAndWednesdays = new DateSet(Ms(4, 6, 11, 13, 18, 20, 25, 27));
            // Bit n stands for DayOfWeek n, so Monday is 0x02 and Wednesday 0x08, giving 0x0A.
            // 0x7F below sets all seven days.
            Assert.Equal(0x0A, SimpleTimeCode.DodajOmeObdobia(mondaysAndWednesdays, new DateSet(), M(1), M(31)));
            // Two of four Mondays over a long period is not more than half.
            Assert.Equal(0, SimpleTimeCode.DodajOmeObdobia(new DateSet(Ms(4, 11)), new DateSet(), M(1), M(31)));
            // In a short period one Monday of one is enough.
            Assert.Equal(0x02, SimpleTimeCode.DodajOmeObdobia(new DateSet(Ms(4)), new DateSet(), M(1), M(10)));
            // Daily in March of a year-long period: each weekday is counted over March alone.
            Assert.Equal(0x7F, SimpleTimeCode.DodajOmeObdobia(new DateSet(new DateRange(M(1), M(31))), new DateSet(), new DateTime(2024, 1, 1), new DateTime(2024, 12, 31)));
        }

        [Fact]
        public void SymbolOfThePeriod()
        {
            var sviatky = new DateSet(Ms(29));
            var all = new DateRange(M(1), M(31)).ToList();
            Func<Func<DateTime, bool>, DateSet> dni = f => new DateSet(all.Where(f));
            Func<DateTime, bool> weekend = d => d.DayOfWeek == DayOfWeek.Sunday || d == M(29);
            // With 29.3. as the only holiday, holidays count with the Sundays. The days that are
            // not Saturdays, Sundays or 29.3. give "X"; the Sundays with 29.3. give "+"; adding
            // the Saturdays gives "6+".
            Assert.Equal("X", SimpleTimeCode.DodajZnakOmeObdobia(dni(d => d.DayOfWeek != DayOfWeek.Saturday && !weekend(d)), sviatky, M(1), M(31), true));
            Assert.Equal("+", SimpleTimeCode.DodajZnakOmeObdobia(dni(weekend), sviatky, M(1), M(31), true));
            Assert.Equal("6+", SimpleTimeCode.DodajZnakOmeObdobia(dni(d => d.DayOfWeek == DayOfWeek.Saturday || weekend(d)), sviatky, M(1), M(31), true));
            // Mondays and Wednesdays give "13" over the month and also over the week 4.–10.3.
            Assert.Equal("13", SimpleTimeCode.DodajZnakOmeObdobia(new DateSet(Ms(4, 6, 11, 13, 18, 20, 25, 27)), sviatky, M(1), M(31), true));
            Assert.Equal("13", SimpleTimeCode.DodajZnakOmeObdobia(new DateSet(Ms(4, 6)), sviatky, M(4), M(10), true));
            // An empty set gives "0" whatever the last flag is.
            Assert.Equal("0", SimpleTimeCode.DodajZnakOmeObdobia(new DateSet(), sviatky, M(1), M(31), true));
            Assert.Equal("0", SimpleTimeCode.DodajZnakOmeObdobia(new DateSet(), sviatky, M(1), M(31), false));
        }

        [Fact]
        public void WeekdaysOfRunningDays()
        {
            var dni = new DateSet(Ms(4, 6, 10, 17));
            // 4.3. is a Monday, 6.3. a Wednesday, and 10.3. and 17.3. are Sundays. That gives the
            // codes 1, 3 and 7, and counts per weekday from Monday of 1, 0, 1, 0, 0, 0, 2.
            Assert.Equal("137", SimpleTimeCode.DajSkratkuPremavania1Az7(dni));
            Assert.Equal(new[] { 1, 0, 1, 0, 0, 0, 2 }, SimpleTimeCode.DajPremavania1Az7(dni));
        }
    }
}
