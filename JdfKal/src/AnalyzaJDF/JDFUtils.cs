/*
 * Helpers for JDF text data: splitting a record into its quoted fields, reading fixed-width
 * day-month-year dates, and converting between bool arrays and '0'/'1' strings.
 */
using System;
using System.Collections;
using System.Linq;

namespace JdfKal.AnalyzaJDF
{
    public enum LANG
    {
        LANG_CZECH = 5, // czeski
        LANG_SLOVAK = 27, // slovensky
    }

    public class JDFUtils
    {
        public const string JDFVERZIA_18 = "1.8";
        public const string JDFVERZIA_19 = "1.9";
        public const string JDFVERZIA_19X = "1.9x";
        public const string JDFVERZIA_111 = "1.11";

        /// <summary>
        /// A field is the text between a quote and the next `",` or, if none follows, the next
        /// `";`. Example: `"12","ab";` gives field "12" (quote at 0, `",` at 3), then resumes at
        /// the comma, finds the quote at 5 and `";` at 8, giving "ab". It stops when no opening
        /// quote or no terminator remains, and returns the field count.
        /// </summary>
        public static int ParseJDFString(string strInput, out string[] arrStrings)
        {
            var i = 0;
            var posEnd = 0;
            var al = new ArrayList();
            while (i >= 0 && posEnd >= 0)
            {
                i = strInput.IndexOf('"', i);
                posEnd = strInput.IndexOf("\",", i + 1);
                if (posEnd < 0)
                    posEnd = strInput.IndexOf("\";", i + 1);
                if (i >= 0 && posEnd >= 0)
                {
                    // Two adjacent quotes give an empty field rather than a Substring of length
                    // zero or less.
                    al.Add(posEnd - i > 1 ? strInput.Substring(i + 1, posEnd - i - 1) : "");
                    i = posEnd + 1;
                }
            }
            arrStrings = new string[al.Count];
            al.CopyTo(arrStrings);
            return arrStrings.Length;
        }

        public static DateTime GetDateFromStr(string strDDMMYYYY)
        {
            strDDMMYYYY = strDDMMYYYY.Trim();
            // Blank input yields DateTime.MinValue instead of a parse error.
            if (strDDMMYYYY == "")
                return DateTime.MinValue;

            // Positions are fixed: day in characters 0-1, month in 2-3, year in 4-7. Shorter or
            // non-numeric input throws.
            var mDay = int.Parse(strDDMMYYYY.Substring(0, 2));
            var mMonth = int.Parse(strDDMMYYYY.Substring(2, 2));
            var mYear = int.Parse(strDDMMYYYY.Substring(4, 4));
            return new DateTime(mYear, mMonth, mDay);
        }

        public static string BitmapToString(bool[] flags)
        {
            // Null maps to an empty string, so a missing bitmap serializes like an empty one.
            if (flags == null)
                return "";
            return flags.Aggregate("", (current, t) => current + (t ? "1" : "0"));
        }

        public static bool[] StringToBitmap(string s)
        {
            var flags = new bool[s.Length];
            for (var i = 0; i < s.Length; i++)
                flags[i] = s[i] == '1';
            return flags;
        }
    }
}
