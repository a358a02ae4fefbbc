using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

public sealed class ExportJob
{
	/// <summary>
	/// The Simple MAPI recipient classes.
	/// </summary>
	public enum RecipientClass
	{
		To = 1,
		Cc = 2,
		Bcc = 3
	}

	private string subject;

	private string body;

	private RecipientList recipients;

	private ArrayList attachments;

	private ManualResetEvent sentEvent;

	/// <summary>
	/// All three constructors chain here, so the attachment list, recipient list and event always
	/// exist, whichever overload is used.
	/// </summary>
	public ExportJob()
	{
		attachments = new ArrayList();
		recipients = new RecipientList();
		// Created unsignalled, so anything that waits on it blocks until it is set.
		sentEvent = new ManualResetEvent(false);
	}

	public ExportJob(string subject) : this()
	{
		this.subject = subject;
	}

	public ExportJob(string subject, string body) : this()
	{
		this.subject = subject;
		this.body = body;
	}

	/// <summary>
	/// The HTML becomes the message body.
	/// </summary>
	public void SetHtml(string html)
	{
		body = html;
	}

	public IList GetAttachments()
	{
		return attachments;
	}

	/// <summary>
	/// Hands the message to the mail client on an STA thread, which shows its compose form, and
	/// waits until the client has taken it.
	/// </summary>
	public void Send()
	{
		sentEvent.Reset();
		Thread thread = new Thread(new ThreadStart(SendMail));
		thread.SetApartmentState(ApartmentState.STA);
		thread.Start();
		sentEvent.WaitOne();
	}

	private void SendMail()
	{
		MapiRecipArray recipArray = new MapiRecipArray(recipients);
		int size = Marshal.SizeOf(typeof(MapiNative.MapiFileDesc));
		IntPtr files = attachments.Count == 0 ? IntPtr.Zero : Marshal.AllocHGlobal(attachments.Count * size);
		try
		{
			for (int index = 0; index < attachments.Count; index++)
			{
				MapiNative.MapiFileDesc file = new MapiNative.MapiFileDesc();
				// -1 leaves the place of the attachment in the body to the client.
				file.Position = -1;
				file.PathName = (string)attachments[index];
				file.FileName = Path.GetFileName(file.PathName);
				Marshal.StructureToPtr(file, new IntPtr(files.ToInt64() + index * size), false);
			}
			MapiNative.MapiMessage message = new MapiNative.MapiMessage();
			message.Subject = subject;
			message.NoteText = body;
			message.RecipCount = recipients.Count;
			message.Recips = recipArray.GetHandle();
			message.FileCount = attachments.Count;
			message.Files = files;
			MapiNative.MAPISendMail(IntPtr.Zero, IntPtr.Zero, ref message, MapiNative.MAPI_LOGON_UI | MapiNative.MAPI_DIALOG, 0);
		}
		finally
		{
			for (int index = 0; index < attachments.Count; index++)
			{
				Marshal.DestroyStructure(new IntPtr(files.ToInt64() + index * size), typeof(MapiNative.MapiFileDesc));
			}
			if (files != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(files);
			}
			recipArray.Dispose();
			sentEvent.Set();
		}
	}
}
