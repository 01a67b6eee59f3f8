using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// Dual interface of one breakpoint. Properties hands out the root of its property tree; a
	/// changed tree is put back through the setter. The GUID is this project's own.
	/// </summary>
	[ComImport]
	[TypeLibType(4160)]
	[Guid("10592395-2B95-4EF9-BAE5-E192AFFB1ED5")]
	public interface IBreakpoint
	{
		[DispId(1)]
		BreakpointProperties Properties
		{
			[DispId(1)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[DispId(1)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.Interface)]
			set;
		}

		[DispId(2)]
		bool Enabled
		{
			[DispId(2)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[DispId(2)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// A new breakpoint of the same type with a copy of this one's property values.
		/// </summary>
		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Breakpoint Clone();
	}
}
