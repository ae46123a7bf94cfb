namespace GalsaRa.Struktury
{
	/// <summary>
	/// Usporiadany vektor pomeru pokrytia ku nepokrytiu
	/// <para>Usporiadanie je dolezite na lahku vizualizaciu najdolezitejsich dat o pokryti/nepokryti pracovnika</para>
	/// </summary>
	public class UsporiadanyVektorPomeruPokrytia : UsporiadanyVektorPK<float>
	{
		/// <summary>
		/// Each ratio is covered over uncovered per day kind; zero uncovered gives infinity or NaN
		/// under float rules, which then sort by CompareTo.
		/// </summary>
		public UsporiadanyVektorPomeruPokrytia(VektorPKFloat vektorPokrytia, VektorPKFloat vektorNepokrytia)
			: base(vektorPokrytia / vektorNepokrytia)
		{
			VektorPokrytia = vektorPokrytia;
			VektorNepokrytia = vektorNepokrytia;
		}

		public VektorPKFloat VektorPokrytia { get; private set; }
		public VektorPKFloat VektorNepokrytia { get; private set; }
	}
}
