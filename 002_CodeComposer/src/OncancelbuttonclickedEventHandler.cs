/*
 * Parameterless delegate mirroring IStatusBarEvents.OnCancelButtonClicked, hidden from COM.
 */
using System.Runtime.InteropServices;

namespace CodeComposer
{
	[ComVisible(false)]
	public delegate void IStatusBarEvents_OnCancelButtonClickedEventHandler();
}
