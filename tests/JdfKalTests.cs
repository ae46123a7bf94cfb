/*
 * Tests the JDF side. Analyza reads sample folders copied next to the test binaries and yields
 * Linky and Spoje with their running-day calendars and notes. The calendars come either from fixed
 * codes and time codes or, with PreferenciaTyp.SpojDat, from the other source, and both must give
 * the same days. Expected calendars are rebuilt here by filtering 2024 dates. Further tests check
 * that the startup window of App.xaml is compiled into the assembly's resources, that a Spoj
 * derives its note from its calendar, and the JDFUtils helpers for fields, dates and bitmaps.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Linq;
using JdfKal.AnalyzaJDF;
using KalendarNamespace;
using Xunit;

namespace Tests
{
    public class JdfKalTests
    {
        /// <summary>
        /// The data folders are looked up under the test assembly's base directory, so they must be
        /// copied to the output folder.
        /// </summary>
        static string Data(string batch) { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", batch); }
        static DateTime D(int month, int day) { return new DateTime(2024, month, day); }

        static DateTime[] Dni(DateTime od, DateTime @do, Func<DateTime, bool> f) { return new DateRange(od, @do).Where(f).ToArray(); }

        static bool Pracovny(DateTime d)
        {
            // Monday to Friday without 1.1., 6.1. and 29.3., the holidays of 1.1.–31.3.2024 in the
            // holiday list that GalsaRaTests checks.
            return d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday && d != D(1, 1) && d != D(1, 6) && d != D(3, 29);
        }

        static bool Sobota(DateTime d) { return d.DayOfWeek == DayOfWeek.Saturday; }

        [Fact]
        public void CalendarsFromFixedCodesAndTimeCodes()
        {
            var analyza = new Analyza { Adresar = Data("batch") };
            Assert.Equal("1.9", analyza.VerziaJDF);
            Assert.Equal(new[] { 'X', '6', '+' }, analyza.PevneKody.Select(p => p.oznacenie));
            // Rows of the unknown line 999999 are skipped, and so is journey 2's code field "x".
            var spoje = analyza.Spoje.ToList();
            Assert.Equal(new[] { "100001/1", "100001/2" }, spoje.Select(s => s.ToString()));
            // The same days as GalsaRaTests builds with its working-day helper: the working days
            // without Wednesday 14.2., plus Saturday 2.3.
            Assert.Equal(Dni(D(1, 1), D(3, 31), d => d == D(3, 2) || Pracovny(d) && d != D(2, 14)), spoje[0].Kalendar);
            Assert.Equal("jazdí podľa potreby", spoje[0].text_cs.Single().text);
            Assert.Equal("ide v X, nejde 14.2., ide tiež 2.3.", spoje[0].Poznamka);
            Assert.Equal(Dni(D(1, 1), D(3, 31), Sobota), spoje[1].Kalendar);
            Assert.Equal("ide v 6", spoje[1].Poznamka);

            // Choosing a Spoj makes the Analyza's own note that Spoj's note.
            analyza.OznacenySpoj = spoje[1];
            Assert.Equal("ide v 6", analyza.Poznamka);
        }

        [Fact]
        public void StartupUriNamesAWindowThatTheExeHolds()
        {
            // WPF compiles each XAML page into a BAML entry of the "<assembly>.g.resources"
            // resource, keyed by its lowercased path. The StartupUri is mapped the same way before
            // it is searched for.
            var uri = XDocument.Load(Data("App.xaml")).Root.Attribute("StartupUri").Value.ToLowerInvariant().Replace(".xaml", ".baml");
            using (var reader = new ResourceReader(typeof(Analyza).Assembly.GetManifestResourceStream("JdfKal.g.resources")))
            {
                Assert.Contains(uri, reader.Cast<DictionaryEntry>().Select(e => (string) e.Key));
            }
        }

        [Fact]
        public void CalendarsFromSpojdat()
        {
            var analyza = new Analyza { Adresar = Data("batch"), Preferencia = PreferenciaTyp.SpojDat };
            var spoje = analyza.Spoje.ToList();
            Assert.Equal(2, spoje.Count);
            Assert.Equal(Dni(D(1, 1), D(3, 31), d => d == D(3, 2) || Pracovny(d) && d != D(2, 14)), spoje[0].Kalendar);
            Assert.Equal(Dni(D(1, 1), D(3, 31), Sobota), spoje[1].Kalendar);
            // The SpojDat path gives the same calendars but leaves PK null.
            Assert.Null(spoje[0].PK);
        }

        [Fact]
        public void LinesOfLaterVersionsAreKeyedWithTheirDesignation()
        {
            // Working days of January without Wednesday 10.1.
            Func<DateTime, bool> janX = d => Pracovny(d) && d != D(1, 10);
            // Both sources must give the same Linky and calendars for these files.
            foreach (var preferencia in new[] { PreferenciaTyp.CasKody, PreferenciaTyp.SpojDat })
            {
                var v19x = new Analyza { Adresar = Data("batch19x"), Preferencia = preferencia };
                Assert.Equal(new[] { "1", "2" }, v19x.Linky.Select(l => l.CisloX));
                Assert.Equal(Dni(D(1, 1), D(1, 31), janX), v19x.Linky[0].Spoje.Single().Kalendar);
                Assert.Equal(Dni(D(2, 1), D(2, 29), Sobota), v19x.Linky[1].Spoje.Single().Kalendar);
            }
            var v111 = new Analyza { Adresar = Data("batch111") };
            Assert.Equal(new[] { "A", "B" }, v111.Linky.Select(l => l.CisloX));
            // 2024 is a leap year, so the validity of B runs to 29.2.
            Assert.Equal(D(2, 29), v111.Linky[1].PlatiDo);
            Assert.Equal(Dni(D(1, 1), D(1, 31), janX), v111.Linky[0].Spoje.Single().Kalendar);
            Assert.Equal(Dni(D(2, 1), D(2, 29), Sobota), v111.Linky[1].Spoje.Single().Kalendar);
        }

        [Fact]
        public void EveryDayOverTheWholePeriod()
        {
            var linka = new Linka { Cislo = "1", PlatiOd = D(1, 1), PlatiDo = D(1, 31) };
            var spoj = new Spoj(linka, "7") { Kalendar = new DateSet(new DateRange(D(1, 1), D(1, 31))) };
            Assert.Equal("ide denne", spoj.Poznamka);
            // All but the holiday Monday 1.1.: the Saturdays, Sundays and working days.
            spoj.Kalendar = new DateSet(new DateRange(D(1, 2), D(1, 31)));
            Assert.Equal("ide v 67X", spoj.Poznamka);
        }

        [Fact]
        public void JdfFieldsDatesAndBitmaps()
        {
            string[] fields;
            // The count of fields is returned. The quotes and the closing ';' are stripped, and an
            // empty field stays "".
            Assert.Equal(3, JDFUtils.ParseJDFString("\"a\",\"\",\"b c\";", out fields));
            Assert.Equal(new[] { "a", "", "b c" }, fields);
            // Dates are written as ddMMyyyy, and surrounding spaces are trimmed. A blank field
            // gives DateTime.MinValue, while non-digits throw FormatException.
            Assert.Equal(D(2, 14), JDFUtils.GetDateFromStr(" 14022024 "));
            Assert.Equal(DateTime.MinValue, JDFUtils.GetDateFromStr("  "));
            Assert.Throws<FormatException>(() => JDFUtils.GetDateFromStr("1402xx24"));
            Assert.Equal("101", JDFUtils.BitmapToString(new[] { true, false, true }));
            Assert.Equal("", JDFUtils.BitmapToString(null));
            // Any character other than '1', here 'x', reads as false.
            Assert.Equal(new[] { true, false, true }, JDFUtils.StringToBitmap("1x1"));

            var dni = new DateSet(new[] { D(1, 2), D(1, 4) });
            // One bool per day of 1.1.–5.1., where index 0 is 1.1., so the days 2.1. and 4.1. set
            // indexes 1 and 3.
            var bitmapa = new Bitmapa(D(1, 1), D(1, 5), dni);
            Assert.Equal(new[] { false, true, false, true, false }, bitmapa.AsBoolArray());
            Assert.Equal(dni, bitmapa.ToDateSet(D(1, 1)));
            // The same indexes counted from 1.2. give 2.2. and 4.2.
            Assert.Equal(new[] { D(2, 2), D(2, 4) }, bitmapa.DajDatumy(D(2, 1)));
            Assert.Equal(new Bitmapa("01010"), bitmapa);
            // Drops the final day, leaving four entries.
            bitmapa.RemoveLast();
            Assert.Equal(new Bitmapa(new[] { false, true, false, true }), bitmapa);
        }
    }
}
