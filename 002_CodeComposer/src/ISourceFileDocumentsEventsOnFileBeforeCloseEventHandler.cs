/*
 * Delegate mirroring OnFileBeforeClose, hidden from COM, taking the file as IDispatch.
 */
using System.Runtime.InteropServices;

namespace CodeComposer
{
	[ComVisible(false)]
	public delegate void ISourceFileDocumentsEvents_OnFileBeforeCloseEventHandler([In][MarshalAs(UnmanagedType.IDispatch)] object fileClosed);
}
