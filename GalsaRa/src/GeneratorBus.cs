/*
 * Builds a Generator from holidays, a culture (CultureInfo.CurrentCulture when omitted) and a
 * bitmap. It passes them to the base unchanged and switches off RimskeOznacenieMesiacov,
 * PovolitRozsahyPoznamkyIdeTiez, AutomatickyHladatPodobdobia and PouzitSegmentIdeKazdyNtyDen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GalsaRa.Struktury;

namespace GalsaRa
{
  public class GeneratorBus : Generator
  {
    public GeneratorBus(IEnumerable<DateTime> sviatky, Bitmapa bitmapa) : this(sviatky, CultureInfo.CurrentCulture, bitmapa)
    {
    }


    public GeneratorBus(IEnumerable<DateTime> sviatky, CultureInfo cultureInfo, Bitmapa bitmapa) : base(sviatky, cultureInfo, bitmapa)
    {
      RimskeOznacenieMesiacov = false;
      PovolitRozsahyPoznamkyIdeTiez = false;
      AutomatickyHladatPodobdobia = false;
      PouzitSegmentIdeKazdyNtyDen = false;
    }
  }
}
