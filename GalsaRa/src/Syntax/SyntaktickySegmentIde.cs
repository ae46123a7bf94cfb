/*
 * A positive segment whose covered days enter the bitmap as they are, with Text set from
 * Resources.Runs by InicializujRetazce. The date constructor wraps a single day in a one-day
 * range, and the range-only constructor passes no fixed codes (0).
 */
using System;
using GalsaRa.Struktury;
using KalendarNamespace;
using DatumovyRozsah = KalendarNamespace.DatumovyRozsah;

namespace GalsaRa.Syntax
{
  public class SyntaktickySegmentIde : SyntaktickySegmentBase
  {
    public SyntaktickySegmentIde(DatumovyRozsah datumovyRozsah) : this(datumovyRozsah, 0)
    {
    }


    public SyntaktickySegmentIde(DateTime datum, PevneKody pevneKody) : this(new DatumovyRozsah(datum), pevneKody)
    {
    }


    public SyntaktickySegmentIde(DatumovyRozsah datumovyRozsah, PevneKody pevneKody) : base(datumovyRozsah, pevneKody)
    {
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
      Text = Resources.Runs;
    }
  }
}
