using System.Collections;

namespace CcsPropertyControl
{
	/// <summary>
	/// The property set that a property window shows: every node of a breakpoint's property tree
	/// under its dotted name ("A.B"), in tree order, with its value.
	/// </summary>
	public class CcsPropertyBag
	{
		private ArrayList m_Names = new ArrayList();
		private Hashtable m_Values = new Hashtable();

		public void Add(string name, string value)
		{
			m_Names.Add(name);
			m_Values[name] = value;
		}

		public int Count
		{
			get
			{
				return m_Names.Count;
			}
		}

		public string GetName(int index)
		{
			return (string) m_Names[index];
		}

		/// <summary>
		/// Null for a name that the set does not hold.
		/// </summary>
		public string this[string name]
		{
			get
			{
				return (string) m_Values[name];
			}
		}
	}
}
