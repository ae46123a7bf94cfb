/*
 * Helpers for holiday dates, weekday indices, week numbers and reformatting groups of fixed-code
 * characters inside remark text. DajSviatky builds its date list from fixed dates plus dates
 * derived from VelkonocnyPondelok. DajCisloTyzdna gives the week number GalsaRa uses for odd and
 * even weeks. The two text methods share one regex, and after each edit they resume the search
 * past the edited text, so inserted characters are not matched again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GalsaRa.Struktury;

namespace GalsaRa
{
  public static class Utils
  {
    /// <summary>
    /// Group 1 captures a run of code characters (1–7, X or x, +) after whitespace or a hyphen and
    /// before whitespace, a comma, a hyphen or the end; both separators belong to the match, which
    /// is why searches restart at the group's end.
    /// </summary>
    private static readonly Regex _regexPevneKody = new Regex("[\\s\\-]([1234567Xx\\+]+)(?:[\\s,\\-]|$)", RegexOptions.Compiled | RegexOptions.CultureInvariant);


    /// <summary>
    /// Builds a March date from the year by integer arithmetic, moves it into April when the day
    /// exceeds 31 (e.g. day 35 becomes 4 April), and returns the day after that date.
    /// </summary>
    public static DateTime VelkonocnyPondelok(int rok)
    {
      var a = rok % 19;
      var b = rok / 100;
      var c = (b - b / 4 - (8 * b + 13) / 25 + 19 * a + 15) % 30;
      var i = c - c / 28 * (1 - c / 28 * (29 / (c + 1)) * ((21 - a) / 11));
      var den = i - (rok + rok / 4 + i + 2 - b + b / 4) % 7 + 28;
      var mesiac = 3;
      if (den > 31)
      {
        mesiac++;
        den -= 31;
      }
      return new DateTime(rok, mesiac, den).AddDays(1);
    }


    /// <summary>
    /// For each year from dtOd.Year to dtDo.Year it adds fixed dates, some only when ceske is true
    /// and others only when it is false, plus the VelkonocnyPondelok date and, when ceske is false,
    /// the date three days before it; dates outside dtOd to dtDo are then removed, and with
    /// pridatNedele each Sunday in range not yet listed is appended, so the list is not sorted.
    /// </summary>
    public static List<DateTime> DajSviatky(DateTime dtOd, DateTime dtDo, bool ceske, bool pridatNedele)
    {
      var list = new List<DateTime>();
      for (var i = dtOd.Year; i <= dtDo.Year; i++)
      {
        list.Add(new DateTime(i, 1, 1));
        if (!ceske)
        {
          list.Add(new DateTime(i, 1, 6));
        }
        list.Add(new DateTime(i, 5, 1));
        list.Add(new DateTime(i, 5, 8));
        list.Add(new DateTime(i, 7, 5));
        if (ceske)
        {
          list.Add(new DateTime(i, 7, 6));
          list.Add(new DateTime(i, 9, 28));
          list.Add(new DateTime(i, 10, 28));
        }
        else
        {
          list.Add(new DateTime(i, 8, 29));
          list.Add(new DateTime(i, 9, 1));
          list.Add(new DateTime(i, 9, 15));
          list.Add(new DateTime(i, 11, 1));
        }
        list.Add(new DateTime(i, 11, 17));
        list.Add(new DateTime(i, 12, 24));
        list.Add(new DateTime(i, 12, 25));
        list.Add(new DateTime(i, 12, 26));
        var velkonocnyPondelok = VelkonocnyPondelok(i);
        if (!ceske)
        {
          list.Add(velkonocnyPondelok.AddDays(-3));
        }
        list.Add(velkonocnyPondelok);
      }
      // j-- keeps the loop on the element that moved into the removed slot.
      for (var j = 0; j < list.Count; j++)
      {
        var sviatok = list[j];
        if (sviatok < dtOd || sviatok > dtDo)
        {
          list.RemoveAt(j--);
        }
      }
      if (pridatNedele)
      {
        for (var den = dtOd; den <= dtDo; den = den.AddDays(1))
        {
          if (den.DayOfWeek == DayOfWeek.Sunday && !list.Contains(den))
          {
            list.Add(den);
          }
        }
      }
      return list;
    }


    /// <summary>
    /// Position counted from the culture's first day of the week, e.g. with Monday first, Sunday
    /// gives 7 - (1 - 0) = 6 and Wednesday gives 3 - 1 = 2.
    /// </summary>
    public static int DajIndexDnaTyzdna(DayOfWeek denTyzdna, DateTimeFormatInfo dateTimeFormatInfo)
    {
      var index = (int) denTyzdna;
      var prvyDen = (int) dateTimeFormatInfo.FirstDayOfWeek;
      if (index >= prvyDen)
      {
        return index - prvyDen;
      }
      return 7 - (prvyDen - index);
    }


    /// <summary>
    /// Same with Monday fixed as the first day: Monday gives 0 and Sunday gives 6.
    /// </summary>
    public static int DajIndexDnaTyzdna(DayOfWeek denTyzdna)
    {
      if (denTyzdna == DayOfWeek.Sunday)
      {
        return 6;
      }
      return (int) denTyzdna - 1;
    }


    public static int DajCisloTyzdna(DateTime dt)
    {
      // Uses the current culture's calendar with the FirstFourDayWeek rule and Monday as the first
      // day, so the number depends on which calendar that culture has.
      return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(dt, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
    }


    /// <summary>
    /// In each group of three or more code characters, runs of three or more consecutive digits
    /// become first - last and the parts are joined by a comma and space, e.g. 12345+ becomes 1 -
    /// 5, + and 1267 becomes 12, 67; shorter groups are left as they are.
    /// </summary>
    public static string RozbiSkupinyPevnychKodov(string s)
    {
      var text = s;
      var match = _regexPevneKody.Match(text);
      while (match.Success)
      {
        var value = match.Groups[1].Value;
        if (value.Length >= 3)
        {
          var list = new List<string>();
          int i;
          // j starts a part, i moves on while each digit is one more than the one before it, and
          // i-- steps back to the part's last character.
          for (var j = 0; j < value.Length; j = i + 1)
          {
            i = j + 1;
            int predchadzajuci;
            int nasledujuci;
            while (i < value.Length && int.TryParse(value[i - 1].ToString(), out predchadzajuci) && int.TryParse(value[i].ToString(), out nasledujuci) && predchadzajuci == nasledujuci - 1)
            {
              i++;
            }
            i--;
            if (i - j >= 2)
            {
              list.Add(string.Format("{0} - {1}", value[j], value[i]));
            }
            else
            {
              list.Add(value.Substring(j, i - j + 1));
            }
          }
          var str = string.Join(", ", list.ToArray());
          // The new text is inserted in front of the old group, the old group is removed, and the
          // search resumes right after the inserted text.
          text = text.Insert(match.Groups[1].Index, str);
          var pozicia = match.Groups[1].Index + str.Length;
          text = text.Remove(pozicia, value.Length);
          match = _regexPevneKody.Match(text, pozicia);
        }
        else
        {
          // The next search starts at the group's end, so the separator behind it can open the
          // next group.
          match = _regexPevneKody.Match(text, match.Groups[1].Index + value.Length);
        }
      }
      return text;
    }


    /// <summary>
    /// Wraps each code group in the start and end marks and, when a map is given, replaces each
    /// mapped character while leaving unmapped ones unchanged.
    /// </summary>
    public static string FormatujPevneKody(string s, string zaciatocnaZnacka, string koncovaZnacka, Dictionary<char, string> prevodZnakovPevnychKodov)
    {
      var text = s;
      var match = _regexPevneKody.Match(text);
      while (match.Success)
      {
        var group = match.Groups[1];
        text = text.Insert(group.Index, zaciatocnaZnacka);
        text = text.Insert(group.Index + zaciatocnaZnacka.Length + group.Value.Length, koncovaZnacka);
        int index;
        if (prevodZnakovPevnychKodov != null)
        {
          var value = group.Value;
          var stringBuilder = new StringBuilder();
          for (var i = 0; i < value.Length; i++)
          {
            string nahrada;
            if (prevodZnakovPevnychKodov.TryGetValue(value[i], out nahrada))
            {
              stringBuilder.Append(nahrada);
            }
            else
            {
              stringBuilder.Append(value[i]);
            }
          }
          text = text.Remove(group.Index + zaciatocnaZnacka.Length, group.Value.Length);
          text = text.Insert(group.Index + zaciatocnaZnacka.Length, stringBuilder.ToString());
          // The next search starts after the end mark, using the length of the replaced text
          // because the map may change it.
          index = group.Index + zaciatocnaZnacka.Length + stringBuilder.Length + koncovaZnacka.Length;
        }
        else
        {
          // Without the map the group length does not change, so the next search starts after the
          // group plus the two inserted marks.
          index = group.Index + group.Value.Length + zaciatocnaZnacka.Length + koncovaZnacka.Length;
        }
        match = _regexPevneKody.Match(text, index);
      }
      return text;
    }
  }
}
