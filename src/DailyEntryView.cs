/*
 * Shows one day's measurements as a grid with one row per registered definition and lets the user
 * edit the selected row in place. LoadDay builds the rows, pairing each definition with the
 * account's record for the day before, and PaintItem draws each row's texts from the day's
 * allocations and that record's allocations. SetDropped fills the amount box or the unit combo box
 * for the current row. IsDropDownOpen checks that the typed text parses as a float, and
 * OpenDropDown sends the value through DiaryDocumentManager.GetReminders().Execute. Events from
 * the manager repaint the grid, rebuild it on reset and restore a captured layout.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using DietDiary.Data;

public sealed class DailyEntryView : TimelineGrid
{
	/// <summary>
	/// _account and _day stay null until the first LoadDay; SetDropped, OpenDropDown and PaintItem
	/// read _day directly, so LoadDay must run before rows are painted or edited.
	/// </summary>
	private Account _account;
	private DayRecord _day;
	private ComboBoxEditor _comboBox;
	private AmountBox _amountBox;

	public DailyEntryView()
	{
		Font = DiaryDocumentManager.GetProfile().GetFont(ChangeKind.MainFont);
		_comboBox = new ComboBoxEditor();
		_amountBox = new AmountBox();
		_amountBox.GetTextBox().SetRestrictInput(true);
		_amountBox.GetTextBox().SetAllowedChars(DiaryDocumentManager.GetCurrentFileName());
		// Both editors pass their key events to HandleNavigationKey through OnKeyCommand, so
		// navigation keys still work while an editor has focus.
		_comboBox.AddKeyInvoked(new ChangeHandler3(OnKeyCommand));
		_amountBox.AddKeyInvoked(new ChangeHandler3(OnKeyCommand));
		DiaryDocumentManager.AddFoodLoggedHandler(new FoodLoggedHandler(OnRecordChanged));
		DiaryDocumentManager.AddResetHandler(new ActionHandler(OnReset));
		DiaryDocumentManager.AddChangedHandler(new ChangedHandler(OnSessionChanged));
	}

	public void OnSessionChanged(object sender, object state)
	{
		// The state is cast to LayoutInfo only when this view is the sender, matching the
		// LayoutInfo that OpenEntryDialog and OpenDropDown capture and pass along with this view.
		if (sender == (object) this)
		{
			DropDownListControl.LayoutInfo info = (DropDownListControl.LayoutInfo) state;
			info.Restore(this);
		}
	}

	public void OnKeyCommand(Keys key, bool shift, bool control)
	{
		HandleNavigationKey(key, shift, control);
	}

	public void OnRecordChanged(Account account, DayRecord day, Definition definition)
	{
		Invalidate();
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		// Delete while GetDropped is false sends a command for the current row with a null value
		// and a null unit; any other key, or Delete while an editor is open, goes to grid
		// navigation.
		if (!GetDropped() && e.KeyCode == Keys.Delete)
		{
			OpenEntryDialog();
			return;
		}
		HandleNavigationKey(e.KeyCode, e.Shift, e.Control);
	}

	private void OpenEntryDialog()
	{
		// The layout is captured before Execute and handed over with this view, so
		// OnSessionChanged can restore it when the change comes back with this view as sender.
		DayEntryRow row = (DayEntryRow) GetCurrentItem().GetData();
		DropDownListControl.LayoutInfo info = new DropDownListControl.LayoutInfo();
		info.Capture(this);
		DiaryDocumentManager.GetReminders().Execute(new dy(_account, _day, row.Entry, null, null, this, info));
	}

	public override void SetDropped(bool dropped)
	{
		DayEntryRow row = (DayEntryRow) GetCurrentItem().GetData();
		// allocation is null when the day has no value for this definition; units[0] serves as the
		// default unit, so each definition that reaches this point needs at least one tag.
		Allocation allocation = _day.GetBalances().GetAllocation(row.Entry);
		Amount[] units = Definition.FindByCode(row.Entry.GetKey()).GetTags();

		switch (row.Entry.GetRank())
		{
		// A plain value: the amount box shows the day's value, or stays blank, with the first unit
		// as its label.
		case EntryTypeKind.IsEqualTo:
			ShowEditor(_amountBox);
			if (allocation != null)
				_amountBox.GetTextBox().Text = allocation.GetValue().ToString();
			else
				_amountBox.GetTextBox().Text = string.Empty;
			_amountBox.GetEditControl().Text = units[0].GetDisplayName();
			_amountBox.GetTextBox().SelectAll();
			break;
		case EntryTypeKind.HasPropertyThatIsEqualTo:
			_comboBox.ClearItems();
			// The unit to preselect falls back in order to the day's own unit, then the unit used
			// the day before, then the first tag. Example: no value today and the second unit
			// yesterday selects the second unit.
			string selected;
			if (allocation != null)
				selected = allocation.GetUnitName();
			else
			{
				selected = units[0].GetDisplayName();
				if (row.PreviousDay != null)
				{
					Allocation previous = row.PreviousDay.GetBalances().GetAllocation(row.Entry);
					if (previous != null)
						selected = previous.GetUnitName();
				}
			}

			foreach (Amount unit in units)
			{
				_comboBox.AddItem(unit.GetDisplayName(), unit.GetDisplayName());
				if (unit.GetDisplayName() == selected)
					_comboBox.SelectItemByValue(unit.GetDisplayName());
			}

			// If no unit name matched selected, the first list item becomes current, so
			// OpenDropDown finds a current item.
			if (_comboBox.GetListBox().GetCurrentItem() == null)
				_comboBox.GetListBox().SetCurrentItem(_comboBox.GetListBox().GetItemAccessor().GetAt(0), true);

			ShowEditor(_comboBox);
			if (allocation != null)
				_comboBox.GetEditor().Text = allocation.GetValue().ToString();
			else
				_comboBox.GetEditor().Text = string.Empty;
			_comboBox.GetEditor().SelectAll();
			_comboBox.DropDown().SetMinWidth(100);
			_comboBox.ResizeDropDown();
			break;
		}
	}

	/// <summary>
	/// Returns false after showing a message when the active editor holds non-blank text that
	/// float.Parse rejects; blank text passes, and ranks other than the two cases pass as well.
	/// </summary>
	public override bool IsDropDownOpen()
	{
		DayEntryRow row = (DayEntryRow) GetCurrentItem().GetData();

		switch (row.Entry.GetRank())
		{
		case EntryTypeKind.IsEqualTo:
			try
			{
				if (_amountBox.GetTextBox().Text.Trim() != string.Empty)
					float.Parse(_amountBox.GetTextBox().Text);
			}
			catch (Exception)
			{
				MessageBox.Show(Resources2.ResolveString(475922769));
				return false;
			}
			break;
		case EntryTypeKind.HasPropertyThatIsEqualTo:
			try
			{
				if (_comboBox.GetEditor().Text.Trim() != string.Empty)
					float.Parse(_comboBox.GetEditor().Text);
			}
			catch (Exception)
			{
				MessageBox.Show(Resources2.ResolveString(475922769));
				return false;
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Parses the editor text, with blank meaning null, and executes a command for the current row
	/// with this view and a captured layout, then hides the editor. float.Parse throws on text that
	/// IsDropDownOpen would reject, so that check has to pass first. The IsEqualTo case always
	/// sends the first tag's name as the unit. The combo case sends the selected value and sends
	/// nothing when no list item is current.
	/// </summary>
	public override void OpenDropDown()
	{
		DayEntryRow row = (DayEntryRow) GetCurrentItem().GetData();
		Amount[] units = Definition.FindByCode(row.Entry.GetKey()).GetTags();
		object value;
		DropDownListControl.LayoutInfo info;

		switch (row.Entry.GetRank())
		{
		case EntryTypeKind.IsEqualTo:
			value = null;
			if (_amountBox.GetTextBox().Text.Trim() != string.Empty)
				value = float.Parse(_amountBox.GetTextBox().Text);
			info = new DropDownListControl.LayoutInfo();
			info.Capture(this);
			string unit = units[0].GetDisplayName();
			DiaryDocumentManager.GetReminders().Execute(new dy(_account, _day, row.Entry, value, unit, this, info));
			break;
		case EntryTypeKind.HasPropertyThatIsEqualTo:
			value = null;
			if (_comboBox.GetEditor().Text.Trim() != string.Empty)
				value = float.Parse(_comboBox.GetEditor().Text);
			if (_comboBox.GetListBox().GetCurrentItem() != null)
			{
				info = new DropDownListControl.LayoutInfo();
				info.Capture(this);
				DiaryDocumentManager.GetReminders().Execute(new dy(_account, _day, row.Entry, value,
					(string) _comboBox.GetSelectedValue(), this, info));
			}
			break;
		}
		HideDropDown();
	}

	/// <summary>
	/// If the current row's definition has left the registry, its editor is hidden first. Columns,
	/// font and rows are then rebuilt from the profile and the registry, reloading the same account
	/// and day when one is loaded.
	/// </summary>
	private void OnReset()
	{
		if (GetCurrentItem() != null)
		{
			DayEntryRow row = (DayEntryRow) GetCurrentItem().GetData();
			if (!Definition.ContainsEntry(row.Entry))
				HideDropDown();
		}

		BuildColumns();
		Font = DiaryDocumentManager.GetProfile().GetFont(ChangeKind.MainFont);
		if (_account != null && _day != null)
			LoadDay(_account, _day);
		Invalidate();
	}

	/// <summary>
	/// The five columns take their widths from the profile by position 0 to 4, in the order
	/// PaintItem fills its texts: name, day's value, earlier value, its date and the change.
	/// </summary>
	public void BuildColumns()
	{
		timeScale.GetColumns().Clear();
		ConfigColumnList columns = DiaryDocumentManager.GetProfile().GetColumnList(ChangeKind.MeasurementColumns);

		ChartTitle title = new ChartTitle(Resources2.ResolveString(475922767));
		title.HorizontalAlign = Alignment.Near;
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(title, columns.GetWidth(0), true));
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475925665), columns.GetWidth(1), true));
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475925431), columns.GetWidth(2), true));
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475922813), columns.GetWidth(3), true));
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475922794), columns.GetWidth(4), true));

		GetRows().Clear();
		// One row template of height 20 with five cells; only the second cell, the value cell,
		// carries a SubItem.
		TimelineGrid.Row row = new TimelineGrid.Row(0, 20);
		row.AddCell(1, ChangeKind.Caption, (DropDownListControl.SubItem) null);
		row.AddCell(1, ChangeKind.ValueCell, new DropDownListControl.SubItem(0));
		row.AddCell(1, ChangeKind.Plain, (DropDownListControl.SubItem) null);
		row.AddCell(1, ChangeKind.Plain, (DropDownListControl.SubItem) null);
		row.AddCell(1, ChangeKind.Plain, (DropDownListControl.SubItem) null);
		GetRows().Add(row);

		((BorderedControl) this).RefreshLayout();
	}

	public void LoadDay(Account account, DayRecord day)
	{
		ToggleDropDown();
		_account = account;
		_day = day;

		ArrayList items = new ArrayList();
		// Every registered definition gets a row even when it has no value on either day. Each row
		// is paired with the account's record for the date one day earlier, which may be null.
		DateTime previousDate = _day.GetDate().AddDays(-1d);

		foreach (Definition definition in Definition.Registry)
		{
			DayRecord previous = _account.FindEntry(definition, previousDate);
			items.Add(new ItemListControl.ListItem(new DayEntryRow(definition, previous), 0));
		}

		GetItemAccessor().SetItems(items);
	}

	/// <summary>
	/// TimelineGrid paints the cells' backgrounds; the grid writes the measurement into them: its
	/// name, the day's value, the latest earlier value in the day's unit, that value's date and the
	/// change since then, as the day's report lists them.
	/// </summary>
	protected override void PaintItem(System.Drawing.Graphics graphics, ItemListControl.ListItem item)
	{
		base.PaintItem(graphics, item);
		DayEntryRow row = (DayEntryRow) item.GetData();
		Allocation current = _day.GetBalances().GetAllocation(row.Entry);
		Allocation previous = row.PreviousDay == null ? null : row.PreviousDay.GetBalances().GetAllocation(row.Entry);
		string number = DiaryDocumentManager.GetProfile().GetString(ChangeKind.NumberFormat);
		string[] texts = new string[] { row.Entry.GetDisplayName(), string.Empty, string.Empty, string.Empty, string.Empty };
		if (current != null)
			texts[1] = current.GetValue().ToString(number) + " " + current.GetUnitName();
		if (previous != null)
		{
			// The earlier value is converted into the day's unit when the day has a value, and
			// otherwise stays in its own unit. Example: 2 in a unit with base factor 1000, shown
			// in a unit with factor 1, gives 2 * 1000 / 1 = 2000; a day value of 1500 then shows a
			// change of -500.
			Amount unit = Amount.FromName(current != null ? current.GetUnitName() : previous.GetUnitName());
			float value = previous.GetValue() * Amount.FromName(previous.GetUnitName()).ToBaseFactor() / unit.ToBaseFactor();
			texts[2] = value.ToString(number) + " " + unit.GetDisplayName();
			texts[3] = string.Format(Resources2.ResolveString(475928016), row.PreviousDay.GetDate());
			if (current != null)
				texts[4] = (current.GetValue() - value).ToString(number) + " " + unit.GetDisplayName();
		}

		PaintCellTexts(graphics, item, texts);
	}

	/// <summary>
	/// Item data for one grid row; PreviousDay is null when the account had no record for the date
	/// before.
	/// </summary>
	public sealed class DayEntryRow
	{
		public Definition Entry;
		public DayRecord PreviousDay;

		public DayEntryRow(Definition entry, DayRecord previousDay)
		{
			Entry = entry; PreviousDay = previousDay;
		}
	}
}
