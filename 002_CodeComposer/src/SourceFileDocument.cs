using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// Coclass interface over ISourceFileDocument; it shares that interface's GUID and adds no
	/// members.
	/// </summary>
	[ComImport]
	[Guid("E3ADD142-CE06-11D1-8FDA-44455354616F")]
	public interface SourceFileDocument : ISourceFileDocument
	{
	}
}
