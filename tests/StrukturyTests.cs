/*
 * Tests for the date structures of a timetable library: day bitmaps over a date range, syntax
 * segments describing running days and their ordering and printing, fixed day codes with their
 * helper rules, vectors and matrices indexed by those codes, combinations, and a parseable date
 * range. Most dates come from March 2024 through M, Ms and R, so a number in a test is a day of
 * that month. Sviatky supplies the holiday bitmap that segment tests consult. Rozsah is the
 * KalendarNamespace range; the last test exercises the separate GalsaRa.Struktury.DatumovyRozsah.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaRa.Struktury;
using GalsaRa.Syntax;
using Xunit;
using Rozsah = KalendarNamespace.DatumovyRozsah;

namespace Tests
{
    public class StrukturyTests
    {
        /// <summary>
        /// March 2024 begins on a Friday, so 2.3. is a Saturday and 4.3. a Monday; the weekday
        /// expectations below rest on this.
        /// </summary>
        static DateTime M(int day) { return new DateTime(2024, 3, day); }
        static DateTime[] Ms(params int[] days) { return days.Select(M).ToArray(); }
        /// <summary>
        /// The @ prefix lets the keyword do serve as a parameter name. Both end days belong to the
        /// range: R(1, 10) negated still lists day 10.
        /// </summary>
        static Rozsah R(int od, int @do) { return new Rozsah(M(od), M(@do)); }

        // Holidays of 1.-31.3.2024: Good Friday 29.3.
        static Bitmapa Sviatky() { return new Bitmapa(R(1, 31), Ms(29)); }

        [Fact]
        public void BitmapaSetsAndReadsDays()
        {
            // Day 20 lies outside R(1, 10) and is ignored here and by the later Pridaj. b[1] is
            // true while day 1 is unset, so the int indexer counts from the range start at zero.
            var b = new Bitmapa(R(1, 10), Ms(2, 5, 20));
            Assert.True(b[1]);
            Assert.True(b[M(5)]);
            Assert.Equal(Ms(2, 5), b.ZapnuteDni);
            b.Pridaj(M(7));
            b.Pridaj(M(20));
            Assert.True(b.Obsahuje(M(7)));
            Assert.False(b.Obsahuje(M(20)));
            Assert.True(b.ObsahujeVsetky(Ms(2, 5, 7)));
            Assert.False(b.ObsahujeVsetky(Ms(2, 3)));
            // Odstran tells whether the day was set: true the first time, false once it is already
            // clear.
            Assert.True(b.Odstran(M(7)));
            Assert.False(b.Odstran(M(7)));
            // After removing day 7, only days 2 and 5 are set. Negation turns every other day of
            // the range on.
            b.Neguj();
            Assert.Equal(Ms(1, 3, 4, 6, 7, 8, 9, 10), b.ZapnuteDni);
        }

        [Fact]
        public void BitmapaJoinsAndAddsSegments()
        {
            // The full first operand loses days 5 and 6, the only days the second operand covers.
            var sum = new Bitmapa(R(1, 10), true) + new Bitmapa(R(5, 6));
            Assert.Equal(Ms(1, 2, 3, 4, 7, 8, 9, 10), sum.ZapnuteDni);
            // Prirataj applies a segment to a bitmap, with the holiday bitmap passed along; here
            // the ide segment adds days 5 to 7 to day 1.
            var plus = Bitmapa.Prirataj(new Bitmapa(R(1, 10), Ms(1)), new SyntaktickySegmentIde(R(5, 7), PevneKody.Denne), Sviatky());
            Assert.Equal(Ms(1, 5, 6, 7), plus.ZapnuteDni);
            // A nejde segment over days 2 and 3 clears them from an all-set bitmap.
            var minus = Bitmapa.Prirataj(new Bitmapa(R(1, 10), true), new SyntaktickySegmentNejde(R(2, 3)), Sviatky());
            Assert.Equal(Ms(1, 4, 5, 6, 7, 8, 9, 10), minus.ZapnuteDni);
        }

        [Fact]
        public void BitmapaRunsAndSubsets()
        {
            var b = new Bitmapa(R(1, 10), Ms(2, 3, 4, 8, 9, 10));
            // DajPodusek returns the run of days holding the given value around the date, such as
            // 2 to 4 set and 5 to 7 clear. Asking for set days at a clear date gives an empty
            // range.
            Assert.Equal(R(2, 4), b.DajPodusek(M(2), true));
            Assert.Equal(R(8, 10), b.DajPodusek(M(8), true));
            Assert.Equal(R(5, 7), b.DajPodusek(M(5), false));
            Assert.True(b.DajPodusek(M(5), true).JePrazdny);
            // The subset takes the range it is given and keeps b's set days inside it.
            var sub = b.DajPodmnozinu(R(3, 5));
            Assert.Equal(R(3, 5), sub.Platnost);
            Assert.Equal(Ms(3, 4), sub.ZapnuteDni);
            // Transformuj combines the bitmaps day by day through the delegate; with AND, only
            // days 2 and 9, set in both, remain.
            var both = Bitmapa.Transformuj(b, new Bitmapa(R(1, 10), Ms(1, 2, 9)), (x, y) => x && y);
            Assert.Equal(Ms(2, 9), both.ZapnuteDni);
            // Trimming the result leaves the range of its inputs as it was.
            both.OdstranNepokryteDniZoZaciatkuAKonca();
            // The trimmed range runs from the first set day to the last.
            Assert.Equal(R(2, 9), both.Platnost);
            Assert.Equal(R(1, 10), b.Platnost);
            // Operands with ranges 1-10 and 3-5 make Transformuj throw a plain Exception.
            var ex = Assert.Throws<Exception>(() => Bitmapa.Transformuj(b, sub, (x, y) => x));
            Assert.Equal("a a b musia mat rovnaku platnost!", ex.Message);
            var trimmed = new Bitmapa(R(1, 10), Ms(3, 4));
            trimmed.OdstranNepokryteDniZoZaciatkuAKonca();
            // Days 3 and 4 are the only set days, so trimming leaves a two-day range.
            Assert.Equal(R(3, 4), trimmed.Platnost);
            Assert.Equal(2, trimmed.PocetDni);
        }

        [Fact]
        public void BitmapaPrintsMonths()
        {
            var b = new Bitmapa(new Rozsah(new DateTime(2024, 2, 28), M(4)), new[] { new DateTime(2024, 2, 29), M(2) });
            // Wednesday 28.2. sits under the third weekday; March starts on a Friday.
            string nl = Environment.NewLine;
            // A set day prints as 1 and an unset day as 0, each followed by a tab, after a blank
            // for every earlier weekday. A line ends after Sunday 3.3. An extra break closes
            // February. Monday 4.3. starts the last line.
            Assert.Equal(" \t \t0\t1\t" + nl + nl + " \t \t \t \t0\t1\t0\t" + nl + "0\t", b.ToString());
        }

        [Fact]
        public void SegmentListIsNormalizedAndPrinted()
        {
            var platnost = new Rozsah(new DateTime(2024, 1, 1), M(31));
            var zoznam = new ZoznamSyntaxov(platnost, null, false, true, false)
            {
                new SyntaktickySegmentNejde(new DateTime(2024, 2, 20)),
                new SyntaktickySegmentIdeTiez(M(2)),
                new SyntaktickySegmentNejde(new DateTime(2024, 2, 14)),
                new SyntaktickySegmentIde(new Rozsah(platnost), PevneKody.PracovneDni),
            };
            // The segment over the whole validity comes first, then ide tiež, then the nejde dates
            // in date order, with the second nejde printed without its word.
            zoznam.Normalizuj();
            Assert.Equal("ide v X,ide tiež 2.3.,nejde 14.2.,20.2.", zoznam.ToString());
            // The segment over the whole validity has no range of its own after normalizing, which
            // is why ide v X prints no dates.
            Assert.Null(zoznam[0].DatumovyRozsah);
            // 5 + 4 for "ide v X", 5 + 4 for "ide tiež 2.3.", 5 + 4 for "nejde 14.2.", 4 for "20.2."
            Assert.Equal(31, zoznam.Hodnota);

            // With these constructor flags, ranges print as full dates with Roman month numerals,
            // as the expected string shows.
            var rok = new ZoznamSyntaxov(new Rozsah(new DateTime(2024, 1, 1), new DateTime(2025, 1, 1)), null, true, true, true)
            {
                new SyntaktickySegmentIde(R(4, 10), PevneKody.Pondelky | PevneKody.Soboty),
                new SyntaktickySegmentIdeKazdyNtyDen(3, R(1, 31)),
            };
            // NahradaTextuSegmentu maps a segment type to text printed in place of its own
            // wording, so the every-third-day segment reads každý tretí followed by its range.
            rok.NahradaTextuSegmentu[typeof(SyntaktickySegmentIdeKazdyNtyDen)] = "každý tretí";
            rok.Normalizuj();
            Assert.Equal("ide v '16' od 4.III.2024 do 10.III.2024,každý tretí od 1.III.2024 do 31.III.2024", rok.ToString());
        }

        [Fact]
        public void SegmentsAreOrderedByTypeRangeAndCodes()
        {
            // ide segments sort before nejde ones whatever their ranges. In the second pair, Denne
            // sorts ahead of PracovneDni even with the later range.
            Assert.True(new SyntaktickySegmentIde(R(5, 6), PevneKody.Denne) < new SyntaktickySegmentNejde(R(1, 2)));
            Assert.True(new SyntaktickySegmentIde(R(5, 6), PevneKody.Denne) < new SyntaktickySegmentIde(R(1, 2), PevneKody.PracovneDni));
            Assert.True(new SyntaktickySegmentNejde(R(1, 2)) < new SyntaktickySegmentNejde(R(3, 4)));
            // An empty range sorts before a real one, and two empty ones compare equal.
            Assert.True(new SyntaktickySegmentNejde(Rozsah.Prazdny) < new SyntaktickySegmentNejde(R(1, 2)));
            Assert.True(new SyntaktickySegmentNejde(Rozsah.Prazdny) == new SyntaktickySegmentNejde(Rozsah.Prazdny));
            // RaditNaZaciatok puts a segment ahead of one with an earlier range.
            var first = new SyntaktickySegmentNejde(R(3, 4)) { RaditNaZaciatok = true };
            Assert.True(first < new SyntaktickySegmentNejde(R(1, 2)));
            Assert.True(new SyntaktickySegmentNejde(R(1, 2)) == new SyntaktickySegmentNejde(R(1, 2)));
            Assert.True(new SyntaktickySegmentIde(R(1, 2), PevneKody.Stredy).Equals((object) new SyntaktickySegmentIde(R(1, 2), PevneKody.Stredy)));
        }

        [Fact]
        public void SegmentsCoverTheirDays()
        {
            var sviatky = Sviatky();
            var pondelky = new SyntaktickySegmentIde(R(1, 10), PevneKody.Pondelky);
            // 4.3. is a Monday and 5.3. a Tuesday, so only the first is covered.
            Assert.True(pondelky.PokryvaDatum(sviatky, M(4)));
            Assert.False(pondelky.PokryvaDatum(sviatky, M(5)));
            // A Sviatky segment yields only the holiday in its range.
            Assert.Equal(Ms(29), new SyntaktickySegmentIde(R(25, 29), PevneKody.Sviatky).ToBitmap(sviatky).ZapnuteDni);
            // A nejde segment becomes a bitmap over its own range with no day set.
            var nejde = new SyntaktickySegmentNejde(R(2, 3)).ToBitmap(sviatky);
            Assert.Equal(R(2, 3), nejde.Platnost);
            Assert.Empty(nejde.ZapnuteDni);
            // Counting starts at the segment's first day, so R(5, 10) gives 5 and 8. A step of 0
            // is rejected.
            Assert.Equal(Ms(1, 4, 7, 10), new SyntaktickySegmentIdeKazdyNtyDen(3, R(1, 10)).ToBitmap(sviatky).ZapnuteDni);
            Assert.Equal(Ms(5, 8), new SyntaktickySegmentIdeKazdyNtyDen(3, R(5, 10)).ToBitmap(sviatky).ZapnuteDni);
            Assert.Throws<ArgumentOutOfRangeException>(() => new SyntaktickySegmentIdeKazdyNtyDen(0, R(1, 10)));
        }

        [Fact]
        public void FixedCodeRules()
        {
            // The expected strings show one symbol per code: 1 for Pondelky, + for Sviatky, X for
            // PracovneDni and 6 for Soboty, with X written before 6. PodlaPotreby prints as pp.
            Assert.Equal("1+", PevneKodyHelper.DajPopis(PevneKody.Pondelky | PevneKody.Sviatky));
            Assert.Equal("X6", PevneKodyHelper.DajPopis(PevneKody.Soboty | PevneKody.PracovneDni));
            Assert.Equal("pp", PevneKodyHelper.DajPopis(PevneKody.PodlaPotreby));
            // Nedele is absorbed into Sviatky. PracovneDni, Soboty and Sviatky together make
            // Denne.
            Assert.Equal(PevneKody.Sviatky, PevneKodyHelper.Sucet(PevneKody.Nedele, PevneKody.Sviatky));
            Assert.Equal(PevneKody.Denne, PevneKodyHelper.Sucet(PevneKody.PracovneDni | PevneKody.Soboty, PevneKody.Sviatky));
            Assert.Equal(PevneKody.DniVTyzdni | PevneKody.Sviatky, PevneKodyHelper.Sucet(PevneKody.DniVTyzdni, PevneKody.PracovneDni | PevneKody.Sviatky));
            // The last argument says whether the date is a holiday. Holiday 29.3. is no working
            // day. Sviatky still covers Sunday 31.3. with the flag false, in line with Sucet
            // folding Nedele into Sviatky.
            Assert.True(PevneKodyHelper.Pokryva(PevneKody.PracovneDni, M(4), false));
            Assert.False(PevneKodyHelper.Pokryva(PevneKody.PracovneDni, M(29), true));
            Assert.True(PevneKodyHelper.Pokryva(PevneKody.Sviatky, M(29), true));
            Assert.True(PevneKodyHelper.Pokryva(PevneKody.Sviatky, M(31), false));
            Assert.True(PevneKodyHelper.Pokryva(PevneKody.Soboty, M(2), false));
            Assert.False(PevneKodyHelper.Pokryva(PevneKody.Pondelky, M(5), false));
            // Obsahuje is true for Denne with Pondelky but false with PracovneDni, and true for
            // two day sets that share Utorky.
            Assert.True(PevneKodyHelper.Obsahuje(PevneKody.Denne, PevneKody.Pondelky));
            Assert.False(PevneKodyHelper.Obsahuje(PevneKody.Denne, PevneKody.PracovneDni));
            Assert.True(PevneKodyHelper.Obsahuje(PevneKody.Pondelky | PevneKody.Utorky, PevneKody.Utorky | PevneKody.Piatky));
            Assert.False(PevneKodyHelper.Obsahuje(PevneKody.Pondelky, PevneKody.Utorky));
            // PracovneDni with Pondelky and Nedele with Sviatky are refused; PracovneDni with
            // Soboty is allowed.
            Assert.False(PevneKodyHelper.JePovolenaKombinacia(PevneKody.PracovneDni | PevneKody.Pondelky));
            Assert.False(PevneKodyHelper.JePovolenaKombinacia(PevneKody.Nedele | PevneKody.Sviatky));
            Assert.True(PevneKodyHelper.JePovolenaKombinacia(PevneKody.PracovneDni | PevneKody.Soboty));
            // Denne and Ziadny compare equal, Denne sorts before PracovneDni, and single weekdays
            // keep their weekday order.
            Assert.Equal(0, PevneKodyHelper.CompareTo(PevneKody.Denne, PevneKody.Ziadny));
            Assert.Equal(-1, PevneKodyHelper.CompareTo(PevneKody.Denne, PevneKody.PracovneDni));
            Assert.Equal(1, PevneKodyHelper.CompareTo(PevneKody.PracovneDni, PevneKody.Ziadny));
            Assert.True(PevneKodyHelper.CompareTo(PevneKody.Pondelky, PevneKody.Utorky) < 0);
            // Single codes map to indices 0 to 8, with PracovneDni at 7 and Sviatky at 8. Combined
            // Denne has no index, and 9 is out of range. This is why vectors print nine values.
            Assert.Equal(8, PevneKodyHelper.PevnyKodToIndex(PevneKody.Sviatky));
            Assert.Equal(-1, PevneKodyHelper.PevnyKodToIndex(PevneKody.Denne));
            Assert.Equal(PevneKody.PracovneDni, PevneKodyHelper.IndexToPevnyKod(7));
            Assert.Throws<ArgumentOutOfRangeException>(() => PevneKodyHelper.IndexToPevnyKod(9));
        }

        [Fact]
        public void VectorsOfFixedCodes()
        {
            // The constructor fills all nine entries with its argument. Setting Pondelky to 5
            // changes only the first value, so the operators work entry by entry: 5 + 1, 2 + 1,
            // and so on.
            var a = new VektorPKFloat(2);
            var b = new VektorPKFloat(1);
            a[PevneKody.Pondelky] = 5;
            Assert.Equal("6 3 3 3 3 3 3 3 3", (a + b).ToString());
            Assert.Equal("4 1 1 1 1 1 1 1 1", (a - b).ToString());
            Assert.Equal("5 2 2 2 2 2 2 2 2", (a / b).ToString());
            // The entries for Pondelky and Sviatky are added: 5 + 2.
            Assert.Equal(7, a.DajSucet(PevneKody.Pondelky | PevneKody.Sviatky));

            var v = new VektorPK<int>();
            v[0] = 3; v[1] = 1; v[2] = 3; v[7] = 3;
            var usporiadany = new UsporiadanyVektorPK<int>(v);
            // Codes sort by value, highest first. Ties follow the all-zero order X, +, 1 to 7.
            // Value 3 gives X 1 3, value 1 gives 2, and the zeros give + 4 5 6 7.
            Assert.Equal("X 1 3 2 + 4 5 6 7", usporiadany.ToString());
            Assert.Equal("3 3 3 1 0 0 0 0 0", usporiadany.Hodnoty.ToString());
            Assert.Equal("X + 1 2 3 4 5 6 7", new UsporiadanyVektorPK<int>(new VektorPK<int>()).ToString());

            var pokrytie = new VektorPKFloat(1);
            pokrytie[PevneKody.Stredy] = 4;
            pokrytie[PevneKody.Sviatky] = 0;
            // Stredy holds the largest value and Sviatky the smallest, so 3 leads and + trails,
            // with the rest in tie order.
            Assert.Equal("3 X 1 2 4 5 6 7 +", new UsporiadanyVektorPomeruPokrytia(pokrytie, new VektorPKFloat(2)).ToString());
        }

        /// <summary>
        /// Each operation of this minimal ICislo over int returns a new instance, and Vydel divides
        /// as integers; results are read through V.
        /// </summary>
        class Cislo : ICislo<Cislo>
        {
            public Cislo(int v) { V = v; }
            public int V;
            public Cislo Hodnota { get { return this; } }
            public Cislo Pripocitaj(Cislo b) { return new Cislo(V + b.V); }
            public Cislo Odpocitaj(Cislo b) { return new Cislo(V - b.V); }
            public Cislo Vynasob(Cislo b) { return new Cislo(V * b.V); }
            public Cislo Vydel(Cislo b) { return new Cislo(V / b.V); }
        }

        [Fact]
        public void Matrices()
        {
            // Rows come first. PridajRiadok and PridajStlpec append a row or column filled with
            // their argument, as the 3 by 3 printout shows.
            var m = new Matica<int>(2, 2, 7);
            m.PridajRiadok(1);
            m.PridajStlpec(0);
            Assert.Equal(3, m.Riadkov);
            Assert.Equal("\n7\t7\t0\t\n7\t7\t0\t\n1\t1\t0\t\n".Replace("\n", Environment.NewLine), m.ToString());
            // The same cells built another way compare equal. A changed cell or another shape
            // makes Equals false.
            var same = new Matica<int>(3, 3, 7);
            same.NastavVsetkyHodnotyVRiadku(2, 1);
            same.NastavVsetkyHodnotyVStlpci(2, 0);
            Assert.True(m.Equals(same));
            same[0, 0] = 8;
            Assert.False(m.Equals(same));
            Assert.False(m.Equals(new Matica<int>(3, 2, 7)));

            // MaticaPK has one column per code, so Sviatky and index 8 reach the same cell.
            var pk = new MaticaPK<int>(1);
            pk[0, PevneKody.Sviatky] = 5;
            Assert.Equal(5, pk[0, 8]);

            // Every cell holds 6 or 3, so sum, difference, product and integer quotient give 9, 3,
            // 18 and 2, read at different columns.
            var a = new MaticaPKCisel<Cislo>(1, new Cislo(6));
            var b = new MaticaPKCisel<Cislo>(1, new Cislo(3));
            Assert.Equal(9, (a + b)[0, 8].V);
            Assert.Equal(3, (a - b)[0, 0].V);
            Assert.Equal(18, (a * b)[0, 4].V);
            Assert.Equal(2, (a / b)[0, 2].V);
            Assert.Equal(6, a[0, PevneKody.Nedele].V);
            // A 2-row or an 8-column operand against a 1 by 9 matrix throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => a + new MaticaCisel<Cislo>(2, 9, new Cislo(1)));
            Assert.Throws<InvalidOperationException>(() => a / new MaticaCisel<Cislo>(1, 8, new Cislo(1)));
        }

        [Fact]
        public void CombinationsOfDistinctItems()
        {
            // The repeated 3 counts once, and pairs come in input order. Zero items gives one
            // empty combination; more items than exist gives none.
            Assert.Equal(new[] { new[] { 1, 2 }, new[] { 1, 3 }, new[] { 2, 3 } }, new Combinations<int>(new[] { 1, 2, 3, 3 }, 2));
            Assert.Single(new Combinations<int>(new[] { 1, 2 }, 0));
            Assert.Empty(new Combinations<int>(new[] { 1, 2 }, 3));
            Assert.Throws<ArgumentNullException>(() => new Combinations<int>(null, 1));
        }

        [Fact]
        public void StrukturyDatumovyRozsah()
        {
            // The text form is two d.M.yyyy dates joined by a hyphen; a single date does not
            // parse.
            var r = GalsaRa.Struktury.DatumovyRozsah.Parse("1.3.2024-10.3.2024");
            Assert.Equal(M(10), r.DatumDo);
            GalsaRa.Struktury.DatumovyRozsah bad;
            Assert.False(GalsaRa.Struktury.DatumovyRozsah.TryParse("1.3.2024", out bad));
            // Noon of the end day still counts as inside the range, while the next day does not.
            Assert.True(r.Obsahuje(M(10).AddHours(12)));
            Assert.False(r.Obsahuje(M(11)));
            // A range given with its ends reversed is still contained.
            Assert.True(r.Obsahuje(new GalsaRa.Struktury.DatumovyRozsah(M(3), M(2))));
            // Adding a one-day range widens the range to 1.-20.3., and the reversed constructor
            // arguments compare equal to it.
            var spolu = r + new GalsaRa.Struktury.DatumovyRozsah(M(20));
            Assert.True(spolu == new GalsaRa.Struktury.DatumovyRozsah(M(20), M(1)));
            Assert.Equal("1.3.2024-20.3.2024", spolu.ToString());
            Assert.True(new GalsaRa.Struktury.DatumovyRozsah().JePrazdny);
        }
    }
}
