/*
 * Stores an ordered, growable sequence of boolean flags as boxed bools in an ArrayList, exposed
 * through ICollection, a typed indexer and conversions from '1'/'0' strings and to and from bool
 * arrays.
 */
using System;
using System.Collections;

namespace ViewSpojdat
{
	public class Bitmapa : ICollection
	{
		private ArrayList m_List = new ArrayList();

		public Bitmapa()
		{ }

		public Bitmapa(string s)
		{
			// Any character other than '1' becomes false, so "1x0" gives true, false, false.
			foreach (char ch in s)
				m_List.Add(ch == '1');
		}

		public Bitmapa(bool[] arrB)
		{
			m_List = new ArrayList(arrB.Length);
			for (int i = 0; i < arrB.Length; i++)
				m_List.Add(arrB[i]);
		}

		public virtual void CopyTo(Array array, int index)
		{
			m_List.CopyTo(array, index);
		}
		public int Count
		{
			get { return m_List.Count; }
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

		public void Add(bool b) 
		{
			m_List.Add (b);
		}

		public bool this[int index] 
		{
			get { return (bool)m_List[index]; }
			set { m_List[index] = value; }
		}

		public void RemoveLast()
		{
			// Throws on an empty sequence, because Count-1 is then -1.
			m_List.RemoveAt(Count-1);
		}
		public void Clear()
		{
			m_List.Clear();
		}
		public bool[] AsBoolArray()
		{
			bool[] arr = new bool[Count];
			for (int i = 0; i < Count; i++)
				arr[i] = this[i];
			return arr;
		}
	}
}
