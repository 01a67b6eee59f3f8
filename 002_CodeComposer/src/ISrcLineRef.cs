/*
 * Declares an imported dual COM interface that registers a numbered state with a label and icon
 * ID, and sets or queries whether a range can be extended.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CodeComposer
{
	[ComImport]
	[Guid("75EBB4F1-4680-11D3-AF79-0050047B815E")]
	[TypeLibType(4160)]
	public interface ISrcLineRef
	{
		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AddState([In] int nState, [In][MarshalAs(UnmanagedType.BStr)] string strState, [In] int IconID);

		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetRangeExtendable([In] bool bCanExtend);

		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool IsRangeExtendable();
	}
}
