/*
 * Declares Simple MAPI's MAPISendMail from MAPI32.DLL and the three sequential ANSI structs it
 * reads. A caller fills MapiMessage and points Recips and Files at unmanaged arrays of
 * MapiRecipDesc and MapiFileDesc, with matching counts.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// P/Invoke declarations for Simple MAPI's MAPISendMail and the structs it reads.
/// </summary>
public sealed class MapiNative
{
	/// <summary>
	/// Lets MAPI show a logon dialog when needed.
	/// </summary>
	public const int MAPI_LOGON_UI = 0x1;

	/// <summary>
	/// Shows the mail client's send dialog before sending.
	/// </summary>
	public const int MAPI_DIALOG = 0x8;

	/// <summary>
	/// Sequential layout and ANSI strings keep the field order and the string format that the
	/// native function expects.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct MapiMessage
	{
		public int Reserved;
		public string Subject;
		public string NoteText;
		public string MessageType;
		public string DateReceived;
		public string ConversationId;
		public int Flags;
		public IntPtr Originator;
		public int RecipCount;
		public IntPtr Recips;
		/// <summary>
		/// FileCount must match the number of MapiFileDesc entries at Files; RecipCount does the
		/// same for Recips.
		/// </summary>
		public int FileCount;
		public IntPtr Files;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct MapiRecipDesc
	{
		public int Reserved;
		public int RecipClass;
		public string Name;
		public string Address;
		public int EntryIdSize;
		public IntPtr EntryId;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct MapiFileDesc
	{
		public int Reserved;
		public int Flags;
		public int Position;
		public string PathName;
		public string FileName;
		public IntPtr FileType;
	}

	/// <summary>
	/// Returns 0 on success and a nonzero MAPI error code otherwise.
	/// </summary>
	[DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
	public static extern int MAPISendMail(IntPtr session, IntPtr uiParam, ref MapiMessage message, int flags, int reserved);
}
