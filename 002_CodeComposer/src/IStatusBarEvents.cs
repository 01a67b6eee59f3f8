/*
 * Declares a COM event interface whose only callback takes no arguments and reports a
 * cancel-button click.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CodeComposer
{
	[ComImport]
	[TypeLibType(4352)]
	[Guid("21F0189C-A43E-11D3-99BD-0040055C1964")]
	public interface IStatusBarEvents
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnCancelButtonClicked();
	}
}
