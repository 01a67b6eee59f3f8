/*
 * Delegate mirroring OnFileSaved, hidden from COM, taking the file as IDispatch.
 */
using System.Runtime.InteropServices;

namespace CodeComposer
{
	[ComVisible(false)]
	public delegate void ISourceFileDocumentsEvents_OnFileSavedEventHandler([In][MarshalAs(UnmanagedType.IDispatch)] object fileSaved);
}
