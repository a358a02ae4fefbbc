using System.Collections;

/// <summary>
/// Adds entries to a day's food log, each after the last entry of its category; undo takes them
/// out again.
/// </summary>
public sealed class AddEntriesCommand : CommandBase
{
	private Account account;
	private DayRecord day;
	private ArrayList entries;

	public AddEntriesCommand(Account account, DayRecord day, ArrayList entries)
	{
		this.account = account;
		this.day = day;
		this.entries = entries;
	}

	public override string Description
	{
		get { return Resources2.ResolveString(475932241); }
	}

	public override void Execute()
	{
		ActivityItem items = new ActivityItem();
		ElementList list = day.GetTransactions();
		foreach (ActivityEntry entry in entries)
		{
			int index = 0;
			for (int i = 0; i < list.Count(); i++)
				if (list.GetItem(i).GetCategory().GetIndex() <= entry.GetCategory().GetIndex()) index = i + 1;
			list.InsertItem(index, entry);
			items.Add(new SelectedRow(entry, index));
		}
		day.Recalculate();
		DiaryDocumentManager.RaiseActivityAdded(account, day, items);
	}

	public override void Refresh()
	{
		ActivityItem items = new ActivityItem();
		foreach (ActivityEntry entry in entries)
		{
			items.Add(new SelectedRow(entry, day.GetTransactions().IndexOfItem(entry)));
			day.GetTransactions().RemoveItemAt(day.GetTransactions().IndexOfItem(entry));
		}
		day.Recalculate();
		DiaryDocumentManager.RaiseActivityRemoved(account, day, items);
	}
}

/// <summary>Takes entries out of a day's food log; undo puts them back where they were.</summary>
public sealed class RemoveEntriesCommand : CommandBase
{
	private Account account;
	private DayRecord day;
	private ActivityItem items;

	public RemoveEntriesCommand(Account account, DayRecord day, ActivityItem items)
	{
		this.account = account;
		this.day = day;
		this.items = items;
	}

	public override string Description
	{
		get { return Resources2.ResolveString(475932241); }
	}

	/// <summary>From the highest index down, so the lower indexes stay valid.</summary>
	public override void Execute()
	{
		for (int i = items.GetSelectedCount() - 1; i >= 0; i--)
			day.GetTransactions().RemoveItemAt(items.GetSelectedRow(i).GetIndex());
		day.Recalculate();
		DiaryDocumentManager.RaiseActivityRemoved(account, day, items);
	}

	/// <summary>From the lowest index up, so each entry comes back at its own index.</summary>
	public override void Refresh()
	{
		for (int i = 0; i < items.GetSelectedCount(); i++)
			day.GetTransactions().InsertItem(items.GetSelectedRow(i).GetIndex(), items.GetSelectedRow(i).GetEntry());
		day.Recalculate();
		DiaryDocumentManager.RaiseActivityAdded(account, day, items);
	}
}

/// <summary>
/// Gives an entry of a day's food log the values of another (food, amount, category); undo gives
/// it back its own.
/// </summary>
public sealed class ReplaceEntryCommand : CommandBase
{
	private Account account;
	private DayRecord day;
	private ActivityEntry entry;
	private ActivityEntry oldValues;
	private ActivityEntry newValues;
	private int oldIndex;

	public ReplaceEntryCommand(Account account, DayRecord day, ActivityEntry entry, ActivityEntry newValues)
	{
		this.account = account;
		this.day = day;
		this.entry = entry;
		this.oldValues = (ActivityEntry)entry.Clone();
		this.newValues = newValues;
	}

	public override string Description
	{
		get { return Resources2.ResolveString(475932241); }
	}

	/// <summary>
	/// An entry that changes category moves after the last entry of its new category, so the log
	/// stays in category order.
	/// </summary>
	public override void Execute()
	{
		ElementList list = day.GetTransactions();
		oldIndex = list.IndexOfItem(entry);
		int index = oldIndex;
		if (entry.GetCategory() != newValues.GetCategory())
		{
			list.RemoveItemAt(oldIndex);
			index = 0;
			for (int i = 0; i < list.Count(); i++)
				if (list.GetItem(i).GetCategory().GetIndex() <= newValues.GetCategory().GetIndex()) index = i + 1;
			list.InsertItem(index, entry);
		}
		Apply(newValues);
	}

	/// <summary>The entry gets its old values back, at its old place.</summary>
	public override void Refresh()
	{
		ElementList list = day.GetTransactions();
		list.RemoveItemAt(list.IndexOfItem(entry));
		list.InsertItem(oldIndex, entry);
		Apply(oldValues);
	}

	private void Apply(ActivityEntry values)
	{
		entry.CopyFrom(values);
		day.Recalculate();
		DiaryDocumentManager.RaiseGoalAdded(account, day, entry);
	}
}
