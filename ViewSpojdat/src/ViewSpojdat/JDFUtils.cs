/*
 * Parsing helpers for JDF text files: splitting a line into quoted fields, reading DDMMYYYY dates,
 * and converting flag arrays to and from '1'/'0' strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ViewSpojdat
{
	public class JDFUtils
	{
		public const string JDFVERZIA_18 = "1.8";
		public const string JDFVERZIA_19 = "1.9";
		public const string JDFVERZIA_19X = "1.9x";

		public static int  ParseJDFString(string strInput, out string[] arrStrings)
		{
			int pos = 0;
			int newpos = 0;
			ArrayList list = new ArrayList();
			while (pos >= 0 && newpos >= 0)
			{
				// A field runs from an opening quote to the next quote-comma, or to a
				// quote-semicolon once no quote-comma remains. For "12","3"; this yields "12" and
				// then "3", and a bare "" yields an empty field.
				pos = strInput.IndexOf('"', pos);
				newpos = strInput.IndexOf("\",", pos + 1);
				if (newpos < 0)
					newpos = strInput.IndexOf("\";", pos + 1);
				if (pos >= 0 && newpos >= 0)
				{
					if (newpos - pos > 1)
						list.Add(strInput.Substring(pos+1, newpos-pos-1));
					else
						list.Add("");
					pos = newpos+1;
				}
			}
			arrStrings = new string[list.Count];
			list.CopyTo(arrStrings);
			return arrStrings.Length;
		}

		public static DateTime GetDateFromStr(string strDDMMYYYY)
		{
			strDDMMYYYY = strDDMMYYYY.Trim();
			if (strDDMMYYYY == "")
				return DateTime.MinValue;

			// Digits are read as two for the day, two for the month and four for the year; a
			// shorter string makes Substring throw.
			int D = int.Parse(strDDMMYYYY.Substring(0,2));
			int M = int.Parse(strDDMMYYYY.Substring(2,2));
			int Y = int.Parse(strDDMMYYYY.Substring(4,4));
			return new DateTime(Y,M,D);
		}

		public static string BitmapToString(bool[] flags)
		{
			if (flags == null)
				return "";
			string s = "";
			for (int i = 0; i < flags.Length; i++)
			{
				if (flags[i])
					s += "1";
				else
					s += "0";
			}
			return s;
		}

		public static bool[] StringToBitmap(string s)
		{
			bool[] arr = new bool[s.Length];
			for (int i = 0; i < s.Length; i++)
				arr[i] = s[i] == '1';
			return arr;
		}
	}
}
