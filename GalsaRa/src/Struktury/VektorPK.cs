/*
 * Holds nine values in a fixed array, which can be read and written either by position or by a
 * PevneKody value that PevneKodyHelper maps to a position.
 */
using System;
using System.Linq;

namespace GalsaRa.Struktury
{
	[Serializable]
	public class VektorPK<T>
	{
		/// <summary>
		/// The length is always nine, so any index outside 0 to 8 throws IndexOutOfRangeException.
		/// </summary>
		protected readonly T[] _vektor = new T[9];

		public VektorPK()
		{
		}

		public VektorPK(T implicitnaHodnota)
		{
			NastavVsetky(implicitnaHodnota);
		}

		public T this[PevneKody pevnyKod]
		{
			get { return this[PevneKodyHelper.PevnyKodToIndex(pevnyKod)]; }
			set { this[PevneKodyHelper.PevnyKodToIndex(pevnyKod)] = value; }
		}

		public T this[int index]
		{
			get { return _vektor[index]; }
			set { _vektor[index] = value; }
		}

		public void NastavVsetky(T hodnota)
		{
			for (int i = 0; i < _vektor.Length; i++)
				_vektor[i] = hodnota;
		}

		public override string ToString()
		{
			return string.Join(" ", _vektor.Select(x => x.ToString()).ToArray());
		}
	
	}
}
