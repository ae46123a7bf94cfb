/*
 * Adds slot-by-slot float arithmetic over the nine values, plus a sum of the slots whose codes
 * appear in a flag combination.
 */
using System;

namespace GalsaRa.Struktury
{
	[Serializable]
	public class VektorPKFloat : VektorPK<float>
	{
		public VektorPKFloat()
		{
		}

		public VektorPKFloat(int implicitnaHodnota)
			: base(implicitnaHodnota)
		{
		}

		public static VektorPKFloat operator +(VektorPKFloat a, VektorPKFloat b)
		{
			var result = new VektorPKFloat();
			for (int i = 0; i < a._vektor.Length; i++)
				result[i] = a[i] + b[i];

			return result;
		}

		public static VektorPKFloat operator -(VektorPKFloat a, VektorPKFloat b)
		{
			var result = new VektorPKFloat();
			for (int i = 0; i < a._vektor.Length; i++)
				result[i] = a[i] - b[i];

			return result;
		}

		public static VektorPKFloat operator /(VektorPKFloat a, VektorPKFloat b)
		{
			var result = new VektorPKFloat();
			// Each slot is divided separately, so a zero divisor gives infinity or NaN under float
			// rules rather than an exception.
			for (int i = 0; i < a._vektor.Length; i++)
				result[i] = a[i] / b[i];

			return result;
		}

		public float DajSucet(PevneKody pevneKody)
		{
			float result = 0;

			for (int i = 0; i < 9; i++)
			{
				var pevnyKod = PevneKodyHelper.IndexToPevnyKod(i);
				// A slot is added only when every bit of its code is set in pevneKody.
				if ((pevneKody & pevnyKod) == pevnyKod)
					result += this[i];
			}

			return result;
		}

	}
}
