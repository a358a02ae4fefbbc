/*
 * Grid editor for the field values of a food item, with one row per value and four editable
 * sub-items: amount, field name, total and description. LoadFields fills the rows from the food
 * and adds a blank row, ValidateFields checks every named row against the current key and the
 * vitamin and mineral lists, and SaveFields writes the named rows back to the food. Editing a cell
 * goes through three overrides: SetDropped shows and fills the editor for the active sub-item,
 * IsDropDownOpen checks the editor's text, and OpenDropDown stores it in the row's LineItem and
 * hides the editor.
 */
using System;
using System.Collections;
using System.Windows.Forms;

public sealed class FieldGridEditor : TimelineGrid
{
	/// <summary>
	/// Shared by the amount and total sub-items (indices 0 and 2); its text is right aligned and
	/// its input is restricted.
	/// </summary>
	private BorderlessTextBox textEditor;
	/// <summary>
	/// Editor for the field name sub-item; its list is cleared and rebuilt from the vitamin and
	/// mineral lists on each SetDropped.
	/// </summary>
	private AutoCompleteBox2 nameBox;
	/// <summary>
	/// Editor for the description sub-item; its text box is read-only and its list holds the group
	/// keys added in SetDropped.
	/// </summary>
	private AutoCompleteBox2 groupBox;
	/// <summary>
	/// Focus targets used when Tab leaves the grid: forward Tab from the last cell focuses
	/// previousControl, Shift+Tab from the first cell focuses nextControl.
	/// </summary>
	private Control previousControl;
	private Control nextControl;
	/// <summary>
	/// Key of the item being edited; it decides which names and groups are offered and accepted,
	/// and it is itself reserved as a name.
	/// </summary>
	private string currentKey;
	/// <summary>
	/// Assigned a new empty table by SaveFields and returned by GetFieldMap; it is null until the
	/// first SaveFields.
	/// </summary>
	private Hashtable fieldMap;

	// constructors
	public FieldGridEditor()
	{
		textEditor = new BorderlessTextBox();

		FilteredTextBox textBox = textEditor.GetTextBox();

		textBox.TextAlign = HorizontalAlignment.Right;
		textBox.BorderStyle = BorderStyle.None;
		textBox.SetAllowedChars(DiaryDocumentManager.GetCurrentFileName());
		textBox.SetRestrictInput(true);
		textEditor.GetTextBox().KeyDown += new KeyEventHandler(HandleKey);

		nameBox = new AutoCompleteBox2();
		// Forwarded keys go through ProcessKey into HandleNavigationKey, so leaving a combo box
		// follows the same Tab rules as the grid.
		nameBox.AddKeyForwarder(new ChangeHandler3(ProcessKey));

		groupBox = new AutoCompleteBox2();
		groupBox.AddKeyForwarder(new ChangeHandler3(ProcessKey));
		groupBox.TextBoxControl().ReadOnly = true;
	}

	public string GetCurrentKey()
	{
		return currentKey;
	}

	public void SetCurrentKey(string key)
	{
		this.currentKey = key;
	}

	public Control GetPreviousControl()
	{
		return previousControl;
	}

	public void SetPreviousControl(Control control)
	{
		this.previousControl = control;
	}

	public Control GetNextControl()
	{
		return nextControl;
	}

	public void SetNextControl(Control control)
	{
		this.nextControl = control;
	}

	public void ProcessKey(Keys key, bool shift, bool control)
	{
		HandleNavigationKey(key, shift, control);
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		// Insert and Delete edit rows only while no cell editor is shown; otherwise they fall
		// through to navigation like any other key.
		if (!GetDropped())
		{
			if (e.KeyCode == Keys.Insert)
			{
				// append a new line
				InsertRow();
				return;
			}
			else if (e.KeyCode == Keys.Delete)
			{
				// remove the line
				DeleteRow();
				return;
			}
		}

		HandleNavigationKey(e.KeyCode, e.Shift, e.Control);
	}

	/// <summary>
	/// Removes the current row and reselects a neighbour; with no current row nothing happens.
	/// </summary>
	protected void DeleteRow()
	{
		if (GetCurrentItem() != null)
		{
			int index = GetCurrentItem().GetIndex();
			GetItemAccessor().RemoveItem(index);

			ClearSelection();

			// An emptied list gets a fresh blank row, so index 0 still exists to select.
			if (GetItemAccessor().Count() == 0)
				GetItemAccessor().Add(new ItemListControl.ListItem(new LineItem(), 0));
			else
			{
				// Deleting the last row steps back one: with 3 rows, removing index 2 leaves 2
				// rows and selects index 1; otherwise the row that moved up into the old index is
				// selected.
				if (index > (GetItemAccessor().Count() - 1))
					index --;
			}

			SetCurrentItem(GetItemAccessor().GetAt(index), true);

			RefreshLayout();
		}
	}

	/// <summary>
	/// Inserts a blank row directly below the current one and makes it current; with no current row
	/// nothing happens.
	/// </summary>
	protected void InsertRow()
	{
		if (GetCurrentItem() != null)
		{
			int index = GetCurrentItem().GetIndex();
			GetItemAccessor().InsertItem(index + 1, new ItemListControl.ListItem(new LineItem(), 0));

			ClearSelection();

			SetCurrentItem(GetItemAccessor().GetAt(index + 1), true);

			RefreshLayout();
		}
	}

	/// <summary>
	/// Tab on the last sub-item of the last row, or Shift+Tab on the first sub-item of the first
	/// row, leaves the grid; every other key goes to the base grid.
	/// </summary>
	public override void HandleNavigationKey(Keys key, bool shift, bool control)
	{
		if (GetCurrentItem() != null && GetCurrentItem().GetIndex() == GetItemAccessor().Count() - 1
			&& GetActiveSubItem() != null && GetActiveSubItem().GetIndex() == GetSubItemCount(GetCurrentItem().GetGroup()) - 1
			&& key == Keys.Tab && !shift)
		{
			// If an editor is open, its text is checked and stored in the row only when valid;
			// invalid text is reported and not stored, but focus still moves.
			if (dropped && IsDropDownOpen())
				OpenDropDown();

			previousControl.Focus();
		}
		else if (GetCurrentItem() != null && GetCurrentItem().GetIndex() == 0
			&& GetActiveSubItem() != null && GetActiveSubItem().GetIndex() == 0
			&& key == Keys.Tab && shift)
		{
			if (dropped && IsDropDownOpen())
				OpenDropDown();

			nextControl.Focus();
		}
		else
			base.HandleNavigationKey(key, shift, control);
	}

	/// <summary>
	/// Rebuilds the five header columns and the single layout row that maps sub-items to columns.
	/// </summary>
	public void BuildHeader()
	{
		timeScale.GetColumns().Clear();

		int width = scroller.Width - scroller.GetPadding().VerticalInset();
		// The name column takes what is left after the fixed columns (40, 15, 40 and 80) and 5
		// more: an inner width of 400 gives 220.
		int nameWidth = width - 15 - 40 - 40 - 80 - 5;

		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475944820), 40, true));
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475940844), nameWidth, true));
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475933584), 15, false));
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475944820), 40, true));
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475940764), 80, true));

		GetRows().Clear();

		TimelineGrid.Row row = new TimelineGrid.Row(0, 20);
		row.AddCell(1, ChangeKind.FieldStyle, new DropDownListControl.SubItem(0));
		row.AddCell(1, ChangeKind.FieldStyle, new DropDownListControl.SubItem(1));
		// The third column is a separator without a sub-item, so sub-item indices 0 to 3 sit in
		// columns 0, 1, 3 and 4; these are the indices SetDropped, IsDropDownOpen and OpenDropDown
		// switch on.
		row.AddCell(1, ChangeKind.SeparatorStyle, (DropDownListControl.SubItem) null);
		row.AddCell(1, ChangeKind.FieldStyle, new DropDownListControl.SubItem(2));
		row.AddCell(1, ChangeKind.FieldStyle, new DropDownListControl.SubItem(3));
		GetRows().Add(row);

		RefreshLayout();
	}

	/// <summary>
	/// Replaces all rows with one LineItem per stored field value plus a trailing blank row, so a
	/// food without values still shows one row, then selects the first row.
	/// </summary>
	public void LoadFields(FoodItem food)
	{
		BuildHeader();
		ArrayList items = new ArrayList();

		foreach (FieldValue value in food.GetFieldValues())
			items.Add(new ItemListControl.ListItem(new LineItem(value)));

		items.Add(new ItemListControl.ListItem(new LineItem()));

		GetItemAccessor().SetItems(items);

		SetCurrentItem(GetItemAccessor().GetAt(0), true);
	}

	/// <summary>
	/// Checks each row with a non-blank name, stopping at most failures, then selects the failing
	/// row and shows its message; returns true only when no row failed.
	/// </summary>
	public bool ValidateFields(FoodItem food)
	{
		bool vitaminFound = false;
		bool mineralFound = false;

		Hashtable names = new Hashtable();
		Hashtable groups = new Hashtable();

		// Allowed descriptions depend on the current key: a vitamin key allows every vitamin key,
		// a mineral key every mineral key, any other non-blank key allows itself, and the Other
		// key is always added.
		Amount amount = Amount.FromName(currentKey);

		if (amount != null)
		{
			if (amount.GetKind() == ListKind.Vitamins)
			{
				// Counting the current key as the vitamin already used makes any row naming a
				// vitamin fail below; the mineral branch works the same way.
				vitaminFound = true;

				foreach (Amount group in Amount.GetVitamins())
					groups.Add(group.GetKey(), null);
			}
			else if (amount.GetKind() == ListKind.Minerals)
			{
				mineralFound = true;

				foreach (Amount group in Amount.GetMinerals())
					groups.Add(group.GetKey(), null);
			}
			else if (currentKey.Trim() != string.Empty)
				groups.Add(currentKey, null);
		}
		else if (currentKey.Trim() != string.Empty)
			groups.Add(currentKey, null);

		groups.Add(Amount.Other.GetKey(), null);
		// The current key is reserved, so a row using it as its name fails as a duplicate.
		names.Add(currentKey, null);

		int failedIndex = -1;
		string message = string.Empty;

		IEnumerator items = GetItemAccessor().GetEnumerator();

		while (items.MoveNext())
		{
			ItemListControl.ListItem item = (ItemListControl.ListItem) items.Current;
			LineItem line = (LineItem) item.data;

			// Names are trimmed in place, so rows change even when validation fails; SaveFields
			// does not trim, so running this first keeps whitespace-only names out of the saved
			// values.
			line.FieldName = line.FieldName.Trim();

			if (line.FieldName != string.Empty)
			{
				// No break here: scanning goes on, so a later failing check replaces this row and
				// message; if none fails, the last row with a zero amount is reported.
				if (line.Amount == 0)
				{
					failedIndex = item.displayIndex;
					message = Resources2.ResolveString(475940750);
				}

				Amount found = Amount.FromName(line.FieldName);

				if (found != null)
				{
					if (found.GetKind() == ListKind.Vitamins)
					{
						// At most one vitamin is allowed: with two rows naming vitamins, the
						// second one fails here.
						if (vitaminFound)
						{
							failedIndex = item.displayIndex;
							message = Resources2.ResolveString(475940779);
							break;
						}

						vitaminFound = true;
					}

					if (found.GetKind() == ListKind.Minerals)
					{
						if (mineralFound)
						{
							failedIndex = item.displayIndex;
							message = Resources2.ResolveString(475940469);
							break;
						}

						mineralFound = true;
					}
				}

				// Names must be unique across rows and differ from the current key.
				if (names.ContainsKey(line.FieldName))
				{
					failedIndex = item.displayIndex;
					message = Resources2.ResolveString(475940359);
					break;
				}

				names.Add(line.FieldName, null);

				if (line.Total == 0)
				{
					failedIndex = item.displayIndex;
					message = Resources2.ResolveString(475940394);
					break;
				}

				line.Description = line.Description.Trim();

				if (line.Description == string.Empty)
				{
					failedIndex = item.displayIndex;
					message = Resources2.ResolveString(475940551);
					break;
				}

				if (!groups.ContainsKey(line.Description))
				{
					failedIndex = item.displayIndex;
					// This message is followed by the current key that limits the groups.
					message = Resources2.ResolveString(475940577) + currentKey;
					break;
				}
			}
		}

		if (failedIndex != -1)
		{
			ClearSelection();
			SetCurrentItem(GetItemAccessor().GetAt(failedIndex), true);
			ShowMessage(message);
			return false;
		}

		return true;
	}

	private void ShowMessage(string s)
	{
		MessageBox.Show(this, s, Resources2.ResolveString(475928962), MessageBoxButtons.OK, MessageBoxIcon.Error);
	}

	/// <summary>
	/// Replaces the food's field values with one FieldValue per row with a non-blank name, in row
	/// order; blank rows, including the trailing one, are skipped.
	/// </summary>
	public void SaveFields(FoodItem food)
	{
		food.GetFieldValues().Clear();
		fieldMap = new Hashtable();

		IEnumerator items = GetItemAccessor().GetEnumerator();

		while (items.MoveNext())
		{
			ItemListControl.ListItem item = (ItemListControl.ListItem) items.Current;
			LineItem line = (LineItem) item.data;

			if (line.FieldName != string.Empty)
			{
				string name = line.FieldName;
				FieldValue value = new FieldValue(line.Amount, name, line.Total, line.Description);
				food.GetFieldValues().Add(value);
			}
		}
	}

	public Hashtable GetFieldMap()
	{
		return this.fieldMap;
	}

	/// <summary>
	/// Adds each entry's key as both its text and its value.
	/// </summary>
	private void PopulateDropDown(AutoCompleteBox2 box, Amount[] list)
	{
		foreach (Amount entry in list)
			box.AddItem(entry.GetKey(), (object) entry.GetKey());
	}

	/// <summary>
	/// Shows the editor for the active sub-item and loads it from the current row; a zero amount or
	/// total, or an empty name or description, shows as blank text.
	/// </summary>
	public override void SetDropped(bool value)
	{
		LineItem line = (LineItem) GetCurrentItem().GetData();
		Amount amount;

		switch (GetActiveSubItem().GetIndex())
		{
			case 0:
				ShowEditor(textEditor);

				if (line.Amount == 0)
					textEditor.GetTextBox().Text = string.Empty;
				else
					textEditor.GetTextBox().Text = string.Format(Resources2.ResolveString(475928625), line.Amount);

				textEditor.GetTextBox().SelectAll();
				break;
			case 1:
				ShowEditor(nameBox);
				nameBox.ClearItems();

				// A vitamin key offers only minerals and a mineral key only vitamins, in line with
				// ValidateFields allowing one of each; a resolved key of another kind offers
				// nothing, and an unresolved or invalid key offers both lists.
				if (Amount.IsValidUnit(currentKey))
				{
					amount = Amount.FromName(currentKey);

					if (amount != null)
					{
						if (amount.GetKind() == ListKind.Vitamins)
							PopulateDropDown(nameBox, Amount.GetMinerals());
						else if (amount.GetKind() == ListKind.Minerals)
							PopulateDropDown(nameBox, Amount.GetVitamins());
					}
					else
					{
						PopulateDropDown(nameBox, Amount.GetVitamins());
						PopulateDropDown(nameBox, Amount.GetMinerals());
					}
				}
				else
				{
					PopulateDropDown(nameBox, Amount.GetVitamins());
					PopulateDropDown(nameBox, Amount.GetMinerals());
				}

				if (line.FieldName == string.Empty)
					nameBox.TextBoxControl().Text = string.Empty;
				else
					nameBox.TextBoxControl().Text = string.Format(Resources2.ResolveString(475928625), line.FieldName);

				nameBox.TextBoxControl().SelectAll();
				break;
			case 2:
				ShowEditor(textEditor);

				if (line.Total == 0)
					textEditor.GetTextBox().Text = string.Empty;
				else
					textEditor.GetTextBox().Text = string.Format(Resources2.ResolveString(475928625), line.Total);

				textEditor.GetTextBox().SelectAll();
				break;
			case 3:
				ShowEditor(groupBox);
				groupBox.ClearItems();

				// The vitamin or mineral list is offered for a key of that kind, otherwise the key
				// itself when it resolves or is non-blank; a key failing IsValidUnit adds nothing
				// here, and Other is always added last.
				if (Amount.IsValidUnit(currentKey))
				{
					amount = Amount.FromName(currentKey);

					if (amount != null)
					{
						if (amount.GetKind() == ListKind.Vitamins)
							PopulateDropDown(groupBox, Amount.GetVitamins());
						else if (amount.GetKind() == ListKind.Minerals)
							PopulateDropDown(groupBox, Amount.GetMinerals());
						else
							groupBox.AddItem(currentKey, (object) currentKey);
					}
					else if (currentKey.Trim() != string.Empty)
						groupBox.AddItem(currentKey, (object) currentKey);
				}

				groupBox.AddItem(Amount.Other.GetKey(), (object) Amount.Other.GetKey());

				if (line.Description == string.Empty)
					groupBox.TextBoxControl().Text = string.Empty;
				else
					groupBox.TextBoxControl().Text = string.Format(Resources2.ResolveString(475928625), line.Description);

				groupBox.TextBoxControl().SelectAll();
				break;
		}
	}

	/// <summary>
	/// Checks the open editor's text before it is stored, showing an error and returning false when
	/// it cannot be used.
	/// </summary>
	public override bool IsDropDownOpen()
	{
		switch (GetActiveSubItem().GetIndex())
		{
			case 0:
			case 2:
				try
				{
					// Blank text passes and is stored as 0; other text must parse as a float in
					// the current culture and be non-negative, so "-1" fails here and "abc" throws
					// into the catch.
					if (textEditor.GetTextBox().Text.Trim() != string.Empty)
					{
						float number = float.Parse(textEditor.GetTextBox().Text);

						if (number < 0)
						{
							ShowMessage(Resources2.ResolveString(475940484));
							return false;
						}
					}
				}
				catch (Exception)
				{
					ShowMessage(Resources2.ResolveString(475940542));
					return false;
				}

				break;
			case 1:
				if (!Amount.IsValidUnit(nameBox.TextBoxControl().Text))
				{
					ShowMessage(Resources2.ResolveString(475940185));
					return false;
				}
				break;
			case 3:
				// The description must be a valid unit or exactly the Other key.
				if (!Amount.IsValidUnit(groupBox.TextBoxControl().Text) && groupBox.TextBoxControl().Text != Amount.Other.GetKey())
				{
					ShowMessage(Resources2.ResolveString(475940185));
					return false;
				}
				break;
		}

		return true;
	}

	/// <summary>
	/// HandleNavigationKey calls this only after IsDropDownOpen returned true for the same text.
	/// </summary>
	public override void OpenDropDown()
	{
		LineItem line = (LineItem) GetCurrentItem().GetData();

		switch (GetActiveSubItem().GetIndex())
		{
			case 0:
				// Blank text stores 0, which ValidateFields later rejects on a named row.
				if (textEditor.GetTextBox().Text.Trim() == string.Empty)
					line.Amount = 0;
				else
					line.Amount = float.Parse(textEditor.GetTextBox().Text);
				break;
			case 1:
				line.FieldName = nameBox.TextBoxControl().Text;
				break;
			case 2:
				if (textEditor.GetTextBox().Text.Trim() == string.Empty)
					line.Total = 0;
				else
					line.Total = float.Parse(textEditor.GetTextBox().Text);
				break;
			case 3:
				line.Description = groupBox.TextBoxControl().Text;
				break;
		}

		// keep an empty line at the end of the list
		if (GetCurrentItem().displayIndex == GetItemAccessor().Count() - 1)
		{
			// Any edit on the last row appends another blank row, even when the stored value is
			// blank.
			GetItemAccessor().Add(new ItemListControl.ListItem(new LineItem(), 0));

			RefreshLayout();
		}

		HideDropDown();
	}

	/// <summary>
	/// Row data edited in the grid; zero numbers and empty strings mean an unset cell, and Title is
	/// null for new rows and the field name for loaded ones.
	/// </summary>
	public sealed class LineItem
	{
		public string Title;
		public float Amount;
		public string FieldName;
		public float Total;
		public string Description;

		public LineItem()
		{
			Title = null;
			Amount = 0;
			FieldName = string.Empty;
			Total = 0;
			Description = string.Empty;
		}

		public LineItem(FieldValue value)
		{
			Title = value.GetName();
			Amount = value.GetAmount();
			FieldName = value.GetName();
			Total = value.GetTotal();
			Description = value.GetDescription();
		}
	}
}
