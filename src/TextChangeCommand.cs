using System.Windows.Forms;

/// <summary>
/// Sets the whole note of a day. The box that sent it gets its caret back: after the edit on
/// execute, at the edit's start on undo.
/// </summary>
public sealed class TextChangeCommand : CommandBase
{
	private Account account;
	private DayRecord record;
	private string text;
	private string previous;
	private Control box;
	private int start;
	private int caret;

	public TextChangeCommand(Account account, DayRecord record, string text, Control box, int start, int caret)
	{
		this.account = account;
		this.record = record;
		this.text = text;
		this.box = box;
		this.start = start;
		this.caret = caret;
		previous = record.GetNote();
	}

	public override string Description
	{
		get { return text; }
	}

	public override void Execute()
	{
		record.SetNote(text);
		DiaryDocumentManager.RaiseDayChanged(account, record);
		DiaryDocumentManager.RaiseChanged(box, caret);
	}

	public override void Refresh()
	{
		record.SetNote(previous);
		DiaryDocumentManager.RaiseDayChanged(account, record);
		DiaryDocumentManager.RaiseChanged(box, start);
	}
}
