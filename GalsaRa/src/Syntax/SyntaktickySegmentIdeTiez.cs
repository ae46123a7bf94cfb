/*
 * A positive segment whose fixed codes are never shown: ZobrazovatPevneKody always reads false and
 * its setter discards values. VypocitajHodnotu and ToString repeat the base logic minus the code
 * part, and InicializujRetazce sets Text from Resources.RunsAlso.
 */
using System;
using System.Text;
using KalendarNamespace;
using DatumovyRozsah = KalendarNamespace.DatumovyRozsah;
using GalsaRa.Struktury;

namespace GalsaRa.Syntax
{
  public class SyntaktickySegmentIdeTiez : SyntaktickySegmentBase
  {
    public SyntaktickySegmentIdeTiez(DateTime datum) : this(new DatumovyRozsah(datum))
    {
    }


    public SyntaktickySegmentIdeTiez(DatumovyRozsah datumovyRozsah) : base(datumovyRozsah, 0)
    {
    }


    public override bool Pozitivny
    {
      get
      {
        return true;
      }
    }

    public override bool ZobrazovatPevneKody
    {
      get
      {
        return false;
      }
      // The empty setter makes assignments such as the one in ZoznamSyntaxov.Normalizuj have no
      // effect.
      set
      {
      }
    }
    public override void InicializujRetazce()
    {
      base.InicializujRetazce();
      Text = Resources.RunsAlso;
    }


    /// <summary>
    /// The score is 5 for shown text plus 4 for a one-day range or 15 for a longer one; shown text
    /// over 7 days gives 20.
    /// </summary>
    public override void VypocitajHodnotu()
    {
      _hodnota = 0;
      if (ZobrazovatText)
      {
        _hodnota += 5;
      }
      if (DatumovyRozsah != null && !DatumovyRozsah.JePrazdny)
      {
        if (DatumovyRozsah.PocetDni == 1)
        {
          _hodnota += 4;
          return;
        }
        _hodnota += 15;
      }
    }


    /// <summary>
    /// Unlike the base ToString, this one does not call InicializujRetazce, so it relies on _od and
    /// _do already having been loaded.
    /// </summary>
    public override string ToString()
    {
      var stringBuilder = new StringBuilder();
      if (ZobrazovatText)
      {
        stringBuilder.Append(Text);
      }
      if (DatumovyRozsah != null && !DatumovyRozsah.JePrazdny)
      {
        if (stringBuilder.Length > 0)
        {
          stringBuilder.Append(" ");
        }
        if (DatumovyRozsah.PocetDni == 1)
        {
          stringBuilder.AppendFormat("{0}", Datum2String(DatumovyRozsah.Zaciatok));
        }
        else
        {
          stringBuilder.AppendFormat("{0} {1} {2} {3}", _od, Datum2String(DatumovyRozsah.Zaciatok), _do, Datum2String(DatumovyRozsah.Koniec));
        }
      }
      return stringBuilder.ToString();
    }
  }
}
