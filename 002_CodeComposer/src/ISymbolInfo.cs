/*
 * Declares an imported dual COM interface that reports a symbol's name, mangled name and file
 * name, its LValue and SectionInfo, and whether it is a register symbol.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CodeComposer
{
	[ComImport]
	[TypeLibType(4160)]
	[Guid("A4BBD91C-7B3B-11D3-827C-00105A9E1BC5")]
	public interface ISymbolInfo
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetName();

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetMangledName();

		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		LValue GetLValue();

		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SectionInfo GetSection();

		/// <summary>
		/// Both results come back through out parameters instead of a return value, so callers must
		/// supply both variables.
		/// </summary>
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void IsRegisterSymbol(out bool bREg, out int regNo);

		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetFileName();
	}
}
