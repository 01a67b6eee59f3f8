/*
 * Delegate mirroring ISrcLineRefEvents.OnChange, hidden from COM, receiving the item as int.
 */
using System.Runtime.InteropServices;

namespace CodeComposer
{
	[ComVisible(false)]
	public delegate void ISrcLineRefEvents_OnChangeEventHandler([In] int itemChanged);
}
