using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// Value buffer that ISymbol.GetValue fills. Nothing here calls its members, so none are declared; the GUID is this project's own,
	/// not one read from the host's type library.
	/// </summary>
	[ComImport]
	[TypeLibType(4160)]
	[Guid("EA8AF2A2-13FB-492D-BD4B-C8A5F5B49326")]
	public interface DspValue
	{
	}
}
