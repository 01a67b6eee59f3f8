using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// Coclass interface over IBreakpoint; it shares that interface's GUID and adds no members.
	/// </summary>
	[ComImport]
	[Guid("10592395-2B95-4EF9-BAE5-E192AFFB1ED5")]
	public interface Breakpoint : IBreakpoint
	{
	}
}
