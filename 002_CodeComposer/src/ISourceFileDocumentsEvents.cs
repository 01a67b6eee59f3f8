/*
 * Declares a COM event interface with four callbacks, each receiving a file object as an IDispatch
 * reference.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// Flag 4352 marks it dispatchable and OLE-automation; declaration order sets the slots, so
	/// members must not be reordered.
	/// </summary>
	[ComImport]
	[TypeLibType(4352)]
	[Guid("674F12D0-4B48-11D3-8E2C-00105A9E1AF8")]
	public interface ISourceFileDocumentsEvents
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnFileOpened([In][MarshalAs(UnmanagedType.IDispatch)] object fileOpened);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnFileBeforeClose([In][MarshalAs(UnmanagedType.IDispatch)] object fileClosed);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnFileNew([In][MarshalAs(UnmanagedType.IDispatch)] object fileCreated);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnFileSaved([In][MarshalAs(UnmanagedType.IDispatch)] object fileSaved);
	}
}
