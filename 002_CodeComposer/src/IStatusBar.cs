/*
 * Declares an imported dual COM interface with two pairs of calls that create and remove a cancel
 * button and a progress indicator; none of them returns a value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CodeComposer
{
	[ComImport]
	[TypeLibType(4160)]
	[Guid("BDFA3672-A753-11D3-99BF-0040055C1964")]
	public interface IStatusBar
	{
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CreateCancelButton();

		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RemoveCancelButton();

		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CreateProgress();

		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RemoveProgress();
	}
}
