/*
 * Declares an imported dual COM interface with two methods that each return a SymbolPackage, one
 * fetched and one created offline.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CodeComposer
{
	[ComImport]
	[TypeLibType(4160)]
	[Guid("5B0F24E9-712D-11D3-8278-00105A9E1BC5")]
	public interface ISymbolManager
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SymbolPackage GetSymbolPackage();

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SymbolPackage CreateOfflineSymbolPackage();
	}
}
