/*
 * Declares a second COM event interface whose single callback receives the file to be saved as
 * IDispatch.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CodeComposer
{
	[ComImport]
	[TypeLibType(4352)]
	[Guid("79D9A94A-71F5-11D4-8E8E-00105A9E1AF8")]
	public interface ISourceFileDocumentsEvents2
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnFileBeforeSave([In][MarshalAs(UnmanagedType.IDispatch)] object fileToSave);
	}
}
