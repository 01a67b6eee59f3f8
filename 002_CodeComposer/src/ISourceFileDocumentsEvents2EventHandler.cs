using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// Delegate marked hidden in the type library. Its signature must match
	/// ISourceFileDocumentsEvents2.OnFileBeforeSave.
	/// </summary>
	[ComVisible(false)]
	public delegate void ISourceFileDocumentsEvents2_OnFileBeforeSaveEventHandler([In][MarshalAs(UnmanagedType.IDispatch)] object fileToSave);
}
