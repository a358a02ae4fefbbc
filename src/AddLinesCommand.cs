/// <summary>
/// The undoable changes of a day's exercise lines that the exercise grid (FolderItem) makes. Each
/// keeps the grid and the layout captured before the change, and hands them back through the
/// changed notification, so the grid puts its current row and selection back after a change or
/// its undo. The day's totals are recalculated before the change is announced.
/// </summary>
public abstract class LineCommandBase : CommandBase
{
	protected Account account;
	protected DayRecord day;
	protected object grid;
	protected DropDownListControl.LayoutInfo layout;

	protected LineCommandBase(Account account, DayRecord day, object grid, DropDownListControl.LayoutInfo layout)
	{
		this.account = account;
		this.day = day;
		this.grid = grid;
		this.layout = layout;
	}

	public override string Description
	{
		get { return Resources2.ResolveString(475924540); }
	}

	protected void RestoreLayout()
	{
		DiaryDocumentManager.RaiseChanged(grid, layout);
	}

	/// <summary>
	/// Inserts the lines at their positions. They are inserted from last to first, so lines given
	/// the same position keep their order and earlier positions are not shifted.
	/// </summary>
	protected void InsertLines(ItemSequence lines)
	{
		ConditionList transfers = day.GetTransfers();
		for (int i = lines.GetCount() - 1; i >= 0; i--)
		{
			IndexedItem item = lines.GetAt(i);
			transfers.InsertAt(System.Math.Min(System.Math.Max(item.GetIndex(), 0), transfers.GetCount()), item.GetFormat());
		}
	}

	protected void RemoveLines(ItemSequence lines)
	{
		ConditionList transfers = day.GetTransfers();
		foreach (IndexedItem item in lines)
		{
			int index = transfers.IndexOf(item.GetFormat());
			if (index >= 0)
				transfers.RemoveAt(index);
		}
	}
}

/// <summary>
/// Adds lines to the day (insert, paste, a routine, lines copied from another day).
/// </summary>
public sealed class AddLinesCommand : LineCommandBase
{
	private ItemSequence lines;

	public AddLinesCommand(Account account, DayRecord day, ItemSequence lines, object grid, DropDownListControl.LayoutInfo layout)
		: base(account, day, grid, layout)
	{
		this.lines = lines;
	}

	public override void Execute()
	{
		InsertLines(lines);
		day.Recalculate();
		DiaryDocumentManager.RaiseNoteAdded(account, day, lines);
		RestoreLayout();
	}

	public override void Refresh()
	{
		RemoveLines(lines);
		day.Recalculate();
		DiaryDocumentManager.RaiseNoteRemoved(account, day, lines);
		RestoreLayout();
	}
}

/// <summary>
/// Removes lines from the day (delete, cut); undo puts them back at their positions.
/// </summary>
public sealed class RemoveLinesCommand : LineCommandBase
{
	private ItemSequence lines;

	public RemoveLinesCommand(Account account, DayRecord day, ItemSequence lines, object grid, DropDownListControl.LayoutInfo layout)
		: base(account, day, grid, layout)
	{
		this.lines = lines;
	}

	public override void Execute()
	{
		RemoveLines(lines);
		day.Recalculate();
		DiaryDocumentManager.RaiseNoteRemoved(account, day, lines);
		RestoreLayout();
	}

	/// <summary>
	/// The positions are the lines' places before the removal, in grid order, so putting them back
	/// from first to last restores the day.
	/// </summary>
	public override void Refresh()
	{
		ConditionList transfers = day.GetTransfers();
		foreach (IndexedItem item in lines)
			transfers.InsertAt(System.Math.Min(item.GetIndex(), transfers.GetCount()), item.GetFormat());
		day.Recalculate();
		DiaryDocumentManager.RaiseNoteAdded(account, day, lines);
		RestoreLayout();
	}
}

/// <summary>
/// Moves the selected lines one place up (flag true) or down (flag false); lines that cannot move
/// are dropped from the selection, so undo moves back only the ones that moved.
/// </summary>
public sealed class FlagLinesCommand : LineCommandBase
{
	private ItemSequence lines;
	private bool flag;

	public FlagLinesCommand(Account account, DayRecord day, ItemSequence lines, bool flag, object grid, DropDownListControl.LayoutInfo layout)
		: base(account, day, grid, layout)
	{
		this.lines = lines;
		this.flag = flag;
	}

	public override void Execute()
	{
		Move(flag);
	}

	public override void Refresh()
	{
		Move(!flag);
	}

	private void Move(bool up)
	{
		if (up)
			day.GetTransfers().RemoveDuplicates(lines);
		else
			day.GetTransfers().RemoveDuplicatesBackward(lines);
		day.Recalculate();
		DiaryDocumentManager.RaiseNoteChanged(account, day, lines, up);
		RestoreLayout();
	}
}

/// <summary>
/// Changes one line of the day to the values of an edited copy. The line object stays in the day,
/// so the grid's rows keep pointing at it; undo gives it its old values back.
/// </summary>
public sealed class ReplaceLineCommand : LineCommandBase
{
	private CellFormat line;
	private CellFormat previous;
	private CellFormat edited;

	public ReplaceLineCommand(Account account, DayRecord day, CellFormat oldLine, CellFormat newLine, object grid, DropDownListControl.LayoutInfo layout)
		: base(account, day, grid, layout)
	{
		line = oldLine;
		previous = (CellFormat)oldLine.Clone();
		edited = newLine;
	}

	public override void Execute()
	{
		line.CopyFrom(edited);
		day.Recalculate();
		DiaryDocumentManager.RaiseMealAdded(account, day, line);
		RestoreLayout();
	}

	public override void Refresh()
	{
		line.CopyFrom(previous);
		day.Recalculate();
		DiaryDocumentManager.RaiseMealAdded(account, day, line);
		RestoreLayout();
	}
}
