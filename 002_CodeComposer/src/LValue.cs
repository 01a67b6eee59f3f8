using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// Location of a symbol, from ISymbolInfo.GetLValue. Nothing here calls its members, so none are declared; the GUID is this project's own,
	/// not one read from the host's type library.
	/// </summary>
	[ComImport]
	[TypeLibType(4160)]
	[Guid("EA1C2E10-06AF-4051-B763-563A232CDA32")]
	public interface LValue
	{
	}
}
