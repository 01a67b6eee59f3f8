/*
 * Declares an imported COM interface whose methods save, close, print, undo and redo, cut and
 * paste, move the caret, and read, write or append text by line in a document. Every method is
 * InternalCall, so the runtime passes each call straight to the underlying COM object and no
 * managed body exists.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CodeComposer
{
	/// <summary>
	/// ComImport with this Guid binds the interface to an existing COM interface, and flag 4160
	/// marks it dual and dispatchable, so the declaration order and the DispIds must both stay as
	/// written.
	/// </summary>
	[ComImport]
	[Guid("E3ADD142-CE06-11D1-8FDA-44455354616F")]
	[TypeLibType(4160)]
	public interface ISourceFileDocument
	{
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Save();

		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Activate();

		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Close();

		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void PrintDocument();

		[DispId(11)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SaveAs([MarshalAs(UnmanagedType.BStr)] string str_save_as);

		[DispId(12)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Undo();

		[DispId(13)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Redo();

		[DispId(14)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Cut();

		[DispId(15)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Paste();

		[DispId(16)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetMarkedText();

		[DispId(17)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void InsertText([MarshalAs(UnmanagedType.BStr)] string text_to_insert);

		/// <summary>
		/// DispIds jump from 17 to 24 here because each number is fixed by the COM object, so gaps
		/// must not be filled by renumbering; [In] sends the string to the callee only.
		/// </summary>
		[DispId(24)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool FindAndMarkText([In] [MarshalAs(UnmanagedType.BStr)] string string_to_find);

		[DispId(25)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GoToEndOfFile();

		[DispId(26)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GoToBegOfFile();

		[DispId(27)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GoToEndOfLine([In] int line_number);

		[DispId(28)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GoToBegOfLine([In] int line_number);

		[DispId(30)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetLine([In] int line_number);

		[DispId(31)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetLine([In] int line_number, [In][MarshalAs(UnmanagedType.BStr)] string line_of_text);

		[DispId(32)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AppendText([In][MarshalAs(UnmanagedType.BStr)] string text_to_append);

		[DispId(35)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetMarkedWord();

		/// <summary>
		/// bReplace has no MarshalAs, so it uses the default COM bool marshaling (VARIANT_BOOL).
		/// </summary>
		[DispId(36)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SaveAsWithReplace([MarshalAs(UnmanagedType.BStr)] string str_save_as, bool bReplace);
	}
}
