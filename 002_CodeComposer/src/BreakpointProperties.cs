using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// Coclass interface over IBreakpointProperties; it shares that interface's GUID and adds no
	/// members.
	/// </summary>
	[ComImport]
	[Guid("A88C3D02-7164-43B6-8386-F2B48AB153EF")]
	public interface BreakpointProperties : IBreakpointProperties
	{
	}
}
