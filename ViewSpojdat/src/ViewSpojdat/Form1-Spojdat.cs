/*
 * Defines the in-memory model of a loaded batch. Each Linka carries its number, an optional
 * suffix, a validity range and its trips, and each Spoj holds a trip number and a Bitmapa with one
 * flag per day of that range. TCRecCollection is a typed list of TC_REC date-range records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ViewSpojdat
{
	#region TCRecCollection
	public class TCRecCollection: ICollection
	{
		private ArrayList m_List = new ArrayList();

		public virtual void CopyTo(Array array, int index)
		{
			m_List.CopyTo(array, index);
		}
		public int Count
		{
			get {return m_List.Count; }
		}
		public bool IsSynchronized
		{
			get	{ return m_List.IsSynchronized;	}
		}
		public object SyncRoot
		{
			get	{ return m_List.SyncRoot; }
		}

		public virtual IEnumerator GetEnumerator()
		{
			return m_List.GetEnumerator();
		}

		public void Add(TC_REC rc) 
		{
			m_List.Add (rc);
		}

		public TC_REC this[int index] 
		{
			get { return (TC_REC)m_List[index]; }
			set { m_List[index] = value; }
		}
	}
	#endregion

	#region class Spoj
	public class Spoj
	{
		public string strConNr;
		/// <summary>
		/// Stays null until loading assigns it; index 0 is the line's ValidFrom.
		/// </summary>
		public Bitmapa con_bitmap = null;
	}

	#endregion

	#region Linka
	public class Linka
	{
		public string strNr;
		/// <summary>
		/// Filled only for version 1.9x batches; the loader appends it to strNr to form the lookup
		/// key.
		/// </summary>
		public string strNrX;
		public DateTime ValidFrom;
		public DateTime ValidTo;
		public SpojCollection cons = new SpojCollection();
	}
	#endregion

	#region TCRec
	public struct TC_REC
	{
		public TCTC type;
		public DateTime DateFrom;
		public DateTime DateTo;
		public TC_REC (TCTC _type, DateTime _DateFrom, DateTime _DateTo)
		{
			type = _type;
			DateFrom = _DateFrom;
			DateTo = _DateTo;
		}
	}
	#endregion
}
