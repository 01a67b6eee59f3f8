using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// Section of a symbol, from ISymbolInfo.GetSection. Nothing here calls its members, so none are declared; the GUID is this project's own,
	/// not one read from the host's type library.
	/// </summary>
	[ComImport]
	[TypeLibType(4160)]
	[Guid("5D615301-294C-4A95-A1F3-24391DCCC5A8")]
	public interface SectionInfo
	{
	}
}
