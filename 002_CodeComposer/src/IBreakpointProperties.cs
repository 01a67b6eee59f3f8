using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// Dual collection of the properties on one level of a breakpoint's property tree. Item hands
	/// out an IBreakpointProperty as a plain object. The GUID is this project's own.
	/// </summary>
	[ComImport]
	[TypeLibType(4160)]
	[Guid("A88C3D02-7164-43B6-8386-F2B48AB153EF")]
	public interface IBreakpointProperties
	{
		[DispId(1)]
		int Count
		{
			[DispId(1)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(0)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object Item([In] int index);
	}
}
