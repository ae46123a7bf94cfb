/*
 * Tests GalsaRa in both directions between a set of running days and its note text.
 * GetCompoundText and CasKodyToString turn days, or codes and marks, into text, and GetBitmap
 * turns codes and marks back into days; several checks feed one direction's output into the other.
 * Every case uses 1.1.–31.3.2024, with the holidays from Utils.DajSviatky, so the expected dates
 * depend on 2024's calendar: 1.1. is a Monday, and the holidays in the period are 1.1., 6.1. and
 * 29.3. The last tests cover the Utils helpers for holidays, code text and week numbers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using KalendarNamespace;
using Xunit;
using G = GalsaRa.GalsaRa;
using Mark = GalsaRa.GalsaRa.NegativeMark;
using MarkType = GalsaRa.GalsaRa.NegativeMarkType;

namespace Tests
{
    public class GalsaRaTests
    {
        static readonly DateTime Od = new DateTime(2024, 1, 1), Do = new DateTime(2024, 3, 31);
        static DateTime D(int month, int day) { return new DateTime(2024, month, day); }

        /// <summary>
        /// With both flags false, DajSviatky gives the first list checked in
        /// HolidaysOfBothCountries. The first flag switches to the second list, and the second flag
        /// adds Sundays.
        /// </summary>
        static DateSet Sviatky() { return new DateSet(GalsaRa.Utils.DajSviatky(Od, Do, false, false)); }
        /// <summary>
        /// Keeps the days of the period that pass the filter. DateRange includes both of its ends,
        /// as KalendarTests checks, so 31.3. can be chosen.
        /// </summary>
        static DateSet Dni(Func<DateTime, bool> f) { return new DateSet(new DateRange(Od, Do).Where(f)); }

        // The working days of Jan-Mar 2024 without Wednesday 14.2., and Saturday 2.3.
        static DateSet Pracovne()
        {
            var sviatky = Sviatky();
            // && binds tighter than ||, so Saturday 2.3. is kept even though the weekday test
            // would drop it.
            return Dni(d => d == D(3, 2) || d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday && !sviatky.Contains(d) && d != D(2, 14));
        }

        /// <summary>
        /// Parity 1 keeps the days whose DajCisloTyzdna number is odd, and 0 keeps the even ones.
        /// 1.–7.1.2024 is week 1, so parity 1 starts with the first days of the period.
        /// </summary>
        static DateSet OddWeeks(int parity) { return Dni(d => GalsaRa.Utils.DajCisloTyzdna(d) % 2 == parity); }

        static DateSet Bitmap(DateTime od, DateTime @do, string kody, params Mark[] marks)
        {
            DateSet days;
            int count = G.GetBitmap(od, @do, Sviatky(), kody, marks, out days);
            // GetBitmap returns a count and also gives the days through out. Checking that the two
            // agree here means every test that uses this helper also checks the count.
            Assert.Equal(count, days.Count);
            return days;
        }

        [Fact]
        public void CompoundTextOfWorkdaysWithExceptions()
        {
            // The fifth argument, the JDF flag as CompoundTextOfEveryNthDayOutsideJdf shows, sets
            // the order of the exceptions: true puts the days that do not run before the extra
            // days, and false does the reverse. The sixth argument writes the months in Roman
            // numerals.
            Assert.Equal("ide v X, nejde 14.2., ide tiež 2.3.", G.GetCompoundText(Od, Do, Sviatky(), Pracovne(), true, false));
            Assert.Equal("ide v X, ide tiež 2.3., nejde 14.2.", G.GetCompoundText(Od, Do, Sviatky(), Pracovne(), false, false));
            Assert.Equal("ide v X, nejde 14.II., ide tiež 2.III.", G.GetCompoundText(Od, Do, Sviatky(), Pracovne(), true, true));
        }

        [Fact]
        public void CompoundTextGivesItsCodesAndMarks()
        {
            string codes;
            Mark[] marks;
            // The longer overload also returns the codes and the marks that the text was built
            // from. With the last two flags true, the text holds both the code part and the
            // exceptions.
            string text = G.GetCompoundText(Od, Do, Sviatky(), Pracovne(), true, false, out codes, out marks, new CultureInfo("sk-SK"), true, true);
            Assert.Equal("ide v X, nejde 14.2., ide tiež 2.3.", text);
            Assert.Equal("X", codes);
            // 14.2. becomes a RunsNot mark and Saturday 2.3. a RunsAlso mark, in the same order as
            // in the text.
            Assert.Equal(new[] { new Mark(MarkType.RunsNot, D(2, 14)), new Mark(MarkType.RunsAlso, D(3, 2)) }, marks);
            // The codes and marks read back give the same days.
            Assert.Equal(Pracovne(), Bitmap(Od, Do, codes, marks));

            // With the flag before last set to false, the code part "ide v X" is left out and only
            // the marks are written.
            Assert.Equal("nejde 14.2., ide tiež 2.3.", G.GetCompoundText(Od, Do, Sviatky(), Pracovne(), true, false, out codes, out marks, null, false, true));
            // Without the remainder the note that costs nothing is the empty one.
            Assert.Equal("", G.GetCompoundText(Od, Do, Sviatky(), Pracovne(), true, false, out codes, out marks, null, true, false));
        }

        [Fact]
        public void CompoundTextOfTheWholePeriodOrOfNothing()
        {
            string codes;
            Mark[] marks;
            // When every day of the period runs, the text outside JDF is the short "ide denne".
            // The JDF form instead gives one Runs mark over the whole period and writes it as a
            // range.
            Assert.Equal("ide denne", G.GetCompoundText(Od, Do, Sviatky(), Dni(d => true), false, false));
            Assert.Equal("ide od 1.1. do 31.3.", G.GetCompoundText(Od, Do, Sviatky(), Dni(d => true), true, false, out codes, out marks, null, true, true));
            Assert.Equal(new[] { new Mark(MarkType.Runs, Od, Do) }, marks);
            // The only running day, 15.4., lies after the period, so no day inside it runs. The
            // result is one RunsNot mark over the whole period and no codes.
            Assert.Equal("nejde od 1.1. do 31.3.", G.GetCompoundText(Od, Do, Sviatky(), new DateSet(new[] { D(4, 15) }), true, false, out codes, out marks, null, true, true));
            Assert.Equal(new[] { new Mark(MarkType.RunsNot, Od, Do) }, marks);
            Assert.Equal("", codes);
        }

        [Fact]
        public void CompoundTextOfEveryNthDayOutsideJdf()
        {
            // Keeps 1.1., 4.1., 7.1. and so on: every day whose distance from 1.1. is a multiple
            // of 3.
            var everyThird = Dni(d => (d - Od).Days % 3 == 0);
            Assert.Equal("ide každý 3. deň od 1.1. do 31.3.", G.GetCompoundText(Od, Do, Sviatky(), everyThird, false, false));
            Assert.DoesNotContain("každý", G.GetCompoundText(Od, Do, Sviatky(), everyThird, true, false));
        }

        [Fact]
        public void CompoundTextOfOddAndEvenWeeks()
        {
            string codes;
            Mark[] marks;
            // Odd weeks need no codes beyond those the text carries, and reading them back gives
            // the same days.
            Assert.Equal("ide v nepárnych týždňoch", G.GetCompoundText(Od, Do, Sviatky(), OddWeeks(1), true, false, out codes, out marks, null, true, true));
            Assert.Equal(OddWeeks(1), Bitmap(Od, Do, codes, marks));
            Assert.Equal("ide v párnych týždňoch", G.GetCompoundText(Od, Do, Sviatky(), OddWeeks(0), true, false));
        }

        [Fact]
        public void BitmapOfCodesAndMarks()
        {
            DateTime jan1 = D(1, 1), jan31 = D(1, 31);
            Assert.Equal(new[] { D(1, 10), D(1, 11), D(1, 12) }, Bitmap(jan1, jan31, "", new Mark(MarkType.Runs, D(1, 10), D(1, 12))));
            // Code 1 with a Runs mark that starts in 2023 gives the Mondays 1.1. and 8.1. The mark
            // is cut at the period start and its end at 14.1. Holiday 1.1. is still included,
            // because code 1 does not leave holidays out.
            Assert.Equal(new[] { D(1, 1), D(1, 8) }, Bitmap(jan1, jan31, "1", new Mark(MarkType.Runs, D(12, 20).AddYears(-1), D(1, 14))));
            Assert.Equal(new[] { D(1, 3) }, Bitmap(jan1, jan31, "X", new Mark(MarkType.RunsOnly, D(1, 3))));
            // X leaves out the holidays 1.1. and 6.1.; + holds them and the Sundays.
            var x = Bitmap(jan1, D(1, 14), "X", new Mark(MarkType.RunsNot, D(1, 3)), new Mark(MarkType.RunsAlso, D(1, 13)));
            Assert.Equal(new[] { D(1, 2), D(1, 4), D(1, 5), D(1, 8), D(1, 9), D(1, 10), D(1, 11), D(1, 12), D(1, 13) }, x);
            Assert.Equal(new[] { D(1, 1), D(1, 6), D(1, 7), D(1, 14) }, Bitmap(jan1, D(1, 14), "+"));
            // Week 2 of 2024 is 8.-14.1.; its Monday is the only even-week Monday before 15.1.
            Assert.Equal(new[] { D(1, 8) }, Bitmap(jan1, D(1, 14), "1", new Mark(MarkType.RunsEvenWeeks, DateTime.MinValue)));
            // Weeks 3 of 2024 is 15.–21.1. and is odd. The Mondays and Tuesdays of odd weeks
            // within 10.–20.1. are therefore only 15.1. and 16.1., since 8.1. and 9.1. fall before
            // the mark.
            Assert.Equal(new[] { D(1, 15), D(1, 16) }, Bitmap(jan1, jan31, "12", new Mark(MarkType.RunsOddWeeksFromTo, D(1, 10), D(1, 20))));
        }

        [Fact]
        public void BitmapOfAReversedOrMissedPeriod()
        {
            DateSet days;
            // A reversed period gives count 0 and no set at all. A RunsNot mark that lies wholly
            // outside the period gives count 0 and an empty set, not the X days.
            Assert.Equal(0, G.GetBitmap(Do, Od, Sviatky(), "X", new Mark[0], out days));
            Assert.Null(days);
            Assert.Equal(0, G.GetBitmap(Od, Do, Sviatky(), "X", new[] { new Mark(MarkType.RunsNot, D(5, 15)) }, out days));
            Assert.Empty(days);
        }

        [Fact]
        public void TextOfGivenCodesAndMarks()
        {
            var marks = new[] { new Mark(MarkType.RunsNot, D(2, 1), D(2, 5)), new Mark(MarkType.RunsAlso, D(3, 2)) };
            // The '?' among the codes is left out of the text, and null codes leave out the "ide
            // v" part. The seventh argument writes the months in Roman numerals.
            Assert.Equal("ide v 16, nejde od 1.2. do 5.2., ide tiež 2.3.", G.CasKodyToString(Od, Do, "1?6".ToCharArray(), marks, null, true, false, true, true));
            Assert.Equal("nejde od 1.II. do 5.II., ide tiež 2.III.", G.CasKodyToString(Od, Do, null, marks, null, true, true, true, true));
            // Outside JDF the Runs marks go before the RunsAlso marks, each type under one label.
            var mixed = new[] { new Mark(MarkType.RunsAlso, D(3, 2)), new Mark(MarkType.Runs, D(2, 1), D(2, 5)), new Mark(MarkType.RunsAlso, D(3, 9)), new Mark(MarkType.Runs, D(2, 10)) };
            // The marks are given interleaved. Runs 1.–5.2. and 10.2. follow the codes with no
            // label of their own, and 2.3. and 9.3. are gathered under one "ide tiež".
            Assert.Equal("ide v 16 od 1.2. do 5.2., 10.2., ide tiež 2.3., 9.3.", G.CasKodyToString(Od, Do, "1?6".ToCharArray(), mixed, null, false, false, true, true));
        }

        [Fact]
        public void HolidaysOfBothCountries()
        {
            DateTime y1 = new DateTime(2024, 1, 1), y2 = new DateTime(2024, 12, 31);
            var sk = new[] { "1.1", "6.1", "29.3", "1.4", "1.5", "8.5", "5.7", "29.8", "1.9", "15.9", "1.11", "17.11", "24.12", "25.12", "26.12" };
            var cz = new[] { "1.1", "1.4", "1.5", "8.5", "5.7", "6.7", "28.9", "28.10", "17.11", "24.12", "25.12", "26.12" };
            // Sorts the dates and writes each as day.month, with no year and no leading zeros, so
            // the lists compare as plain strings.
            Func<IEnumerable<DateTime>, string[]> text = l => l.OrderBy(d => d).Select(d => d.Day + "." + d.Month).ToArray();
            Assert.Equal(sk, text(GalsaRa.Utils.DajSviatky(y1, y2, false, false)));
            Assert.Equal(cz, text(GalsaRa.Utils.DajSviatky(y1, y2, true, false)));
            // Flag pair (false, true) over March adds its Sundays 3., 10., 17., 24. and 31.3. to
            // holiday 29.3.
            Assert.Equal(new[] { "3.3", "10.3", "17.3", "24.3", "29.3", "31.3" }, text(GalsaRa.Utils.DajSviatky(D(3, 1), D(3, 31), false, true)));
            Assert.Equal(new DateTime(2025, 4, 21), GalsaRa.Utils.VelkonocnyPondelok(2025));
            Assert.Equal(new DateTime(2019, 4, 22), GalsaRa.Utils.VelkonocnyPondelok(2019));
        }

        [Fact]
        public void FixedCodeGroupsAndMarks()
        {
            // Numbers of three or more consecutive codes become a range "1 - 5". A word that mixes
            // runs is split with ", ", as in "1245" to "12, 45". The word "12" alone is left as it
            // is, and text after the codes passes through unchanged.
            Assert.Equal("ide v 1 - 5, nejde 14.2.", GalsaRa.Utils.RozbiSkupinyPevnychKodov("ide v 12345, nejde 14.2."));
            Assert.Equal("ide v 1, 3, 5, 7", GalsaRa.Utils.RozbiSkupinyPevnychKodov("ide v 1357"));
            Assert.Equal("ide v 1 - 3, 5 - 7 a 12, 45", GalsaRa.Utils.RozbiSkupinyPevnychKodov("ide v 123567 a 1245"));
            Assert.Equal("ide v 12", GalsaRa.Utils.RozbiSkupinyPevnychKodov("ide v 12"));
            Assert.Equal("ide v 12 3 - 5", GalsaRa.Utils.RozbiSkupinyPevnychKodov("ide v 12 345"));
            // Each group of adjacent codes is wrapped once in the given prefix and suffix. The map
            // replaces a code's character inside the wrapper, so "6+" becomes "[6sv]".
            Assert.Equal("ide v [X] [6] [+]", GalsaRa.Utils.FormatujPevneKody("ide v X 6 +", "[", "]", null));
            Assert.Equal("ide v <b>X</b>, nejde 14.2.", GalsaRa.Utils.FormatujPevneKody("ide v X, nejde 14.2.", "<b>", "</b>", null));
            var map = new Dictionary<char, string> { { '+', "sv" } };
            Assert.Equal("ide v [6sv] a [7]", GalsaRa.Utils.FormatujPevneKody("ide v 6+ a 7", "[", "]", map));
        }

        [Fact]
        public void WeekdayIndexAndWeekNumber()
        {
            var sk = new CultureInfo("sk-SK").DateTimeFormat;
            var us = new CultureInfo("en-US").DateTimeFormat;
            // The index counts from the culture's first day of the week: Sunday is 6 where weeks
            // start on Monday and 0 in en-US. Without a culture, Monday is 0.
            Assert.Equal(6, GalsaRa.Utils.DajIndexDnaTyzdna(DayOfWeek.Sunday, sk));
            Assert.Equal(0, GalsaRa.Utils.DajIndexDnaTyzdna(DayOfWeek.Sunday, us));
            Assert.Equal(1, GalsaRa.Utils.DajIndexDnaTyzdna(DayOfWeek.Monday, us));
            Assert.Equal(6, GalsaRa.Utils.DajIndexDnaTyzdna(DayOfWeek.Sunday));
            Assert.Equal(0, GalsaRa.Utils.DajIndexDnaTyzdna(DayOfWeek.Monday));
            // Both values agree with ISO 8601 week numbers. Sunday 3.1.2021 still belongs to week
            // 53 of 2020.
            Assert.Equal(1, GalsaRa.Utils.DajCisloTyzdna(new DateTime(2024, 1, 7)));
            Assert.Equal(53, GalsaRa.Utils.DajCisloTyzdna(new DateTime(2021, 1, 3)));
        }
    }
}
