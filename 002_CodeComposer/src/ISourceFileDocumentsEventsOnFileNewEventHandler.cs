/*
 * Delegate mirroring OnFileNew, hidden from COM, taking the file as IDispatch.
 */
using System.Runtime.InteropServices;

namespace CodeComposer
{
	[ComVisible(false)]
	public delegate void ISourceFileDocumentsEvents_OnFileNewEventHandler([In][MarshalAs(UnmanagedType.IDispatch)] object fileCreated);
}
