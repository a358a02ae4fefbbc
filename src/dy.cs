using System.Windows.Forms;

/// <summary>
/// Sets, changes or clears (a null value) one measurement of a day. The grid that sent it, if
/// any, gets its layout back after the change and after the undo.
/// </summary>
public sealed class dy : CommandBase
{
	private Account account;
	private DayRecord day;
	private Definition definition;
	private object value;
	private string unit;
	private Control grid;
	private DropDownListControl.LayoutInfo layout;
	private Allocation previous;

	public dy(Account account, DayRecord day, Definition definition, object value, string unit, Control grid, DropDownListControl.LayoutInfo layout)
	{
		this.account = account;
		this.day = day;
		this.definition = definition;
		this.value = value;
		this.unit = unit;
		this.grid = grid;
		this.layout = layout;
		previous = day.GetBalances().GetAllocation(definition);
	}

	public override string Description
	{
		get { return definition.GetDisplayName(); }
	}

	public override void Execute()
	{
		if (value == null)
			day.GetBalances().RemoveAllocation(definition);
		else
			day.GetBalances().SetAllocation(definition, new Allocation(definition, (float) value, unit));
		Notify();
	}

	public override void Refresh()
	{
		if (previous == null)
			day.GetBalances().RemoveAllocation(definition);
		else
			day.GetBalances().SetAllocation(definition, previous);
		Notify();
	}

	private void Notify()
	{
		DiaryDocumentManager.RaiseFoodLogged(account, day, definition);
		if (grid != null)
			DiaryDocumentManager.RaiseChanged(grid, layout);
	}
}
