using System.Collections;
using System.Threading;

public sealed class ExportJob
{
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
}
