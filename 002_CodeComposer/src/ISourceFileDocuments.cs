/*
 * Declares an imported COM collection interface that opens or creates documents, indexes them
 * through a default Item member and enumerates them with foreach, with the runtime forwarding each
 * call to the COM object.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// DefaultMember names Item, which carries DispId 0, the COM default-value slot, so late-bound
	/// callers can index the collection directly.
	/// </summary>
	[ComImport]
	[TypeLibType(4160)]
	[Guid("DE3BD486-C8DA-11D1-9329-0040055C1964")]
	[DefaultMember("Item")]
	public interface ISourceFileDocuments : IEnumerable
	{
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SourceFileDocument OpenFileDocument([In][MarshalAs(UnmanagedType.BStr)] string file_name, [In] int line_number, [In] bool set_focus);

		[DispId(0)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SourceFileDocument Item([In][MarshalAs(UnmanagedType.Struct)] object index);

		/// <summary>
		/// DispId -4 is the COM new-enum slot, and TypeLibFunc(1) marks it restricted; the custom
		/// marshaler wraps the returned IEnumVARIANT as an IEnumerator, which is what lets foreach
		/// work.
		/// </summary>
		[DispId(-4)]
		[TypeLibFunc(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OpenExistingDocument([In] [MarshalAs(UnmanagedType.BStr)] string szFileName, [In] int lLineNumber);

		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CreateNewDocument([In] [MarshalAs(UnmanagedType.BStr)] string szFileName);

		[DispId(11)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OpenExistingDocumentEx([In] [MarshalAs(UnmanagedType.BStr)] string szFileName, [In] int lLineNumber, [In] bool use_external_editor);

		[DispId(12)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CreateNewDocumentEx([In] [MarshalAs(UnmanagedType.BStr)] string szFileName, [In] bool use_external_editor);
	}
}
