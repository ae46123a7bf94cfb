/*
 * Static helpers that treat a null array, list or string as empty, so callers can skip null
 * checks. Array and list helpers build on DimA and ValidA, and ref parameters let Add, RemoveAt
 * and ArrayCopy replace or null the caller's array. Further groups join and format strings and
 * collections, round-trip objects through XmlSerializer, and format dates and minute counts with
 * fixed day.month.year and 24-hour patterns. In minute counts, 1440 stands for the end of the day
 * and is shown as "24:00".
 */
namespace GalsaRa.DateRem
{
  using System;
  using System.Text;
  using System.Collections;
  using System.Collections.Generic;
  using System.Xml;
  using System.Xml.Serialization;
  using System.IO;

  //---------------------------------------------------------------------------
  internal static class Sup
  {

    #region basic transfers for arrays

    /// <summary>
    /// Vrací dimenzi pole. Když je undefined, pak vrací 0
    /// </summary>
    /// <param name="aArray"></param>
    /// <returns></returns>
    internal static int DimA(ICollection aArray)
    {
      // A null collection counts as size 0, so every helper below treats null and empty alike.
      if (aArray==null) return 0;
      return aArray.Count;
    }

    /// <summary>
    /// Vrací true, pokud je pole definováno a obsahuje alespoň jeden prvek
    /// </summary>
    /// <param name="aArray"></param>
    /// <returns></returns>
    internal static bool ValidA(ICollection aArray)
    {
      return (DimA(aArray)>0);
    }

    /// <summary>
    /// Prvek pole, nebo default, pokud bylo mimo meze pole nebo pole nebylo definováno.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="aArray"></param>
    /// <param name="iIndex"></param>
    /// <returns></returns>
    internal static T GetA<T>(T[] aArray, int iIndex)
    {
      // Null arrays and out-of-range indexes give default(T) instead of throwing; Last relies on
      // this, because an empty array yields index -1.
      if (iIndex>=0 && iIndex<DimA(aArray)) return(aArray[iIndex]);
      return default(T);
    }

    /// <summary>
    /// Poslední prvek pole
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="aArray"></param>
    /// <returns></returns>
    internal static T Last<T>(T[] aArray)
    {
      return GetA(aArray, DimA(aArray) - 1);
    }

    internal static int IndexOf<T>(T[] aArray, T oItem)
    {
      // Returns -1 for null or empty input, so AddNew can call it on a null array.
      if ( ! ValidA(aArray) ) return -1;
      return(Array.IndexOf<T>(aArray, oItem));
    }

    internal static int IndexOf<T>(List<T> aArray, T oItem)
    {
      if (!ValidA(aArray)) return -1;
      return (aArray.IndexOf(oItem));
    }


    internal static void Add<T>(ref T[] aArray, T oItem)
    {
      int iSize=DimA(aArray);
      // Array.Resize allocates a new array when aArray is null, so adding to null gives a
      // one-element array.
      Array.Resize<T>(ref aArray, iSize+1);
      aArray[iSize] = oItem;
    }

    internal static void Add<T>(ref List<T> aArray, T oItem)
    {
      // A null list is created here, which is why the list is passed by ref.
      if (aArray == null) aArray = new List<T>();
      aArray.Add(oItem);
    }

    internal static bool AddNew<T>(ref T[] aArray, T oItem)
    {
      // Linear search using default equality; the item is appended only when absent, and true
      // reports that it was added.
      if (IndexOf(aArray, oItem)<0)
      {
        Add(ref aArray, oItem);
        return true;
      }
      return false;
    }

    internal static bool AddNew<T>(ref List<T> aArray, T oItem)
    {
      if (IndexOf(aArray, oItem) < 0)
      {
        Add(ref aArray, oItem);
        return true;
      }
      return false;
    }


    internal static void ArrayCopy<T>(T[] aSrc, ref T[] aDesc)
    {
      int iDim = DimA(aSrc);
      // An empty or null source sets the destination to null, not to an empty array.
      if (iDim==0)
      {
        aDesc=null;
        return;
      }
      // The destination array is reused when its length already matches, otherwise replaced by a
      // new one.
      if (DimA(aDesc)!=iDim) aDesc = new T[iDim];
      Array.Copy(aSrc, aDesc, iDim);
    }

    internal static T[] Clone<T>(T[] aSrc)
    {
      if (aSrc==null) return null;
      // Array.Clone makes a shallow copy: elements that are references are shared with the source.
      return (T[])(aSrc.Clone());
    }

    internal static void RemoveAt<T>(ref T[] aArray, int iIndex, int iCount)
    {
      int iSize = DimA(aArray);
      // Rejects a range that runs past the end; for example, index 3 and count 2 on 4 elements
      // throws.
      if (iIndex<0 || iCount<0 || iIndex + iCount>iSize) throw new ArgumentOutOfRangeException();
      // Removing every element leaves null, matching the null-means-empty rule.
      if (iSize-iCount==0)
      {
        aArray=null;
        return;
      }
      if (iCount>0)
      {
        // Shifts the tail left over the removed range; for 5 elements, index 1 and count 2 copy
        // elements 3 and 4 to positions 1 and 2, then the array is resized to 3.
        if (iIndex+iCount<iSize) Array.Copy(aArray, iIndex+iCount, aArray, iIndex, iSize-iIndex-iCount);
        Array.Resize<T>(ref aArray, iSize-iCount);
      }
    }
    

    internal static bool ArrayEquals<T>(T[] aArray1, T[] aArray2)
    {
      // Null and empty arrays compare equal because both have size 0; elements are compared with
      // object.Equals, so two nulls match.
      int iDim = DimA(aArray1);
      if (DimA(aArray2)!=iDim) return false;
      for (int i=0;i<iDim;i++)
      {
        if (!object.Equals(aArray2[i], aArray1[i])) return false; //objekty v polích nemusí být ekvivalentní (i když by měly)
      }
      return true;
    }


    #endregion

    #region transfers for string

    /// <summary>
    /// převede celočíselný řetězec na číslo
    /// </summary>
    /// <param name="sValue"></param>
    /// <returns></returns>
    internal static int ToInt(string sValue)
    {
      int iFormattedValue;
      // When parsing fails, TryParse leaves 0 in the out value, so invalid or null text returns 0.
      int.TryParse(sValue, out iFormattedValue);
      return iFormattedValue;
    }

    /// <summary>
    /// Délka , řetězce, pokud nedefinováno je Length=0.
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    internal static int StrLength(string s)
    {
      if (s!=null) return s.Length;
      return 0;
    }

    /// <summary>
    /// spojí s tímto řetezcem další řetězec se zadaným oddělovačem
    /// </summary>
    /// <param name="sResult"></param>
    /// <param name="sAppend"></param>
    internal static void Append(ref string sResult, string sAppend, string sSep)
    {
      // An empty addition changes nothing, and the separator is only inserted between two
      // non-empty parts: "a" plus "b" with ", " gives "a, b".
      if (!string.IsNullOrEmpty(sAppend))
      {
        if (string.IsNullOrEmpty(sResult)) sResult=sAppend;
        else sResult = sResult + sSep + sAppend;
      }
    }

    internal static string RemoveDiacritics(string s)
    {
      if (string.IsNullOrEmpty(s)) return s;
      // FormD splits accented letters into base letter plus combining mark; dropping
      // NonSpacingMark characters then turns "č" into "c".
      s = s.Normalize(NormalizationForm.FormD);
      StringBuilder sb = new StringBuilder(s.Length);
      foreach (char c in s)
      {
        if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark)
          sb.Append(c);
      }
      return sb.ToString();
    }


    #endregion

    #region transfers for formating string formating

    /// <summary>
    /// Format ()
    /// </summary>
    /// <param name="oCollection"></param>
    /// <param name="sFormat">Formát prvku, default=null</param>
    /// <param name="sSep"></param>
    /// <returns></returns>
    internal static string FormatCollection(ICollection oCollection, string sFormat, string sSep)
    {
      // Returns null for a null or empty collection, but "" when every item formats to an empty
      // string.
      if (!ValidA(oCollection)) return null;

      StringBuilder sb = new StringBuilder();

      // A non-empty sFormat is wrapped as a format specifier, so "0.00" and 1.5 produce "1.50".
      if (string.IsNullOrEmpty(sFormat)) sFormat = "{0}";
      else sFormat = "{0:" + sFormat + "}";

      foreach (object oValue in oCollection)
      {
        string s = string.Format(sFormat, oValue);
        if (!string.IsNullOrEmpty(s))
        {
          // Items that format to empty are skipped and get no separator.
          if (sb.Length > 0 && !string.IsNullOrEmpty(sSep)) sb.Append(sSep);
          sb.Append(s);
        }
      }
      return sb.ToString();
    }

    internal static string Serialize(Object oObject, bool bIndent)
    {
      // oObject must be non-null, since its runtime type selects the serializer.
      XmlSerializer xSerializer = new XmlSerializer(oObject.GetType());
      StringWriter stringWriter = new StringWriter();

      XmlWriterSettings ws = new XmlWriterSettings();
      ws.Indent = bIndent;
      ws.OmitXmlDeclaration = true;
      ws.CheckCharacters = false;

      XmlWriter xWriter = XmlWriter.Create(stringWriter, ws);

      XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
      // An empty prefix and namespace keep the serializer from writing the default xsi and xsd
      // namespace declarations.
      ns.Add("", "");
      xSerializer.Serialize(xWriter, oObject, ns);

      return stringWriter.ToString();
    }

    internal static T Deserialize<T>(string s)
    {
      // Null or empty input throws instead of reaching the XML parser.
      if (string.IsNullOrEmpty(s)) throw new Exception("XML řetězec je prázdný.");
      XmlSerializer xSerializer = new XmlSerializer(typeof(T));
      XmlTextReader xReader = new XmlTextReader(new System.IO.StringReader(s));
      // DTDs are rejected and no resolver is set, so the reader does not fetch external resources.
      xReader.DtdProcessing = DtdProcessing.Prohibit;
      xReader.XmlResolver = null;
      return (T)xSerializer.Deserialize(xReader);
    }

    #endregion

    #region formating date and time

    /// <summary>
    /// Patterns use day.month.year and a 24-hour clock; FmtDateDM keeps a trailing dot after the
    /// month.
    /// </summary>
    internal static string FmtDate { get { return "dd.MM.yyyy"; } }
    internal static string FmtDateTime { get { return "dd.MM.yyyy HH:mm"; } }
    internal static string FmtDateTimeSec { get { return "dd.MM.yyyy HH:mm:ss"; } }
    internal static string FmtDateDM { get { return "dd.MM."; } }
    internal static string FmtTime { get { return "HH:mm"; } }
    internal static string FmtTimeSec { get { return "HH:mm:ss"; } }

    internal static string FormatDate(DateTime dtDate)
    {
      return dtDate.ToString(FmtDate);
    }
    internal static string FormatDateDM(DateTime dtDate)
    {
      return dtDate.ToString(FmtDateDM);
    }
    internal static string FormatDateWD(DateTime dtDate)
    {
      return dtDate.ToString(FmtDate)+" "+FormatWD(dtDate);
    }

    internal static string FormatWD(DateTime dtDate)
    {
      // "ddd" gives the abbreviated day name of the current culture; only its first letter is
      // capitalised.
      string s=dtDate.ToString("ddd");
      return(s.Substring(0, 1).ToUpper()+s.Substring(1));
    }

    internal static string FormatDateTime(DateTime dtDate)
    {
      return dtDate.ToString(FmtDateTime);
    }

    internal static string FormatDateTimeTo(DateTime dtDateTimeArr)
    {
      // DateTime.MinValue is treated as no value and yields null.
      if (dtDateTimeArr == DateTime.MinValue) return null;
      string sDate, sTime;
      FormatDateTimeTo(dtDateTimeArr, out sDate, out sTime);
      return (string.Format("{0} {1}", sDate, sTime));
    }

    internal static string FormatTimeDateTo(DateTime dtDateTimeArr)
    {
      if (dtDateTimeArr == DateTime.MinValue) return null;
      string sDate, sTime;
      FormatDateTimeTo(dtDateTimeArr, out sDate, out sTime);
      // Same parts as the method above, in time-then-date order.
      return (string.Format("{0} {1}", sTime, sDate));
    }

    internal static void FormatDateTimeTo(DateTime dtDateTimeArr, out string sDate, out string sTime)
    {
      // A time of exactly 00:00 is shown as "24:00" on the previous day, so a value at midnight
      // starting day D is reported as day D-1 at 24:00.
      if (dtDateTimeArr.TimeOfDay.Minutes == 0 && dtDateTimeArr.TimeOfDay.Hours == 0)
      {
        sTime = "24:00";
        
        sDate=FormatDate(dtDateTimeArr.AddDays(-1));
      }
      else
      {
        sTime = FormatTime(dtDateTimeArr);
        sDate = FormatDate(dtDateTimeArr);
      }
    }

    internal static string FormatDateTimeSec(DateTime dtDate)
    {
      return dtDate.ToString(FmtDateTimeSec);
    }

    internal static string FormatTime(DateTime dtDate)
    {
      return dtDate.ToString(FmtTime);
    }

    internal static string FormatTimeSec(DateTime dtDate)
    {
      return dtDate.ToString(FmtTimeSec);
    }


    /// <summary>
    /// Zobrazí čas zadaný ve tvaru "hhmm", kde hh musí být 00-24 a mm 00-59
    /// </summary>
    /// <param name="iMinutes"></param>
    /// <returns></returns>
    internal static string FormatTime(int iMinutes)
    {
      try
      {
        if (iMinutes < 0) return "";
        // 1440 minutes is shown as end of day; larger values give an hour of 24 or more, which the
        // DateTime constructor rejects, and the catch returns "".
        if (iMinutes == 1440) return "24:00";
        return FormatTime(new DateTime(1, 1, 1, iMinutes / 60, iMinutes % 60, 0));
      }
      catch
      {
        return "";
      }
    }

    /// <summary>
    /// Zobrazí čas zadaný ve tvaru "hhmm", kde hh musí být 00-24 a mm 00-59 
    /// na rozdíl ...FormatTime() je zde interval uzavřený. Určeno pro zobrazení intervalu
    /// </summary>
    /// <param name="iMinutes"></param>
    /// <returns></returns>
    internal static string FormatITime(int iMinutes)
    {
      if (iMinutes < 0) return null;
      if (iMinutes == 1440) return "24:00";
      // Unlike FormatTime, hours are not zero-padded and are not limited to the day: 75 gives
      // "1:15", 1500 gives "25:00".
      return string.Format("{0}:{1:00}", iMinutes / 60, iMinutes % 60);
    }

    /// <summary>
    /// Zobrazí čas zadaný ve tvaru "hhmm" v rozsahu -xxd:59
    /// </summary>
    /// <param name="iMinutes"></param>
    /// <returns></returns>
    internal static string FormatTimeEx(int iMinutes)
    {
      try
      {
        bool bNeg = false;
        if (iMinutes < 0)
        {
          bNeg = true;
          // The sign is removed before division so both parts are positive; -75 gives "-01:15".
          iMinutes = -iMinutes;
        }
        return string.Format("{2}{0:d2}:{1:d2}", iMinutes / 60, iMinutes % 60, bNeg ? "-" : "");
      }
      catch
      {
        return iMinutes.ToString();
      }
    }

    #endregion

  }
}
