using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// Symbol package that ISymbolManager hands out. Nothing here calls its members, so none are declared; the GUID is this project's own,
	/// not one read from the host's type library.
	/// </summary>
	[ComImport]
	[TypeLibType(4160)]
	[Guid("74CA813D-E3FB-41A1-8292-F9DF757F39C9")]
	public interface SymbolPackage
	{
	}
}
