using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// Hidden delegate (TypeLibType 16). Its signature must match
	/// ISourceFileDocumentsEvents2.OnFileBeforeSave.
	/// </summary>
	[TypeLibType(16)]
	[ComVisible(false)]
	public delegate void ISourceFileDocumentsEvents2_OnFileBeforeSaveEventHandler([In][MarshalAs(UnmanagedType.IDispatch)] object fileToSave);
}
