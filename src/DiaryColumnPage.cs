/*
 * Shows the entries of one ItemGroup as rows of a column-panel grid, under a header built from the
 * profile's Plan column list. BindSource stores the group and rebuilds the rows. The insert,
 * remove, state and replace overrides change that group's element list and then raise a change
 * notification. BuildColumnGrid makes the header columns and four fixed rows, each with one cell
 * per extra metric. Tab and Shift+Tab at the grid's edges move focus to caller-supplied controls,
 * so both focus controls must be set before those keys arrive.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using DietDiary.Data;

#region DiaryColumnPage

public sealed class DiaryColumnPage : ColumnPanelBase
{
	#region Variables

	/// <summary>
	/// Source for every row; null until BindSource runs, and RebuildRows and the edit overrides use
	/// it without a check.
	/// </summary>
	private ItemGroup _itemGroup;
	/// <summary>
	/// Receives focus when plain Tab leaves the last sub-item of the last row.
	/// </summary>
	private Control _extFirstComponent;
	/// <summary>
	/// Receives focus when Shift+Tab leaves sub-item 0 of row 0.
	/// </summary>
	private Control _extLastComponent;

	#endregion

	#region Constructor

	public DiaryColumnPage()
	{
		lookupBox.GetLookupList().SetOtherItemShown(false);
	}

	#endregion
	
	#region Override methods

	/// <summary>
	/// Example: with 5 rows and 4 sub-items in the current row's group, Tab at row 4, sub-item 3
	/// leaves the grid. Any other key, or Tab anywhere else, goes to the base navigation. When the
	/// drop-down is open, OpenDropDown is called before focus moves.
	/// </summary>
	public override void HandleNavigationKey(Keys key, bool shift, bool control)
	{
		if(GetCurrentItem() != null && GetCurrentItem().GetIndex() == GetItemAccessor().Count() - 1
			&& GetActiveSubItem() != null && GetActiveSubItem().GetIndex() == GetSubItemCount(GetCurrentItem().GetGroup()) - 1 && key == Keys.Tab && !shift)
		{
			if(dropped && IsDropDownOpen())
			{
				OpenDropDown();
			}
			
			_extFirstComponent.Focus();
		}
		else
		{
			if(GetCurrentItem() != null && GetCurrentItem().GetIndex() == 0
				&& GetActiveSubItem() != null && GetActiveSubItem().GetIndex() == 0 && key == Keys.Tab && shift)
			{
				if(dropped && IsDropDownOpen())
				{
					OpenDropDown();
				}

				_extLastComponent.Focus();
			}
			else
			{
				base.HandleNavigationKey(key, shift, control);
			}
		}
	}

	protected override void InsertItems(ActivityItem items)
	{
		// Walks the selection from the last selected row back to the first, the same order
		// RemoveItems uses, and sends one notification after all inserts.
		for(int i = items.GetSelectedCount() - 1; i >= 0; i--)
		{
			SelectedRow row = items.GetSelectedRow(i);
			_itemGroup.GetItems().InsertItem(row.GetIndex(), row.GetEntry());
		}

		NotifyChanged(items);
	}

	protected override void RemoveItems(ActivityItem items)
	{
		// Removes from the last selected row back to the first. For a selection held as 2 then 5,
		// removing 5 first leaves row 2 in place, while the other order would remove the row that
		// started at 6.
		for(int i = items.GetSelectedCount() - 1; i >= 0; i--)
		{
			SelectedRow row = items.GetSelectedRow(i);
			_itemGroup.GetItems().RemoveItemAt(row.GetIndex());
		}

		NotifyRemoved(items);
	}

	protected override void ApplyItemState(ActivityItem items, bool attach)
	{
		// Attach compacts branches in the forward direction and detach in the reverse direction.
		// Both act on the whole selection before one notification that carries the attach flag.
		if(attach)
		{
			_itemGroup.GetItems().CompactBranches(items);
		}
		else
		{
			_itemGroup.GetItems().CompactBranchesReversed(items);
		}

		NotifyChanged(items, attach);
	}

	public override void ReplaceItem(ActivityEntry target, ActivityEntry source)
	{
		// Copies the source into the existing target object instead of swapping objects, so
		// anything that holds target sees the new values. Only target is announced as changed.
		target.CopyFrom(source);
		NotifyChanged(target);
	}

	public override void RebuildRows()
	{
		ArrayList rows = new ArrayList();
		ElementList entries = _itemGroup.GetItems();

		// The group keeps one blank entry at its end, so the grid always has a row to type the next
		// food into and the Tab edge checks have a row to test; the menu dialog saves without it.
		if(entries.Count() == 0 || !entries.GetItem(entries.Count() - 1).IsEmpty())
		{
			entries.AddItem(new ActivityEntry());
		}

		// Each entry, including a blank one just added, becomes one list item. The entry is passed
		// as both the first and last EntryRow argument, and its category is passed as well.
		foreach(ActivityEntry entry in entries)
		{
			rows.Add(new ItemListControl.ListItem(new ColumnPanelBase.EntryRow(entry, entry.GetCategory(), null, entry), 1));
		}

		// The new list replaces all earlier rows in one call.
		GetItemAccessor().SetItems(rows);
	}
	
	#endregion

	#region Properties

	public Control GetFirstFocusControl()
	{
		return _extFirstComponent;
	}

	public void SetFirstFocusControl(Control control)
	{
		_extFirstComponent = control;
	}

	public Control GetLastFocusControl()
	{
		return _extLastComponent;
	}

	public void SetLastFocusControl(Control control)
	{
		_extLastComponent = control;
	}

	#endregion
	
	#region Public methods

	public void BuildColumnGrid()
	{
		// Entries from index 3 onward are looked up as metrics and each gets its own 80-pixel
		// column. The first three entries are not read; three fixed columns stand in their place.
		ConfigColumnList columns = DiaryDocumentManager.GetProfile().GetColumnList(ChangeKind.Plan);

		ArrayList affectedColumnsList = new ArrayList();

		//
		// Init columns
		//
		for(int i = 3; i < columns.Count; i++)
		{
			Metric2 columnMetric = (Metric2)Metric2.Metrics.FindByKey(columns.GetId(i));
			affectedColumnsList.Add(columnMetric);
		}

		timeScale.GetColumns().Clear();

		// Example: a 400-pixel scroller with a vertical inset of 4 gives 395, so the title column
		// gets 395 - 18 - 80 = 297 pixels.
		int itemWidth = scroller.Width - ((BorderedControl)scroller).GetPadding().VerticalInset() - 1;

		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(string.Empty, 18, false));

		ChartTitle title = new ChartTitle(Resources2.ResolveString(475923633));
		title.HorizontalAlign = Alignment.Near;

		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(title, itemWidth - 18 - 80, true));
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475923646), 80, true));

		foreach(Metric2 affectedColumn in affectedColumnsList)
		{
			ColumnModel.ColumnSpec info = new ColumnModel.ColumnSpec(affectedColumn.GetDisplayName(), 80, true);
			info.SetTag(affectedColumn);
			timeScale.GetColumns().AddColumn(info);
		}
		//
		// Init rows
		//
		GetRows().Clear();

		TimelineGrid.Row rList = null;
		TimelineGrid.Cell rowPartItem = null;
	
		// Row 0 is one cell spanning the three fixed columns plus one per metric, which is the
		// full width. With 2 metrics it spans 5 columns.
		rList = new TimelineGrid.Row(0, 20);

		rList.AddCell(3 + affectedColumnsList.Count, ChangeKind.Goal, null);

		GetRows().Add(rList);

		// The first cell has no sub-item, and the next two hold sub-items 0 and 1. Metric cells
		// take counterRow - 1, so with 2 metrics they get sub-items 2 and 3. These indexes are
		// what HandleNavigationKey compares against.
		rList = new TimelineGrid.Row(1, 20);

		rList.AddCell(1, ChangeKind.EatTime, null);
		rList.AddCell(1, ChangeKind.EatTime, new DropDownListControl.SubItem(0));
		rList.AddCell(1, ChangeKind.Consumed, new DropDownListControl.SubItem(1));
		int counterRow = 3;

		foreach (Metric2 affectedColumn in affectedColumnsList)
		{
			rowPartItem = rList.AddCell(1, ChangeKind.Row, new DropDownListControl.SubItem(counterRow - 1));
			rowPartItem.SetTag(affectedColumn);
			counterRow++;
		}
		GetRows().Add(rList);

		// Rows 2 (115 pixels high) and 3 (20 high) each merge the three fixed columns into one
		// cell and add one Graphic cell per metric, tagged with that metric.
		rList = new TimelineGrid.Row(2, 115);

		rList.AddCell(3, ChangeKind.EatTime, null);
		foreach (Metric2 affectedColumn in affectedColumnsList)
		{
			rowPartItem = rList.AddCell(1, ChangeKind.Graphic, null);
			rowPartItem.SetTag(affectedColumn);
		}

		GetRows().Add(rList);

		rList = new TimelineGrid.Row(3, 20);

		rList.AddCell(3, ChangeKind.EatTime, null);
		foreach (Metric2 affectedColumn in affectedColumnsList)
		{
			rowPartItem = rList.AddCell(1, ChangeKind.Graphic, null);
			rowPartItem.SetTag(affectedColumn);
		}

		GetRows().Add(rList);

		((BorderedControl)this).RefreshLayout();
	}

	/// <summary>
	/// Must run before any edit override. Rebinding replaces the group and rebuilds all rows.
	/// </summary>
	public void BindSource(ItemGroup itemGroup)
	{
		_itemGroup = itemGroup;
		RebuildRows();
	}
	
	#endregion
}
#endregion
