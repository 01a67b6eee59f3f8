using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// Hidden delegate. Its signature must match ISrcLineRefEvents.OnProbePointHit exactly.
	/// </summary>
	[ComVisible(false)]
	[TypeLibType(16)]
	public delegate void ISrcLineRefEvents_OnProbePointHitEventHandler();
}
