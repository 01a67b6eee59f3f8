/*
 * Wraps a BreakpointPropertyBuilder that builds its properties as soon as the item is constructed.
 * The breakpoint, its clone, the enabled state, the property bag, reset and cleanup all pass
 * straight through to that builder. A timer id, a halt-action flag and three optional location
 * records are only stored here, for other code to set and read.
 */
using UIBuilder;
using CcsPropertyControl;
using CodeComposer;
using System.Resources;
using BreakpointGUIInterface;

namespace BreakpointUserCtrl
{
	public class BreakpointPropertyItem
	{
		/// <summary>
		/// Each location record pairs its data with an IsValid flag that its creator sets; nothing
		/// in this class reads or checks the flag.
		/// </summary>
		public class SourceLocationType
		{
			public string Filename = "";
			public uint LineNo = 0;
			public bool IsValid = false;
			public SourceLocationType(string filename, uint lineNo, bool isValid)
			{
				Filename = filename;
				LineNo = lineNo;
				IsValid = isValid;
			}
		}

		public class AddressLocationType
		{
			public uint Address = 0;
			public uint Page = 0;
			public bool IsValid = false;
			public AddressLocationType(uint address, uint page, bool isValid)
			{
				Address = address;
				Page = page;
				IsValid = isValid;
			}
		}

		public class SymbolicLocationType
		{
			public string SymbolName = "";
			public uint Page = 0;
			public bool IsValid = false;
			public SymbolicLocationType(string symbolName, uint page, bool isValid)
			{
				SymbolName = symbolName;
				Page = page;
				IsValid = isValid;
			}
		}

		private BreakpointPropertyBuilder m_Builder = null;
		/// <summary>
		/// TimerID and TriggeredHaltAction only hold what callers assign; nothing in this class
		/// acts on them.
		/// </summary>
		private uint m_TimerID = 0;
		private bool m_bTriggeredHaltAction = false;
		/// <summary>
		/// All three locations start as null and stay null until assigned, so readers must test for
		/// null before looking at IsValid.
		/// </summary>
		private SourceLocationType m_SourceLocation = null;
		private SymbolicLocationType m_SymbolicLocation = null;
		private AddressLocationType m_AddressLocation = null;

		public const int kSWBreakpointType = 0;

		/// <summary>
		/// The builder is dereferenced at once, so a null builder throws here; BuildProperties has
		/// therefore run before any pass-through member is used.
		/// </summary>
		public BreakpointPropertyItem(BreakpointPropertyBuilder Builder)
		{
			m_Builder = Builder;
			m_Builder.BuildProperties();
		}

		public void ResetBreakpointProperty(bool TargetConnected, bool ReleaseCloneBreakpoint)
		{
			m_Builder.ResetBreakpointProperty(TargetConnected, ReleaseCloneBreakpoint);
		}

		public CcsPropertyBag Properties
		{
			get
			{
				// Because the constructor rejects a null builder, this check only matters if
				// m_Builder were cleared some other way.
				if (m_Builder != null)
				{
					return m_Builder.Properties;
				}
				return null;
			}
		}

		public BreakpointPropertyBuilder Builder
		{
			get
			{
				return m_Builder;
			}
		}

		public Breakpoint Breakpoint
		{
			get
			{
				return m_Builder.Breakpoint;
			}
			set
			{
				m_Builder.Breakpoint = value;
			}
		}

		public Breakpoint ClonedBreakpoint
		{
			get
			{
				return m_Builder.ClonedBreakpoint;
			}
		}

		public uint TimerID
		{
			get
			{
				return m_TimerID;
			}
			set
			{
				m_TimerID = value;
			}
		}

		public bool TriggeredHaltAction
		{
			get
			{
				return m_bTriggeredHaltAction;
			}
			set
			{
				m_bTriggeredHaltAction = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return m_Builder.Enabled;
			}
			set
			{
				m_Builder.Enabled = value;
			}
		}

		public void CleanupResource()
		{
			m_Builder.CleanupResources();
		}

		public SourceLocationType SourceLocation
		{
			get
			{
				return m_SourceLocation;
			}
			set
			{
				m_SourceLocation = value;
			}
		}

		public SymbolicLocationType SymbolicLocation
		{
			get
			{
				return m_SymbolicLocation;
			}
			set
			{
				m_SymbolicLocation = value;
			}
		}

		public AddressLocationType AddressLocation
		{
			get
			{
				return m_AddressLocation;
			}
			set
			{
				m_AddressLocation = value;
			}
		}
	}
}
