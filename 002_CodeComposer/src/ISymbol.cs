/*
 * Declares an imported dual COM interface whose one method takes a caller-supplied DspValue and
 * returns nothing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CodeComposer
{
	[ComImport]
	[Guid("8AA2DB22-104A-11D2-97DD-0040055C1964")]
	[TypeLibType(4160)]
	public interface ISymbol
	{
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetValue([In][MarshalAs(UnmanagedType.Interface)] DspValue value);
	}
}
