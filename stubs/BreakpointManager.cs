// Stand-in for the IDE's breakpoint manager and its breakpoints (the host side, not rebuilt).
// Each breakpoint type's property tree is built from the dotted names its caller gives, and a
// breakpoint keeps the values set on it.
using System.Collections;
using CodeComposer;

namespace Stubs
{
	public class BreakpointManager : IBreakpointManager
	{
		private ArrayList m_TypeProperties = new ArrayList();

		/// <summary>
		/// Adds a breakpoint type whose tree holds the given dotted names ("A.B" puts B under A);
		/// returns its type number.
		/// </summary>
		public uint AddBreakpointType(params string[] propertyNames)
		{
			m_TypeProperties.Add(propertyNames);
			return (uint) (m_TypeProperties.Count - 1);
		}

		public uint NumBreakpointTypes
		{
			get
			{
				return (uint) m_TypeProperties.Count;
			}
		}

		public IBreakpoint CreateBreakpoint(uint breakpointType)
		{
			if (breakpointType >= m_TypeProperties.Count)
				return null;

			StubBreakpoint breakpoint = new StubBreakpoint();
			foreach (string propertyName in (string[]) m_TypeProperties[(int) breakpointType])
			{
				StubBreakpointProperties properties = (StubBreakpointProperties) breakpoint.Properties;
				foreach (string name in propertyName.Split('.'))
					properties = (StubBreakpointProperties) properties.GetOrAdd(name).SubProperties;
			}
			return breakpoint;
		}
	}

	public class StubBreakpoint : Breakpoint
	{
		private BreakpointProperties m_Properties = new StubBreakpointProperties();
		private bool m_Enabled = true;

		public BreakpointProperties Properties
		{
			get
			{
				return m_Properties;
			}
			set
			{
				m_Properties = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return m_Enabled;
			}
			set
			{
				m_Enabled = value;
			}
		}

		public Breakpoint Clone()
		{
			StubBreakpoint clone = new StubBreakpoint();
			clone.m_Enabled = m_Enabled;
			clone.m_Properties = ((StubBreakpointProperties) m_Properties).Copy();
			return clone;
		}
	}

	public class StubBreakpointProperties : BreakpointProperties
	{
		private ArrayList m_Items = new ArrayList();

		public int Count
		{
			get
			{
				return m_Items.Count;
			}
		}

		public object Item(int index)
		{
			return m_Items[index];
		}

		public StubBreakpointProperty GetOrAdd(string name)
		{
			foreach (StubBreakpointProperty property in m_Items)
			{
				if (property.Name == name)
					return property;
			}
			StubBreakpointProperty newProperty = new StubBreakpointProperty(name);
			m_Items.Add(newProperty);
			return newProperty;
		}

		public StubBreakpointProperties Copy()
		{
			StubBreakpointProperties copy = new StubBreakpointProperties();
			foreach (StubBreakpointProperty property in m_Items)
			{
				StubBreakpointProperty propertyCopy = copy.GetOrAdd(property.Name);
				propertyCopy.Value = property.Value;
				propertyCopy.SetSubProperties(((StubBreakpointProperties) property.SubProperties).Copy());
			}
			return copy;
		}
	}

	public class StubBreakpointProperty : IBreakpointProperty
	{
		private string m_Name;
		private string m_Value = "";
		private IBreakpointProperties m_SubProperties = new StubBreakpointProperties();

		public StubBreakpointProperty(string name)
		{
			m_Name = name;
		}

		public string Name
		{
			get
			{
				return m_Name;
			}
		}

		public string Value
		{
			get
			{
				return m_Value;
			}
			set
			{
				m_Value = value;
			}
		}

		public IBreakpointProperties SubProperties
		{
			get
			{
				return m_SubProperties;
			}
		}

		internal void SetSubProperties(IBreakpointProperties subProperties)
		{
			m_SubProperties = subProperties;
		}
	}
}
