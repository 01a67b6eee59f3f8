/*
 * Parameterless delegate mirroring ISrcLineRefEvents.OnProbePointHit, hidden from COM.
 */
using System.Runtime.InteropServices;

namespace CodeComposer
{
	[ComVisible(false)]
	public delegate void ISrcLineRefEvents_OnProbePointHitEventHandler();
}
