/*
 * Delegate mirroring OnFileOpened, hidden from COM, taking the file as IDispatch.
 */
using System.Runtime.InteropServices;

namespace CodeComposer
{
	[ComVisible(false)]
	public delegate void ISourceFileDocumentsEvents_OnFileOpenedEventHandler([In][MarshalAs(UnmanagedType.IDispatch)] object fileOpened);
}
