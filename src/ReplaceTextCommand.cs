using System.Windows.Forms;

/// <summary>
/// Replaces a range of a day's note with a text; undo puts the replaced part back. The box that
/// sent it gets its caret back: after the edit on execute, at the edit's start on undo.
/// </summary>
public sealed class ReplaceTextCommand : CommandBase
{
	private Account account;
	private DayRecord record;
	private int start;
	private int length;
	private string text;
	private string replaced;
	private Control box;
	private int caretBefore;
	private int caretAfter;

	public ReplaceTextCommand(Account account, DayRecord record, int start, int length, string text, Control box, int caretBefore, int caretAfter)
	{
		this.account = account;
		this.record = record;
		this.start = start;
		this.length = length;
		this.text = text;
		this.box = box;
		this.caretBefore = caretBefore;
		this.caretAfter = caretAfter;
		replaced = record.GetNote().Substring(start, length);
	}

	/// <summary>
	/// The note of the record as it would be after the replace.
	/// </summary>
	public static string ReplaceRange(DayRecord record, int start, int length, string text)
	{
		return record.GetNote().Substring(0, start) + text + record.GetNote().Substring(start + length);
	}

	public override string Description
	{
		get { return text; }
	}

	public override void Execute()
	{
		record.SetNote(ReplaceRange(record, start, length, text));
		DiaryDocumentManager.RaiseDayChanged(account, record);
		DiaryDocumentManager.RaiseChanged(box, caretAfter);
	}

	public override void Refresh()
	{
		record.SetNote(ReplaceRange(record, start, text.Length, replaced));
		DiaryDocumentManager.RaiseDayChanged(account, record);
		DiaryDocumentManager.RaiseChanged(box, caretBefore);
	}
}
