/*
 * Declares a COM event interface with three callbacks: a change carrying an int item code, then a
 * probe-point hit and a selection, both without arguments.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CodeComposer
{
	[ComImport]
	[Guid("BA1E1980-49D6-11D3-AF7B-0050047B815E")]
	[TypeLibType(4352)]
	public interface ISrcLineRefEvents
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnChange([In] int itemChanged);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnProbePointHit();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnSelected();
	}
}
