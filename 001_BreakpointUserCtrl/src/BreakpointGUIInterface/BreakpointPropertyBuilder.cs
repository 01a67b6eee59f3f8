using System.Runtime.InteropServices;
using CcsPropertyControl;
using CodeComposer;

namespace BreakpointGUIInterface
{
	/// <summary>
	/// Builds a breakpoint's property set for the property window. The set is read from a clone
	/// of the breakpoint, which holds the edits in progress until the clone is released.
	/// </summary>
	public class BreakpointPropertyBuilder
	{
		private Breakpoint m_Breakpoint = null;
		private Breakpoint m_ClonedBreakpoint = null;
		private CcsPropertyBag m_Properties = null;

		public BreakpointPropertyBuilder(Breakpoint breakpoint)
		{
			m_Breakpoint = breakpoint;
		}

		/// <summary>
		/// The clone is made on the first build, or after it was released, and kept otherwise.
		/// </summary>
		public void BuildProperties()
		{
			if (m_ClonedBreakpoint == null)
				m_ClonedBreakpoint = m_Breakpoint.Clone();

			m_Properties = new CcsPropertyBag();
			AddProperties(m_ClonedBreakpoint.Properties, "");
		}

		/// <summary>
		/// The set holds the same properties whether or not the target is connected.
		/// </summary>
		public void ResetBreakpointProperty(bool TargetConnected, bool ReleaseCloneBreakpoint)
		{
			if (ReleaseCloneBreakpoint)
				ReleaseClone();

			BuildProperties();
		}

		public CcsPropertyBag Properties
		{
			get
			{
				return m_Properties;
			}
		}

		public Breakpoint Breakpoint
		{
			get
			{
				return m_Breakpoint;
			}
			set
			{
				m_Breakpoint = value;
			}
		}

		public Breakpoint ClonedBreakpoint
		{
			get
			{
				return m_ClonedBreakpoint;
			}
		}

		public bool Enabled
		{
			get
			{
				return m_Breakpoint.Enabled;
			}
			set
			{
				m_Breakpoint.Enabled = value;
			}
		}

		public void CleanupResources()
		{
			ReleaseClone();
			m_Properties = null;
		}

		private void ReleaseClone()
		{
			if (m_ClonedBreakpoint != null && Marshal.IsComObject(m_ClonedBreakpoint))
				Marshal.ReleaseComObject(m_ClonedBreakpoint);
			m_ClonedBreakpoint = null;
		}

		private void AddProperties(IBreakpointProperties properties, string parentName)
		{
			for (int i = 0; i < properties.Count; i++)
			{
				IBreakpointProperty property = (IBreakpointProperty) properties.Item(i);
				string name = (parentName.Length > 0) ? parentName + "." + property.Name : property.Name;
				m_Properties.Add(name, property.Value);
				AddProperties(property.SubProperties, name);
			}
		}
	}
}
