using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

/// <summary>Raised when an editor's entries change.</summary>
public delegate void ChangeHandler();

/// <summary>
/// A grid of food entries (ActivityEntry): the day's food grid (BatchSink), a menu's page
/// (DiaryColumnPage) and a food's ingredients (ItemsEditor). Rows of group 1 hold an entry, with
/// the food's name in cell 0, the amount in cell 1 and one nutrient per tagged cell after them;
/// the name is edited in place in a LookupBox and the amount in a text box. The grid's actions
/// (delete, cut, copy, paste, move up and down, select all) hand the selected rows to the
/// subclass, which changes its model and then calls NotifyChanged or NotifyRemoved.
/// </summary>
public abstract class ColumnPanelBase : TimelineGrid, IActionHandler
{
	/// <summary>The entries last cut or copied, shared by every grid of the program.</summary>
	private static ArrayList clipboard = new ArrayList();

	protected LookupBox lookupBox;
	protected BorderlessTextBox amountBox;
	private bool allowDecimal;

	public ColumnPanelBase()
	{
		lookupBox = new LookupBox();
		lookupBox.AddKeyPressed(new ChangeHandler3(HandleNavigationKey));
		amountBox = new BorderlessTextBox();
		amountBox.BackColor = Color.White;
		amountBox.GetTextBox().TextAlign = HorizontalAlignment.Right;
		amountBox.GetTextBox().SetRestrictInput(true);
		amountBox.GetTextBox().KeyDown += new KeyEventHandler(HandleKey);
		allowDecimal = true;
		BackColor = Color.White;
	}

	/// <summary>Adds the given rows to the model at their indexes.</summary>
	protected abstract void InsertItems(ActivityItem items);

	/// <summary>Takes the given rows out of the model.</summary>
	protected abstract void RemoveItems(ActivityItem items);

	/// <summary>Moves the given rows one place up (attach) or down, across meal categories.</summary>
	protected abstract void ApplyItemState(ActivityItem items, bool attach);

	/// <summary>Gives target the values of source.</summary>
	public abstract void ReplaceItem(ActivityEntry target, ActivityEntry source);

	/// <summary>Builds the rows again from the model.</summary>
	public abstract void RebuildRows();

	/// <summary>
	/// The entry's index in the model. Every row of group 1 is an entry, in model order, so this
	/// counts them; a grid that leaves entries out of its rows says where they are.
	/// </summary>
	protected virtual int GetEntryIndex(ActivityEntry entry)
	{
		int index = 0;
		foreach (ItemListControl.ListItem item in GetItemAccessor())
		{
			if (item.GetGroup() != 1) continue;
			if (((EntryRow)item.GetData()).GetEntry() == entry) return index;
			index++;
		}
		return index;
	}

	/// <summary>Whether the amount box takes a decimal separator.</summary>
	public void EnableAllowDecimal(bool value)
	{
		allowDecimal = value;
	}

	/// <summary>Whether more than one row is selected.</summary>
	public bool HasMultipleSelection()
	{
		return CountSelected() > 1;
	}

	/// <summary>The selected entry rows, with their model indexes, in row order.</summary>
	public ActivityItem GetSelection()
	{
		ActivityItem items = new ActivityItem();
		foreach (ItemListControl.ListItem item in GetItemAccessor())
		{
			if (item.IsSelected() && item.GetGroup() == 1)
			{
				ActivityEntry entry = ((EntryRow)item.GetData()).GetEntry();
				items.Add(new SelectedRow(entry, GetEntryIndex(entry)));
			}
		}
		return items;
	}

	/// <summary>After a change of the model: the rows are built again and the changed entries selected.</summary>
	protected void NotifyChanged(ActivityItem items)
	{
		ArrayList entries = new ArrayList();
		foreach (SelectedRow row in items) entries.Add(row.GetEntry());
		RebuildAndSelect(entries);
	}

	protected void NotifyChanged(ActivityItem items, bool attach)
	{
		NotifyChanged(items);
	}

	protected void NotifyChanged(ActivityEntry entry)
	{
		ArrayList entries = new ArrayList();
		entries.Add(entry);
		RebuildAndSelect(entries);
	}

	/// <summary>After rows were taken out: the row now at the first removed index becomes current.</summary>
	protected void NotifyRemoved(ActivityItem items)
	{
		int first = items.GetSelectedCount() > 0 ? items.GetSelectedRow(0).GetIndex() : 0;
		RebuildAndSelect(new ArrayList());
		int index = 0;
		foreach (ItemListControl.ListItem item in GetItemAccessor())
		{
			if (item.GetGroup() == 1 && index++ == first)
			{
				SetCurrentItem(item, true);
				break;
			}
		}
	}

	private void RebuildAndSelect(ArrayList entries)
	{
		HideDropDown();
		RebuildRows();
		ClearSelection();
		foreach (ItemListControl.ListItem item in GetItemAccessor())
		{
			if (item.GetGroup() == 1 && entries.Contains(((EntryRow)item.GetData()).GetEntry()))
			{
				if (!item.IsSelected()) SetCurrentItem(item, false);
				item.SetSelected(true);
			}
		}
		RefreshLayout();
		OnSelectionChanged();
		Invalidate();
	}

	public override void RefreshLayout()
	{
		// The base lays out the cells from the rows, so there must be a row for every group.
		if (rows.Count > 0) base.RefreshLayout();
	}

	public override int MeasureItemHeight(int i)
	{
		return Font.Height + 6;
	}

	/// <summary>Paints the cells' colours, then the texts of the entry, header or total in them.</summary>
	protected override void PaintItem(Graphics graphics, ItemListControl.ListItem item)
	{
		if (item.GetGroup() >= rows.Count) return;
		base.PaintItem(graphics, item);
		EntryRow row = item.GetData() as EntryRow;
		Brush brush = item.IsSelected() ? SystemBrushes.HighlightText : SystemBrushes.ControlText;
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags = StringFormatFlags.NoWrap;
		format.Trimming = StringTrimming.EllipsisCharacter;
		format.LineAlignment = StringAlignment.Center;
		foreach (TimelineGrid.Cell cell in ((TimelineGrid.Row)rows[item.GetGroup()]).GetCells())
		{
			string text = GetCellText(item.GetGroup(), row, cell);
			if (text == null || text.Length == 0) continue;
			Rectangle r = cell.GetBounds();
			r.Offset(item.GetBounds().X, item.GetBounds().Y);
			r.Inflate(-3, 0);
			format.Alignment = cell.GetTag() is Metric2 || (cell.GetSubItem() != null && cell.GetSubItem().GetIndex() == 1) ? StringAlignment.Far : StringAlignment.Near;
			graphics.DrawString(text, Font, brush, r, format);
		}
	}

	/// <summary>
	/// The text of a cell: the food's name and the amount with its unit on an entry row, a
	/// nutrient value of the entry under a nutrient's column, the category's name on a header.
	/// </summary>
	protected virtual string GetCellText(int group, EntryRow row, TimelineGrid.Cell cell)
	{
		if (row == null) return null;
		ActivityEntry entry = row.GetEntry();
		if (entry == null)
		{
			if (cell.GetFirstColumn() == 0 && row.GetCategory() != null) return row.GetCategory().GetDisplayName();
			return null;
		}
		if (cell.GetTag() is Metric2)
		{
			float value = entry.GetDetails().GetValue((Metric2)cell.GetTag());
			return value == 0f ? string.Empty : value.ToString(DiaryDocumentManager.GetProfile().GetString(ChangeKind.NumberFormat));
		}
		if (cell.GetSubItem() == null) return null;
		if (cell.GetSubItem().GetIndex() == 0) return entry.GetNotes();
		if (cell.GetSubItem().GetIndex() == 1 && entry.GetAmount() != DiaryDocumentManager.ScaleFactor)
			return entry.GetAmount().ToString() + " " + entry.GetUnit();
		return null;
	}

	/// <summary>Opens the editor of the active cell: the food's name or the amount.</summary>
	public override void SetDropped(bool noPopup)
	{
		if (GetCurrentItem() == null || GetActiveSubItem() == null || GetCurrentItem().GetGroup() != 1) return;
		ActivityEntry entry = ((EntryRow)GetCurrentItem().GetData()).GetEntry();
		if (GetActiveSubItem().GetIndex() == 0)
		{
			ShowEditor(lookupBox);
			if (entry.GetDayId() == DiaryDocumentManager.MinimumWidth)
				lookupBox.SetInputText(entry.GetNotes());
			else
				lookupBox.SetState(entry.GetDay());
			lookupBox.GetInputBox().SelectAll();
		}
		else if (GetActiveSubItem().GetIndex() == 1)
		{
			ShowEditor(amountBox);
			// Without decimals only digits are typed; with them any number text is taken.
			amountBox.GetTextBox().SetAllowedChars(allowDecimal ? string.Empty : "0123456789");
			amountBox.GetTextBox().Text = entry.GetAmount() == DiaryDocumentManager.ScaleFactor ? string.Empty : entry.GetAmount().ToString();
			amountBox.GetTextBox().SelectAll();
		}
	}

	/// <summary>A typed amount must be empty or a number that is not negative; a name is always taken.</summary>
	public override bool IsDropDownOpen()
	{
		return dropDownControl != amountBox || IsValidAmount(amountBox.GetTextBox().Text);
	}

	/// <summary>
	/// Takes over the open editor's value: a food picked by name (the typed text alone when no
	/// food matches), or the amount, which recalculates the entry's nutrients.
	/// </summary>
	public override void OpenDropDown()
	{
		if (!dropped) return;
		ActivityEntry entry = ((EntryRow)GetCurrentItem().GetData()).GetEntry();
		ActivityEntry changed = (ActivityEntry)entry.Clone();
		if (dropDownControl == lookupBox)
		{
			FoodItem food = lookupBox.GetState();
			if (food == FoodItem.Empty || food == FoodItem.Other || food == FoodItem.NewItem)
			{
				changed.SetDayId(DiaryDocumentManager.MinimumWidth);
				changed.SetNotes(lookupBox.GetInputBox().Text);
			}
			else
			{
				changed.SetDayId(food.GetId());
				changed.SetNotes(food.GetName());
			}
		}
		else
		{
			string text = amountBox.GetTextBox().Text.Trim();
			float amount = DiaryDocumentManager.ScaleFactor;
			if (text.Length > 0)
			{
				try { amount = float.Parse(text); }
				catch (FormatException) { }
			}
			changed.SetAmount(amount);
		}
		HideDropDown();
		if (changed.IsDifferentFrom(entry))
		{
			changed.Recalculate();
			ReplaceItem(entry, changed);
		}
	}

	protected override void OnDoubleClick(EventArgs e)
	{
		base.OnDoubleClick(e);
		if (GetActiveSubItem() != null && !dropped) SetDropped(false);
	}

	public virtual void DoAction(object sender, ActionId action, object arg)
	{
		if (dropped) OpenDropDown();
		switch (action)
		{
			case ActionId.Delete:
				if (GetSelection().GetSelectedCount() > 0) RemoveItems(GetSelection());
				break;
			case ActionId.Cut:
			case ActionId.Copy:
				clipboard.Clear();
				foreach (SelectedRow row in GetSelection()) clipboard.Add(row.GetEntry().Clone());
				if (action == ActionId.Cut && clipboard.Count > 0) RemoveItems(GetSelection());
				break;
			case ActionId.Paste:
				Paste();
				break;
			case ActionId.MoveUp:
				ApplyItemState(GetSelection(), true);
				break;
			case ActionId.MoveDown:
				ApplyItemState(GetSelection(), false);
				break;
			case ActionId.SelectAll:
				foreach (ItemListControl.ListItem item in GetItemAccessor())
					item.SetSelected(item.GetGroup() == 1);
				OnSelectionChanged();
				Invalidate();
				break;
		}
	}

	/// <summary>
	/// Inserts copies of the clipboard's entries before the current entry (at the end when none
	/// is current), all at that one index, in the category of the current row.
	/// </summary>
	private void Paste()
	{
		if (clipboard.Count == 0) return;
		int index = 0;
		EntryCategory category = null;
		foreach (ItemListControl.ListItem item in GetItemAccessor())
			if (item.GetGroup() == 1) index++;
		if (GetCurrentItem() != null && GetCurrentItem().GetData() is EntryRow)
		{
			EntryRow current = (EntryRow)GetCurrentItem().GetData();
			category = current.GetCategory();
			if (current.GetEntry() != null) index = GetEntryIndex(current.GetEntry());
		}
		ActivityItem items = new ActivityItem();
		foreach (ActivityEntry entry in clipboard)
		{
			ActivityEntry copy = (ActivityEntry)entry.Clone();
			if (category != null) copy.SetCategory(category);
			items.Add(new SelectedRow(copy, index));
		}
		InsertItems(items);
	}

	public virtual bool IsActionEnabled(object sender, ActionId action, object arg)
	{
		switch (action)
		{
			case ActionId.Delete:
			case ActionId.Cut:
			case ActionId.Copy:
			case ActionId.MoveUp:
			case ActionId.MoveDown:
				return GetSelection().GetSelectedCount() > 0;
			case ActionId.Paste:
				return clipboard.Count > 0;
		}
		return true;
	}

	public virtual bool IsActionChecked(object sender, ActionId action, object arg)
	{
		return false;
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Delete) DoAction(this, ActionId.Delete, null);
		else if (e.Control && e.KeyCode == Keys.C) DoAction(this, ActionId.Copy, null);
		else if (e.Control && e.KeyCode == Keys.X) DoAction(this, ActionId.Cut, null);
		else if (e.Control && e.KeyCode == Keys.V) DoAction(this, ActionId.Paste, null);
		else base.OnKeyDown(e);
	}

	/// <summary>
	/// The data of a row: a key, the meal category, a parent and the entry; a header row has a
	/// category and no entry.
	/// </summary>
	public sealed class EntryRow
	{
		private object key;
		private EntryCategory category;
		private object parent;
		private ActivityEntry entry;

		public EntryRow(object key, EntryCategory category, object parent, ActivityEntry entry)
		{
			this.key = key;
			this.category = category;
			this.parent = parent;
			this.entry = entry;
		}

		public object GetKey() { return key; }
		public EntryCategory GetCategory() { return category; }
		public ActivityEntry GetEntry() { return entry; }
	}
}
