/*
 * Lets TypeDescriptor-based code turn a DatumovyRozsah into a string and back, reusing its
 * ToString and Parse. Conversions to or from any other type go to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace KalendarNamespace
{
	public class DatumovyRozsahConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				try
				{
					return DatumovyRozsah.Parse(value as string);
				}
				catch (Exception ex)
				{
					// Parse failures are rethrown as a plain Exception whose message names the
					// input and its type, with the original kept as the inner exception.
					throw new Exception(string.Format("Nemôže skonvertovať '{0}' ({1}), pretože {2}", value, value.GetType(), ex.Message), ex);
				}
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
				throw new ArgumentNullException("destinationType");

			DatumovyRozsah datumovyRozsah = value as DatumovyRozsah;
			if (datumovyRozsah != null)
			{
				// For a string target the range's ToString text is returned; other values and
				// targets fall through to the base call.
				if (CanConvertTo(context, destinationType))
				{
					return datumovyRozsah.ToString();
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

}
