using System;
using System.Collections.Generic;
using System.Text;

namespace GalsaRa.Struktury
{
	/// <summary>
	/// Pomocny vektor ktory usporiada vektor podla hodnoty, tak aby zostali grafe a peaky na zaciatku
	/// <p>Pouzije sa na lahke vizualizovanie najdolezitejsich udajov</p>
	/// </summary>
	public class UsporiadanyVektorPK<T> where T : IComparable<T>
	{
		private readonly VektorPK<T> _vektor;
		private readonly PevneKody[] _usporiadanePK;

		/// <summary>
		/// Orders the nine day kinds by their value, largest first, without changing the vector;
		/// the order is fixed at construction.
		/// </summary>
		public UsporiadanyVektorPK(VektorPK<T> vektor)
		{
			_vektor = vektor;

			var pevneKody = new List<PevneKody>();

			for (int i = 0; i < 9; i++)
				pevneKody.Add(PevneKodyHelper.IndexToPevnyKod(i));

			// Ties on value put working days and holidays first, then fall back to index order, so
			// the order is total and repeatable.
			pevneKody.Sort((a, b) =>
			{
				int indexA = PevneKodyHelper.PevnyKodToIndex(a);
				int indexB = PevneKodyHelper.PevnyKodToIndex(b);

				//porovnanie hodnot vo vektore
				int result = vektor[indexB].CompareTo(vektor[indexA]);
				if (result != 0)
					return result;

				bool prednostA = a == PevneKody.PracovneDni || a == PevneKody.Sviatky;
				bool prednostB = b == PevneKody.PracovneDni || b == PevneKody.Sviatky;

				// Only when just one of the two is X or + does it go first.
				if (prednostA != prednostB)
					return prednostA ? -1 : 1;

				return indexA.CompareTo(indexB);
			});

			_usporiadanePK = pevneKody.ToArray();
		}

		/// <summary>
		/// A new vector whose element i is the i-th largest value, not indexed by day kind.
		/// </summary>
		public VektorPK<T> Hodnoty
		{
			get
			{
				var result = new VektorPK<T>();

				for (int i = 0; i < 9; i++)
					result[i] = DajHodnotu(i);

				return result;
			}
		}

		public VektorPK<T> Vektor
		{
			get { return _vektor; }
		}

		/// <summary>
		/// Index is a position in the sorted order, from 0 for the largest value to 8.
		/// </summary>
		public PevneKody this[int index]
		{
			get
			{
				return _usporiadanePK[index];
			}
		}

		public T DajHodnotu(int index)
		{
			return _vektor[PevneKodyHelper.PevnyKodToIndex(this[index])];
		}

		public override string ToString()
		{
			var s = new StringBuilder();

			for (int i = 0; i < 9; i++)
			{
				if (s.Length > 0)
					s.Append(" ");

				s.Append(PevneKodyHelper.DajPopis(this[i]));
			}

			return s.ToString();
		}
	}
}
