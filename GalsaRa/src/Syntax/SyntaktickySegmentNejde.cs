/*
 * A negative segment: Pozitivny is false, so ToBitmap inverts its covered days, and the base
 * ToString and VypocitajHodnotu skip the code part. Text comes from Resources.RunsNot.
 */
using System;
using KalendarNamespace;
using DatumovyRozsah = KalendarNamespace.DatumovyRozsah;
using GalsaRa.Struktury;

namespace GalsaRa.Syntax
{
  public class SyntaktickySegmentNejde : SyntaktickySegmentBase
  {
    public SyntaktickySegmentNejde(DateTime datum) : this(new DatumovyRozsah(datum))
    {
    }


    public SyntaktickySegmentNejde(DatumovyRozsah datumovyRozsah) : base(datumovyRozsah, 0)
    {
    }


    public override bool Pozitivny
    {
      get
      {
        return false;
      }
    }

    public override void InicializujRetazce()
    {
      base.InicializujRetazce();
      Text = Resources.RunsNot;
    }
  }
}
