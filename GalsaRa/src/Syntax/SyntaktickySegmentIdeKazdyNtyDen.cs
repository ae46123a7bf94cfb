/*
 * A positive segment that covers every Perioda-th day, counted from the start of its range or of
 * the holiday validity when the range is null. It ignores PevneKody entirely, and its Text embeds
 * the period number.
 */
using System;
using KalendarNamespace;
using DatumovyRozsah = KalendarNamespace.DatumovyRozsah;
using GalsaRa.Struktury;

namespace GalsaRa.Syntax
{
  public class SyntaktickySegmentIdeKazdyNtyDen : SyntaktickySegmentBase
  {
    private int _perioda;
    public SyntaktickySegmentIdeKazdyNtyDen(int perioda, DatumovyRozsah datumovyRozsah) : base(datumovyRozsah, 0)
    {
      // A period of 0 would make the modulo in PokryvaDatum divide by zero.
      if (perioda < 1)
      {
        throw new ArgumentOutOfRangeException("perioda");
      }
      Perioda = perioda;
    }


    public int Perioda
    {
      get
      {
        return _perioda;
      }
      set
      {
        _perioda = value;
        // Rebuilds Text so that the displayed number follows the new period.
        InicializujRetazce();
      }
    }


    public override bool Pozitivny
    {
      get
      {
        return true;
      }
    }


    public override void InicializujRetazce()
    {
      base.InicializujRetazce();
      Text = string.Format(Resources.RunsEveryNDay, Perioda);
    }


    public override bool PokryvaDatum(Bitmapa sviatky, DateTime datum)
    {
      var datumovyRozsah = DatumovyRozsah;
      if (DatumovyRozsah == null)
      {
        datumovyRozsah = sviatky.Platnost;
      }
      if (!datumovyRozsah.Obsahuje(datum))
      {
        return false;
      }
      // For example, with Perioda 3 the day offsets 0, 3 and 6 from the range start are covered
      // and all others are not.
      return (datum - datumovyRozsah.Zaciatok).Days % Perioda == 0;
    }
  }
}
