using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// Dual interface of the IDE's breakpoint manager. Breakpoint types are numbered from 0 to
	/// NumBreakpointTypes - 1. The GUID is this project's own.
	/// </summary>
	[ComImport]
	[TypeLibType(4160)]
	[Guid("0F83A5E8-1C5F-4A3A-84CD-387453DD13CF")]
	public interface IBreakpointManager
	{
		[DispId(1)]
		uint NumBreakpointTypes
		{
			[DispId(1)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// The new breakpoint carries the property tree of its type.
		/// </summary>
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IBreakpoint CreateBreakpoint([In] uint breakpointType);
	}
}
