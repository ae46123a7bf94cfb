/*
 * Holds segments and prepares them for display: Normalizuj loads their texts for the stored
 * culture, applies per-type overrides, sorts them with the segments' CompareTo, and sets display
 * flags. These flags make a repeated text or repeated codes print only once. ToString joins the
 * segments with commas, and Hodnota sums their cached scores, so Normalizuj is meant to run before
 * either one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using KalendarNamespace;
using DatumovyRozsah = KalendarNamespace.DatumovyRozsah;
using GalsaRa.Struktury;

namespace GalsaRa.Syntax
{
  public class ZoznamSyntaxov : List<ISyntaktickySegment>
  {
    private readonly DatumovyRozsah _platnostCelejBitmapy;


    private readonly CultureInfo _cultureInfo;


    private readonly bool _rimskeOznacenieMesiacov;


    private readonly bool _zobrazovatRokVPopise;


    private readonly bool _pevneKodyVApostrofoch;

    /// <summary>
    /// Copies the settings and the entries of the given list.
    /// </summary>
    public ZoznamSyntaxov(ZoznamSyntaxov zoznamSyntaxov) : this(zoznamSyntaxov._platnostCelejBitmapy, zoznamSyntaxov._cultureInfo, zoznamSyntaxov._rimskeOznacenieMesiacov, zoznamSyntaxov._zobrazovatRokVPopise, zoznamSyntaxov._pevneKodyVApostrofoch)
    {
      AddRange(zoznamSyntaxov);
    }


    public ZoznamSyntaxov(DatumovyRozsah platnostCelejBitmapy, CultureInfo cultureInfo, bool rimskeOznacenieMesiacov, bool zobrazovatRokVPopise, bool pevneKodyVApostrofoch)
    {
      _platnostCelejBitmapy = platnostCelejBitmapy;
      _cultureInfo = cultureInfo;
      _rimskeOznacenieMesiacov = rimskeOznacenieMesiacov;
      _zobrazovatRokVPopise = zobrazovatRokVPopise;
      _pevneKodyVApostrofoch = pevneKodyVApostrofoch;
      NahradaTextuSegmentu = new Dictionary<Type, string>();
    }


    /// <summary>
    /// Maps a segment type to a text that replaces the one set by InicializujRetazce.
    /// </summary>
    public Dictionary<Type, string> NahradaTextuSegmentu { get; private set; }


    public void Normalizuj()
    {
      NastavTextySegmentov();
      Sort();
      // Years are printed only when the option is on and the validity reaches at least one year
      // past its start; a validity one day short of that gives false.
      var zapisovatRoky = _zobrazovatRokVPopise && _platnostCelejBitmapy.Koniec >= _platnostCelejBitmapy.Zaciatok.AddYears(1);
      string text = null;
      var pevneKody = PevneKody.Ziadny;
      foreach (var segment in this)
      {
        segment.ZapisovatRoky = zapisovatRoky;
        segment.PevneKodyVApostrofoch = _pevneKodyVApostrofoch;
        segment.RimskeOznacenieMesiacov = _rimskeOznacenieMesiacov;
        // A positive segment spanning the whole validity loses its range, so no date part is
        // printed for it.
        if (segment.Pozitivny && segment.DatumovyRozsah == _platnostCelejBitmapy)
        {
          segment.DatumovyRozsah = null;
        }
        var textSegmentu = segment.Text;
        // A text is shown only when it differs from the previous segment's text, and a new text
        // resets the remembered codes.
        if (textSegmentu != text)
        {
          pevneKody = PevneKody.Ziadny;
          segment.ZobrazovatText = true;
        }
        else
        {
          segment.ZobrazovatText = false;
        }
        // Codes are shown only when they differ from the last codes shown under the same text and
        // the segment has no range or spans more than one day. Two multi-day segments with equal
        // text and codes therefore print the codes once.
        segment.ZobrazovatPevneKody = (pevneKody != segment.PevneKody && (segment.DatumovyRozsah == null || segment.DatumovyRozsah.PocetDni > 1));
        if (segment.ZobrazovatPevneKody)
        {
          pevneKody = segment.PevneKody;
        }
        text = textSegmentu;
      }
    }


    public int Hodnota
    {
      get
      {
        var hodnota = 0;
        foreach (var segment in this)
        {
          // The score is computed lazily, once per segment.
          if (segment.Hodnota < 0)
          {
            segment.VypocitajHodnotu();
          }
          hodnota += segment.Hodnota;
        }
        return hodnota;
      }
    }


    private void NastavTextySegmentov()
    {
      // Resources.Culture is global state, set here before any segment reads its strings.
      Resources.Culture = _cultureInfo;
      foreach (var segment in this)
      {
        segment.InicializujRetazce();
        string text;
        if (NahradaTextuSegmentu.TryGetValue(segment.GetType(), out text))
        {
          // The override is applied after InicializujRetazce, since that call would otherwise
          // overwrite it.
          segment.Text = text;
        }
      }
    }


    public override string ToString()
    {
      var stringBuilder = new StringBuilder();
      foreach (var segment in this)
      {
        if (stringBuilder.Length > 0)
        {
          stringBuilder.Append(",");
        }
        stringBuilder.Append(segment.ToString());
      }
      return stringBuilder.ToString();
    }
  }
}
