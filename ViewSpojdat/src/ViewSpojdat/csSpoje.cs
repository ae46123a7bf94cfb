using System;
using System.Collections;


namespace ViewSpojdat
{

/// <summary>
/// The numbering matches TimeCode.TCTC, starting at 1 and counting up by one.
/// </summary>
public enum TCTC 
{
	TCTC_RUNS= 1, 	//from
	TCTC_RUNS_ALSO, //also, variable
	TCTC_RUNS_ONLY, //only
	TCTC_RUNSNOT,	//excluded
	TCTC_RUNS_ODDWEEKS, //odd weeks from year beginning
	TCTC_RUNS_EVENWEEKS, //even weeks from year beginning
	TCTC_RUNS_ODDWEEKS_FROMTO, //odd weeks from certain day
	TCTC_RUNS_EVENWEEKS_FROMTO //even weeks from certain day
};

//HCX-neni ve svatek, HCH-ve svatek 
//1,2,4,8,16,32,64,128,256
public enum  TCHC
{
	TCHC_HC1 = 1,
	TCHC_HC2 = 2,
	TCHC_HC3 = 4,
	TCHC_HC4 = 8,
	TCHC_HC5 = 16,
	TCHC_HC6 = 32,
	TCHC_HC7 = 64,
	TCHC_HCX = 128,
	TCHC_HCH = 256
};

public enum LANG 
{
	LANG_CZECH = 5, //0101
	LANG_SLOVAK = 27 //11011
};

public struct TEXT_CKOD//platnost
{
	public string oznacenie;//character of time code
	public string text;//text of time code
}

public struct PKOD
{
	public int index;
	public char oznacenie;
	public string text;
}

//collection of spples
public class SpojCollection : System.Collections.ICollection 
{
	private ArrayList m_List = new ArrayList();
	public virtual void CopyTo(System.Array array, int index)
	{
		m_List.CopyTo(array, index);
	}
	public int Count
	{
		get
		{
			return m_List.Count;
		}
	}
	public bool IsSynchronized
	{
		get
		{
			return m_List.IsSynchronized;
		}
	}
	public object SyncRoot
	{
		get
		{
			return m_List.SyncRoot;
		}
	}

	public virtual System.Collections.IEnumerator GetEnumerator()
	{
		return m_List.GetEnumerator();
	}

	public void Add(Spoj rc)
	{
		m_List.Add(rc);
	}

	public Spoj this[int index]  
	{
		get
		{
			return (Spoj)m_List[index];
		}
		set
		{
			m_List[index] = value;
		}
	}

	//index of create train
	public int IndexOf(string sCisloSpoja)
	{
		for(int i=0;i<Count;i++)
			if(this[i].strConNr == sCisloSpoja)
				return i;
		return -1;
	}
}
}
