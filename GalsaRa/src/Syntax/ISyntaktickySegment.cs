/*
 * Contract for a sortable segment that has a date range, fixed weekday and holiday codes from
 * PevneKody, display text and display switches, and a computed integer value. PokryvaDatum and
 * ToBitmap both receive a holidays bitmap, presumably so codes such as Sviatky can be evaluated.
 */
namespace GalsaRa.Syntax
{
  using System;
  using System.Collections.Generic;
  using KalendarNamespace;
  using DatumovyRozsah = KalendarNamespace.DatumovyRozsah;

  using Struktury;


  #region interface

  public interface ISyntaktickySegment : IComparable<ISyntaktickySegment>
  {
    bool RaditNaZaciatok { get; set; }

    bool Pozitivny { get; }

    bool ZobrazovatText { get; set; }

    bool ZobrazovatPevneKody { get;  set; }

    PevneKody PevneKody { get; }

    List<int> DajIndexyPevnychKodov();

    DatumovyRozsah DatumovyRozsah { get; set; }

    string Text { get; set; }
    void InicializujRetazce();



    bool ZapisovatRoky { get; set; }
    bool PevneKodyVApostrofoch { get; set; }
    bool RimskeOznacenieMesiacov { get; set; }



    int Hodnota { get; }
    void VypocitajHodnotu();

    /// <summary>
    /// Both take the holidays bitmap as input because PevneKody includes holiday and working-day
    /// flags.
    /// </summary>
    bool PokryvaDatum(Bitmapa sviatky, DateTime datum);
    Bitmapa ToBitmap(Bitmapa sviatky);
  }

  #endregion
}
