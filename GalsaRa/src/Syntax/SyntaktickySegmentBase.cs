/*
 * Models one schedule segment as a date range, a PevneKody flag set and a text; the subclass's
 * Pozitivny decides whether covered days are kept or inverted when ToBitmap builds a Bitmapa from
 * PokryvaDatum. CompareTo gives the sort order used when a list of segments is sorted.
 * VypocitajHodnotu caches a length-like score in _hodnota. ToString renders text, codes and dates
 * using the static strings _denne, _od and _do, which all segments share and InicializujRetazce
 * loads from Resources.
 */
using System;
using System.Collections.Generic;
using System.Text;
using KalendarNamespace;
using DatumovyRozsah = KalendarNamespace.DatumovyRozsah;
using GalsaRa.Struktury;

namespace GalsaRa.Syntax
{
  public abstract class SyntaktickySegmentBase : ISyntaktickySegment, IComparable<ISyntaktickySegment>
  {
    /// <summary>
    /// CompareTo ranks differing types by their index here: Ide, then KazdyNtyDen, IdeTiez, Nejde.
    /// A type not in the array gets index -1 and sorts before all of them.
    /// </summary>
    private readonly Type[] PriorityTypovSegmentov = { typeof(SyntaktickySegmentIde), typeof(SyntaktickySegmentIdeKazdyNtyDen), typeof(SyntaktickySegmentIdeTiez), typeof(SyntaktickySegmentNejde) };
    /// <summary>
    /// Index 0 is an unused placeholder so that DateTime.Month (1 to 12) indexes the array
    /// directly.
    /// </summary>
    private static readonly string[] rimskeMesiace = { "", "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X", "XI", "XII" };
    protected bool _zobrazovatText;
    protected bool _zobrazovatPevneKody;
    /// <summary>
    /// The value -1 marks a score not yet computed; ZoznamSyntaxov.Hodnota calls VypocitajHodnotu
    /// only while it is negative.
    /// </summary>
    protected int _hodnota;
    protected PevneKody _pevneKody;
    protected string _pevneKodyPopis;
    /// <summary>
    /// These are static, so every segment shares them and the culture of the latest
    /// InicializujRetazce call applies to all.
    /// </summary>
    protected static string _denne;
    protected static string _od;
    protected static string _do;

    public abstract bool Pozitivny { get; }


    /// <summary>
    /// Uses an empty range and no fixed codes (0).
    /// </summary>
    protected SyntaktickySegmentBase() : this(DatumovyRozsah.Prazdny, 0)
    {
    }


    protected SyntaktickySegmentBase(DateTime datum, PevneKody pevneKody) : this(new DatumovyRozsah(datum), pevneKody)
    {
    }


    protected SyntaktickySegmentBase(DatumovyRozsah datumovyRozsah, PevneKody pevneKody)
    {
      _hodnota = -1;
      _zobrazovatText = true;
      _zobrazovatPevneKody = true;
      DatumovyRozsah = datumovyRozsah;
      // Assigning through the property also fills _pevneKodyPopis.
      PevneKody = pevneKody;
    }


    public bool RaditNaZaciatok { get; set; }


    public bool ZobrazovatText
    {
      get
      {
        return _zobrazovatText;
      }
      set
      {
        _zobrazovatText = value;
      }
    }
    public virtual bool ZobrazovatPevneKody
    {
      get
      {
        return _zobrazovatPevneKody;
      }
      set
      {
        _zobrazovatPevneKody = value;
      }
    }


    public bool PevneKodyVApostrofoch { get; set; }


    public PevneKody PevneKody
    {
      get
      {
        return _pevneKody;
      }
      set
      {
        _pevneKody = value;
        // The description is cached here because both VypocitajHodnotu and ToString read it.
        _pevneKodyPopis = PevneKodyHelper.DajPopis(_pevneKody);
      }
    }


    public DatumovyRozsah DatumovyRozsah { get; set; }


    public virtual bool ZapisovatRoky { get; set; }


    public bool RimskeOznacenieMesiacov { get; set; }


    public string Text { get; set; }


    public virtual int Hodnota
    {
      get
      {
        return _hodnota;
      }
    }


    /// <summary>
    /// Returns the indices of those ZakladnePevneKody entries whose bits are all set in PevneKody.
    /// An entry equal to 0 would always match.
    /// </summary>
    public List<int> DajIndexyPevnychKodov()
    {
      var list = new List<int>();
      for (var i = 0; i < PevneKodyHelper.ZakladnePevneKody.Length; i++)
      {
        var pevneKody = PevneKodyHelper.ZakladnePevneKody[i];
        if ((PevneKody & pevneKody) == pevneKody)
        {
          list.Add(i);
        }
      }
      return list;
    }


    public virtual void InicializujRetazce()
    {
      _denne = Resources.Everyday;
      _od = Resources.From;
      _do = Resources.To;
    }


    public int CompareTo(ISyntaktickySegment other)
    {
      int vysledok;
      if (GetType() != other.GetType())
      {
        // When the types differ, the comparison first uses their priority index, and later steps
        // run only on a tie.
        vysledok = Array.IndexOf(PriorityTypovSegmentov, GetType()).CompareTo(Array.IndexOf(PriorityTypovSegmentov, other.GetType()));
        if (vysledok != 0)
        {
          return vysledok;
        }
      }
      // A null range and an empty range are treated alike.
      var bezRozsahu = DatumovyRozsah == null || DatumovyRozsah.JePrazdny;
      var inyBezRozsahu = other.DatumovyRozsah == null || other.DatumovyRozsah.JePrazdny;
      // Two segments without a real range are ordered by Pozitivny alone.
      if (bezRozsahu && inyBezRozsahu)
      {
        return Pozitivny.CompareTo(other.Pozitivny);
      }
      // A segment without a range sorts before one that has a range.
      if (bezRozsahu)
      {
        return -1;
      }
      if (inyBezRozsahu)
      {
        return 1;
      }
      // The operands are reversed so that a segment with RaditNaZaciatok set sorts first.
      vysledok = other.RaditNaZaciatok.CompareTo(RaditNaZaciatok);
      if (vysledok != 0)
      {
        return vysledok;
      }
      vysledok = PevneKodyHelper.CompareTo(PevneKody, other.PevneKody);
      if (vysledok != 0)
      {
        return vysledok;
      }
      if (other.PevneKody != PevneKody)
      {
        // On an otherwise tied comparison, Denne sorts before any other code value.
        if (other.PevneKody == PevneKody.Denne)
        {
          return 1;
        }
        if (PevneKody == PevneKody.Denne)
        {
          return -1;
        }
      }
      // The operands are reversed again, so a larger enum value sorts first.
      vysledok = other.PevneKody.CompareTo(PevneKody);
      if (vysledok != 0)
      {
        return vysledok;
      }
      // The last tie-breaker is the start date, earliest first.
      return DatumovyRozsah.Zaciatok.CompareTo(other.DatumovyRozsah.Zaciatok);
    }


    public static bool operator <(SyntaktickySegmentBase segment1, SyntaktickySegmentBase segment2)
    {
      return segment1.CompareTo(segment2) < 0;
    }


    /// <summary>
    /// Unlike Equals, which compares range, codes and Text, == is true whenever CompareTo ties. It
    /// is also true when both operands are null.
    /// </summary>
    public static bool operator ==(SyntaktickySegmentBase segment1, SyntaktickySegmentBase segment2)
    {
      if ((object) segment1 == null || (object) segment2 == null)
      {
        return (object) segment1 == null && (object) segment2 == null;
      }
      return segment1.CompareTo(segment2) == 0;
    }


    public static bool operator !=(SyntaktickySegmentBase segment1, SyntaktickySegmentBase segment2)
    {
      return !(segment1 == segment2);
    }


    public static bool operator >(SyntaktickySegmentBase segment1, SyntaktickySegmentBase segment2)
    {
      return segment1.CompareTo(segment2) > 0;
    }


    /// <summary>
    /// The score adds 5 for shown text and 6 for shown Denne or Ziadny on a range other than one
    /// day. Other codes add 3 plus the description length. A one-day range adds 4, and a longer
    /// range adds 15. For example, shown text with Denne over a 10-day range gives 5 + 6 + 15 = 26.
    /// </summary>
    public virtual void VypocitajHodnotu()
    {
      _hodnota = 0;
      if (ZobrazovatText)
      {
        _hodnota += 5;
      }
      if (ZobrazovatPevneKody && Pozitivny)
      {
        if (PevneKody == PevneKody.Denne || PevneKody == PevneKody.Ziadny)
        {
          _hodnota += DatumovyRozsah != null && DatumovyRozsah.PocetDni == 1 ? 0 : 6;
        }
        else if (PevneKody != PevneKody.Ziadny)
        {
          _hodnota += 3 + _pevneKodyPopis.Length;
        }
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
    /// Produces day, a dot, the month, a dot, and then the year if ZapisovatRoky is set. Day 5 of
    /// month 3 gives "5.3.", or "5.III." with Roman numerals.
    /// </summary>
    protected string Datum2String(DateTime datum)
    {
      var stringBuilder = new StringBuilder();
      stringBuilder.Append(datum.Day);
      stringBuilder.Append(".");
      stringBuilder.Append(RimskeOznacenieMesiacov ? rimskeMesiace[datum.Month] : datum.Month.ToString());
      stringBuilder.Append(".");
      if (ZapisovatRoky)
      {
        stringBuilder.Append(datum.Year);
      }
      return stringBuilder.ToString();
    }


    /// <summary>
    /// A null range does not restrict the dates. Denne and Ziadny cover every date in the range,
    /// while other codes are checked against the holiday bitmap entry at that day's index.
    /// </summary>
    public virtual bool PokryvaDatum(Bitmapa sviatky, DateTime datum)
    {
      if (DatumovyRozsah != null && !DatumovyRozsah.Obsahuje(datum))
      {
        return false;
      }
      var indexDna = sviatky.Platnost.DajIndexDna(datum);
      return PevneKody == PevneKody.Denne || PevneKody == PevneKody.Ziadny || PevneKodyHelper.Pokryva(PevneKody, datum, sviatky[indexDna]);
    }


    public Bitmapa ToBitmap(Bitmapa sviatky)
    {
      // Without a range of its own, the segment is evaluated over the holiday bitmap's whole
      // validity.
      var datumovyRozsah = DatumovyRozsah ?? sviatky.Platnost;
      var bitmapa = new Bitmapa(datumovyRozsah);
      for (var dateTime = datumovyRozsah.Zaciatok; dateTime <= datumovyRozsah.Koniec; dateTime = dateTime.AddDays(1))
      {
        if (PokryvaDatum(sviatky, dateTime))
        {
          bitmapa.Pridaj(dateTime);
        }
      }
      // For negative segments the collected days are inverted, so the result marks the days the
      // segment does not exclude.
      if (!Pozitivny)
      {
        bitmapa.Neguj();
      }
      return bitmapa;
    }


    public bool Equals(SyntaktickySegmentBase other)
    {
      if ((object) other == null)
      {
        return false;
      }
      if ((object) this == (object) other)
      {
        return true;
      }
      return object.Equals(other.DatumovyRozsah, DatumovyRozsah) && object.Equals(other._pevneKody, _pevneKody) && object.Equals(other.Text, Text);
    }


    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return false;
      }
      if ((object) this == obj)
      {
        return true;
      }
      // Exact type equality is required here, while the typed Equals overload ignores type.
      if (obj.GetType() != GetType())
      {
        return false;
      }
      return Equals((SyntaktickySegmentBase) obj);
    }
    public override int GetHashCode()
    {
      // The hash uses the same three fields as Equals, so equal segments hash equally.
      return ((((DatumovyRozsah != null ? DatumovyRozsah.GetHashCode() : 0) * 397) ^ _pevneKody.GetHashCode()) * 397) ^ (Text != null ? Text.GetHashCode() : 0);
    }


    public override string ToString()
    {
      // Loads the shared strings if no segment has initialized them yet.
      if (_denne == null)
      {
        InicializujRetazce();
      }
      var stringBuilder = new StringBuilder();
      if (ZobrazovatText)
      {
        stringBuilder.Append(Text);
      }
      if (ZobrazovatPevneKody && Pozitivny)
      {
        if (PevneKody == PevneKody.Denne || PevneKody == PevneKody.Ziadny)
        {
          // Ziadny is rendered with the same everyday word as Denne.
          stringBuilder.Append(" " + _denne);
        }
        else if (PevneKody != PevneKody.Ziadny)
        {
          // With PevneKodyVApostrofoch set, the description is wrapped in apostrophes; otherwise
          // the {0} slots are empty.
          stringBuilder.AppendFormat(" v {0}{1}{0}", PevneKodyVApostrofoch ? "'" : "", _pevneKodyPopis);
        }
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
          // A multi-day range renders as "_od start _do end", each date formatted by Datum2String.
          stringBuilder.AppendFormat("{0} {1} {2} {3}", _od, Datum2String(DatumovyRozsah.Zaciatok), _do, Datum2String(DatumovyRozsah.Koniec));
        }
      }
      return stringBuilder.ToString();
    }
  }
}
