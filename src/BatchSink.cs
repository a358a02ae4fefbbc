using System;
using System.Collections;
using System.Windows.Forms;

/// <summary>
/// The day's food grid of the food view, the food twin of FolderItem: a header row per meal
/// category followed by its entries, and a totals row at the end while totals are shown. Every
/// change of the day goes through an undoable command on the document's CommandBus, and the grid
/// follows the document's activity notices for the shown day.
/// </summary>
public sealed class BatchSink : ColumnPanelBase
{
	private Account account;
	private DayRecord day;
	private Hashtable collapsed;
	private bool showTotals;

	public BatchSink()
	{
		collapsed = new Hashtable();
		showTotals = true;
		SetMultiSelect(true);
		DiaryDocumentManager.AddActivityAddedHandler(new ActivityAddedHandler(OnActivityAdded));
		DiaryDocumentManager.AddActivityRemovedHandler(new ActivityRemovedHandler(OnActivityRemoved));
		DiaryDocumentManager.AddActivityChangedHandler(new ActivityChangedHandler(OnActivityChanged));
		DiaryDocumentManager.AddGoalAddedHandler(new GoalAddedHandler(OnEntryReplaced));
		DiaryDocumentManager.AddResetHandler(new ActionHandler(BuildColumns));
	}

	public Account GetAccount() { return account; }
	public DayRecord GetDay() { return day; }

	/// <summary>
	/// Columns from the profile's nutrient column list: the lead column, name and amount, then a
	/// column per nutrient after its first three entries (name, amount, unit). Row 0 is a meal
	/// header, row 1 an entry, row 2 the day's totals.
	/// </summary>
	public void BuildColumns()
	{
		DietDiary.Data.ConfigColumnList columns = DiaryDocumentManager.GetProfile().GetColumnList(ChangeKind.NutrientColumns);
		ArrayList metrics = new ArrayList();
		for (int i = 3; i < columns.Count; i++)
		{
			Metric2 metric = (Metric2)Metric2.Metrics.FindByKey(columns.GetId(i));
			if (metric != null) metrics.Add(metric);
		}
		timeScale.GetColumns().Clear();
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(string.Empty, 18, false));
		ChartTitle title = new ChartTitle(Resources2.ResolveString(475923633));
		title.HorizontalAlign = Alignment.Near;
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(title, columns.GetWidth(0), true));
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475923646), columns.GetWidth(1) + columns.GetWidth(2), true));
		foreach (Metric2 metric in metrics)
		{
			ColumnModel.ColumnSpec spec = new ColumnModel.ColumnSpec(metric.GetDisplayName(), 60, true);
			spec.SetTag(metric);
			timeScale.GetColumns().AddColumn(spec);
		}
		GetRows().Clear();
		TimelineGrid.Row row = new TimelineGrid.Row(0, 20);
		row.AddCell(3 + metrics.Count, ChangeKind.Caption, null);
		GetRows().Add(row);
		row = new TimelineGrid.Row(1, 20);
		row.AddCell(1, ChangeKind.Plain, null);
		row.AddCell(1, ChangeKind.Plain, new DropDownListControl.SubItem(0));
		row.AddCell(1, ChangeKind.Summary, new DropDownListControl.SubItem(1));
		foreach (Metric2 metric in metrics)
			row.AddCell(1, ChangeKind.ColumnValue, null).SetTag(metric);
		GetRows().Add(row);
		row = new TimelineGrid.Row(2, 20);
		row.AddCell(3, ChangeKind.Caption, null);
		foreach (Metric2 metric in metrics)
			row.AddCell(1, ChangeKind.Summary, null).SetTag(metric);
		GetRows().Add(row);
		RefreshLayout();
	}

	/// <summary>Shows the given day of the given person.</summary>
	public void LoadDay(Account newAccount, DayRecord newDay)
	{
		HideDropDown();
		account = newAccount;
		day = newDay;
		RebuildRows();
		RefreshLayout();
		Invalidate();
	}

	/// <summary>
	/// A header for each category that has entries, or for every category of the document when
	/// the day is empty, each followed by its entries unless it is collapsed.
	/// </summary>
	public override void RebuildRows()
	{
		ArrayList items = new ArrayList();
		if (day != null)
		{
			foreach (EntryCategory category in DiaryDocumentManager.GetActiveDocument().GetCategories())
			{
				ArrayList entries = new ArrayList();
				foreach (ActivityEntry entry in day.GetTransactions())
					if (entry.GetCategory() == category) entries.Add(entry);
				items.Add(new ItemListControl.ListItem(new ColumnPanelBase.EntryRow(category, category, day, null), 0));
				if (collapsed.ContainsKey(category)) continue;
				foreach (ActivityEntry entry in entries)
					items.Add(new ItemListControl.ListItem(new ColumnPanelBase.EntryRow(entry, category, day, entry), 1));
			}
			if (showTotals) items.Add(new ItemListControl.ListItem(new ColumnPanelBase.EntryRow(day, null, day, null), 2));
		}
		GetItemAccessor().SetItems(items);
		if (GetCurrentItem() == null && items.Count > 0) SetCurrentItem((ItemListControl.ListItem)items[0], false);
	}

	protected override int GetEntryIndex(ActivityEntry entry)
	{
		int index = day.GetTransactions().IndexOfItem(entry);
		return index < 0 ? day.GetTransactions().Count() : index;
	}

	/// <summary>The totals row shows the sum of the day's entries under each nutrient.</summary>
	protected override string GetCellText(int group, EntryRow row, TimelineGrid.Cell cell)
	{
		if (group != 2) return base.GetCellText(group, row, cell);
		if (!(cell.GetTag() is Metric2)) return null;
		float total = 0f;
		foreach (ActivityEntry entry in day.GetTransactions())
			total += entry.GetDetails().GetValue((Metric2)cell.GetTag());
		return total == 0f ? string.Empty : total.ToString(DiaryDocumentManager.GetProfile().GetString(ChangeKind.NumberFormat));
	}

	/// <summary>The category of the current row; the document's first when there is none.</summary>
	private EntryCategory GetCurrentCategory()
	{
		if (GetCurrentItem() != null && ((EntryRow)GetCurrentItem().GetData()).GetCategory() != null)
			return ((EntryRow)GetCurrentItem().GetData()).GetCategory();
		return (EntryCategory)DiaryDocumentManager.GetActiveDocument().GetCategories()[0];
	}

	/// <summary>Adds one entry to the current category of the shown day.</summary>
	public void AddEntry(ActivityEntry entry)
	{
		ElementList entries = new ElementList();
		entries.AddItem(entry);
		AddEntries(entries, false);
	}

	/// <summary>
	/// Adds entries after the last entry of their category (the current one when keepCategories
	/// is false), in one command.
	/// </summary>
	public void AddEntries(ElementList entries, bool keepCategories)
	{
		if (day == null) return;
		ArrayList added = new ArrayList();
		foreach (ActivityEntry entry in entries)
		{
			if (!keepCategories || entry.GetCategory() == EntryCategory.None) entry.SetCategory(GetCurrentCategory());
			entry.Recalculate();
			added.Add(entry);
		}
		DiaryDocumentManager.GetReminders().Execute(new AddEntriesCommand(account, day, added));
	}

	/// <summary>Applies a saved menu: copies of its entries are added with their own categories.</summary>
	public void Accept(ItemGroup menu)
	{
		ElementList entries = new ElementList();
		foreach (ActivityEntry entry in menu.GetItems())
		{
			if (entry.IsEmpty()) continue;
			entries.AddItem((ActivityEntry)entry.Clone());
		}
		if (entries.Count() > 0) AddEntries(entries, true);
	}

	protected override void InsertItems(ActivityItem items)
	{
		ArrayList added = new ArrayList();
		foreach (SelectedRow row in items) added.Add(row.GetEntry());
		if (added.Count > 0) DiaryDocumentManager.GetReminders().Execute(new AddEntriesCommand(account, day, added));
	}

	protected override void RemoveItems(ActivityItem items)
	{
		DiaryDocumentManager.GetReminders().Execute(new RemoveEntriesCommand(account, day, items));
	}

	protected override void ApplyItemState(ActivityItem items, bool attach)
	{
		if (items.GetSelectedCount() > 0)
			DiaryDocumentManager.GetReminders().Execute(new ToggleCommand(account, day, items, attach, null, null));
	}

	public override void ReplaceItem(ActivityEntry target, ActivityEntry source)
	{
		DiaryDocumentManager.GetReminders().Execute(new ReplaceEntryCommand(account, day, target, source));
	}

	/// <summary>Moves the selected entries to the category before or after their own.</summary>
	private void MoveToCategory(int step)
	{
		IList categories = DiaryDocumentManager.GetActiveDocument().GetCategories();
		foreach (SelectedRow row in GetSelection())
		{
			int index = row.GetEntry().GetCategory().GetIndex() + step;
			if (index < 0 || index >= categories.Count) return;
		}
		foreach (SelectedRow row in GetSelection())
		{
			ActivityEntry changed = (ActivityEntry)row.GetEntry().Clone();
			changed.SetCategory((EntryCategory)categories[row.GetEntry().GetCategory().GetIndex() + step]);
			ReplaceItem(row.GetEntry(), changed);
		}
	}

	/// <summary>
	/// Goes to the entry at the given index of the document's current day, as found by the find
	/// dialog; the frame sets that day just before.
	/// </summary>
	public void SelectEntry(int index)
	{
		DiaryDocument document = DiaryDocumentManager.GetActiveDocument();
		LoadDay(document.GetCurrentAccount(), document.GetCurrentAccount().GetOrCreateEntry(document.GetCurrentDate()));
		if (index < 0 || index >= day.GetTransactions().Count()) return;
		ActivityEntry entry = day.GetTransactions().GetItem(index);
		collapsed.Remove(entry.GetCategory());
		NotifyChanged(entry);
		Focus();
	}

	/// <summary>Replaces the food of a found entry with the given food, under the given name.</summary>
	public void ReplaceFood(Account findAccount, DayRecord findDay, ActivityEntry entry, FoodItem food, string name)
	{
		ActivityEntry changed = (ActivityEntry)entry.Clone();
		changed.SetDayId(food.GetId());
		changed.SetNotes(food == FoodItem.Empty ? name : food.GetName());
		changed.Recalculate();
		DiaryDocumentManager.GetReminders().Execute(new ReplaceEntryCommand(findAccount, findDay, entry, changed));
	}

	public override void DoAction(object sender, ActionId action, object arg)
	{
		if (day == null) return;
		switch (action)
		{
			case ActionId.MoveToPreviousCategory:
				MoveToCategory(-1);
				return;
			case ActionId.MoveToNextCategory:
				MoveToCategory(1);
				return;
			case ActionId.ExpandAll:
				collapsed.Clear();
				RebuildRows();
				RefreshLayout();
				return;
			case ActionId.CollapseAll:
				foreach (EntryCategory category in DiaryDocumentManager.GetActiveDocument().GetCategories())
					collapsed[category] = null;
				RebuildRows();
				RefreshLayout();
				return;
			case ActionId.ShowTotals:
				showTotals = !showTotals;
				RebuildRows();
				RefreshLayout();
				return;
			case ActionId.Find:
				ActivityEntry entry = GetCurrentItem() == null ? null : ((ColumnPanelBase.EntryRow)GetCurrentItem().GetData()).GetEntry();
				ReplaceDialog findDialog = DiaryDocumentManager.GetMainFrame().FindDialog;
				if (entry != null) findDialog.SetFoodChoice(entry.GetDay());
				findDialog.OpenTab(0, entry == null ? null : entry.GetNotes());
				return;
		}
		base.DoAction(sender, action, arg);
	}

	public override bool IsActionEnabled(object sender, ActionId action, object arg)
	{
		if (day == null) return false;
		if (action == ActionId.MoveToPreviousCategory || action == ActionId.MoveToNextCategory)
			return GetSelection().GetSelectedCount() > 0;
		return base.IsActionEnabled(sender, action, arg);
	}

	public override bool IsActionChecked(object sender, ActionId action, object arg)
	{
		return action == ActionId.ShowTotals && showTotals;
	}

	/// <summary>A double click on a header opens or closes its category.</summary>
	protected override void OnDoubleClick(EventArgs e)
	{
		if (GetCurrentItem() != null && GetCurrentItem().GetGroup() == 0)
		{
			EntryCategory category = ((EntryRow)GetCurrentItem().GetData()).GetCategory();
			if (collapsed.ContainsKey(category)) collapsed.Remove(category);
			else collapsed[category] = null;
			RebuildRows();
			RefreshLayout();
			return;
		}
		base.OnDoubleClick(e);
	}

	private bool IsShown(Account changedAccount, DayRecord changedDay)
	{
		return ReferenceEquals(changedAccount, account) && ReferenceEquals(changedDay, day);
	}

	private void OnActivityAdded(Account changedAccount, DayRecord changedDay, ActivityItem items)
	{
		if (IsShown(changedAccount, changedDay)) NotifyChanged(items);
	}

	private void OnActivityRemoved(Account changedAccount, DayRecord changedDay, ActivityItem items)
	{
		if (IsShown(changedAccount, changedDay)) NotifyRemoved(items);
	}

	private void OnActivityChanged(Account changedAccount, DayRecord changedDay, ActivityItem items, bool attach)
	{
		if (IsShown(changedAccount, changedDay)) NotifyChanged(items, attach);
	}

	private void OnEntryReplaced(Account changedAccount, DayRecord changedDay, ActivityEntry entry)
	{
		if (IsShown(changedAccount, changedDay)) NotifyChanged(entry);
	}
}
