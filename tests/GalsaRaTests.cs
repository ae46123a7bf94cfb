using System;
using System.Collections.Generic;
using System.Linq;
using KalendarNamespace;
using Xunit;

namespace Tests
{
    public class GalsaRaTests
    {
        static readonly DateTime Od = new DateTime(2024, 1, 1), Do = new DateTime(2024, 3, 31);

        static DateSet Sviatky() { return new DateSet(GalsaRa.Utils.DajSviatky(Od, Do, false, false)); }

        [Fact]
        public void CompoundTextOfWorkdaysWithExceptions()
        {
            var sviatky = Sviatky();
            var dni = DateRange(Od, Do).Where(d => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday && !sviatky.Contains(d) && d != new DateTime(2024, 2, 14)).ToList();
            dni.Add(new DateTime(2024, 3, 2));
            Assert.Equal("ide v X, nejde 14.2., ide tiež 2.3.", GalsaRa.GalsaRa.GetCompoundText(Od, Do, sviatky, new DateSet(dni), true, false));
        }

        static IEnumerable<DateTime> DateRange(DateTime od, DateTime @do) { return new DateRange(od, @do); }
    }
}
