using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Text box with a filtered drop-down list of exercises: the Serving twin of LookupBox. The chosen
/// Serving is kept, and typing searches the exercise list for the typed words.
/// </summary>
public sealed class AutoCompleteBox : DropDownHost, IKeyInvoker, IActionSource
{
	private EventHandler valueChanged;
	private ChangeHandler3 keyInvoked;
	private DropDownForm dropDownForm;
	private ScrollablePanel scrollPanel;
	private ItemTreeView list;
	private FilteredTextBox textBox;
	private Serving selected;

	protected bool singleLine;

	public AutoCompleteBox()
	{
		BorderlessTextBox textBoxHost = new BorderlessTextBox();
		textBox = textBoxHost.GetTextBox();
		textBox.BorderStyle = BorderStyle.None;
		textBox.SetRestrictInput(true);
		textBox.BackColor = Color.White;
		textBoxHost.BackColor = Color.White;

		list = new ItemTreeView();
		list.SetPageSize(0);
		list.TabStop = false;

		scrollPanel = new ScrollablePanel();
		scrollPanel.SetContent(list, null, null);
		list.SetScroller(scrollPanel);
		scrollPanel.SetBorder(new ItemSource());
		scrollPanel.Dock = DockStyle.Fill;

		dropDownForm = new DropDownForm();
		dropDownForm.Controls.Add(scrollPanel);
		dropDownForm.BackColor = Color.White;
		Attach(textBoxHost, dropDownForm);

		list.AddSelectionChanged2(new EventHandler(OnListLoaded));
		list.AddItemActivated(new EventHandler(OnItemActivated));
		list.Click += new EventHandler(OnListClick);

		textBox.KeyDown += new KeyEventHandler(OnTextKeyDown);
		textBox.Enter += new EventHandler(OnTextEnter);
		textBox.Leave += new EventHandler(OnTextLeave);
		selected = Serving.Empty;
		SetInputText(string.Empty);
	}

	/// <summary>
	/// Raised when the chosen exercise changes.
	/// </summary>
	public void AddValueChanged(EventHandler handler)
	{
		valueChanged = (EventHandler)Delegate.Combine(valueChanged, handler);
	}

	public void AddKeyInvoked(ChangeHandler3 handler)
	{
		keyInvoked = (ChangeHandler3)Delegate.Combine(keyInvoked, handler);
	}

	public void RemoveKeyInvoked(ChangeHandler3 handler)
	{
		keyInvoked = (ChangeHandler3)Delegate.Remove(keyInvoked, handler);
	}

	public ItemTreeView GetLookupList()
	{
		return list;
	}

	public FilteredTextBox GetInputBox()
	{
		return textBox;
	}

	public Serving GetState()
	{
		return selected;
	}

	/// <summary>
	/// Serving.Unspecified keeps the typed text (a free-text line); any other serving shows its name.
	/// </summary>
	public void SetState(Serving value)
	{
		Select(value);
		if (selected != Serving.Unspecified)
			SetInputText(selected.Label);
	}

	private void Select(Serving value)
	{
		bool changed = value != selected;
		selected = value;
		if (changed && valueChanged != null)
			valueChanged(this, EventArgs.Empty);
	}

	public bool GetSingleLine()
	{
		return singleLine;
	}

	public void SetSingleLine(bool value)
	{
		singleLine = value;
		RefreshLayout();
	}

	public override void RefreshLayout()
	{
		if (singleLine)
			Height = Font.Height + GetPadding().HorizontalInset() + 4;
		base.RefreshLayout();
	}

	/// <summary>
	/// Sets the text without searching for it.
	/// </summary>
	public void SetInputText(string text)
	{
		textBox.TextChanged -= new EventHandler(OnTextChanged);
		textBox.Text = text;
		textBox.TextChanged += new EventHandler(OnTextChanged);
	}

	public void SelectAllText()
	{
		textBox.SelectAll();
	}

	public void HandleKey(Keys key, bool shift, bool control)
	{
		if (selected.Quantity != DiaryDocumentManager.MinimumWidth)
			SetInputText(selected.Label);
		// As in LookupBox: Tab and Escape go on to the dialog, Return only when the list was
		// closed. While the list is open, Return only confirms the choice.
		bool wasVisible = dropDownForm.Visible;
		dropDownForm.Hide();
		if ((key == Keys.Return && !wasVisible) || key == Keys.Tab || key == Keys.Escape)
			ProcessDialogKey(key | (shift ? Keys.Shift : Keys.None));
		if (keyInvoked != null)
			keyInvoked(key, shift, control);
	}

	/// <summary>
	/// Typing on the grid cell starts the search with that character.
	/// </summary>
	public void TypeCharacter(char character)
	{
		textBox.Text = character.ToString();
		textBox.SelectionStart = 1;
	}

	/// <summary>
	/// Typed text makes the choice "keep as typed" until an item is picked from the matches.
	/// </summary>
	private void OnTextChanged(object sender, EventArgs e)
	{
		Select(Serving.Unspecified);
		if (textBox.Text.Length > 0)
			list.FindAndSelect(textBox.Text, this);
		else
			list.PopulateList(null, null);
	}

	/// <summary>
	/// On entry the whole list is filled for the current text and choice, as LookupBox does.
	/// </summary>
	private void OnTextEnter(object sender, EventArgs e)
	{
		list.PopulateList(textBox.Text, selected);
	}

	private void OnListLoaded(object sender, EventArgs e)
	{
		OnItemActivated(sender, e);
		dropDownForm.Size = new Size(Math.Max(DropDown().GetMinWidth(), Width), Math.Min(Screen.PrimaryScreen.WorkingArea.Height / 3, list.Height + scrollPanel.GetPadding().HorizontalInset()));
		if (textBox.Focused && list.GetItemAccessor().Count() > 0 && !dropDownForm.Visible)
			dropDownForm.ShowAt((Form)TopLevelControl, this);
	}

	private void OnItemActivated(object sender, EventArgs e)
	{
		if (list.GetCurrentItem() != null && list.GetCurrentItem().GetGroup() == 1)
			Select((Serving)list.GetCurrentItem().GetData());
	}

	private void OnListClick(object sender, EventArgs e)
	{
		OnItemActivated(sender, e);
		HandleKey(Keys.Return, false, false);
	}

	private void OnTextLeave(object sender, EventArgs e)
	{
		if (selected.Quantity != DiaryDocumentManager.MinimumWidth)
			SetInputText(selected.Label);
		dropDownForm.Hide();
	}

	private void OnTextKeyDown(object sender, KeyEventArgs e)
	{
		if (dropDownForm.Visible)
		{
			list.HandleNavigationKey(e.KeyCode, e.Shift, e.Control);
			OnItemActivated(sender, e);
			if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
				e.Handled = true;
		}
		switch (e.KeyCode)
		{
			case Keys.Tab:
			case Keys.Return:
			case Keys.Escape:
				HandleKey(e.KeyCode, e.Shift, e.Control);
				break;
			case Keys.Up:
			case Keys.Down:
				if (!e.Handled)
					HandleKey(e.KeyCode, e.Shift, e.Control);
				break;
		}
	}

	public object GetSelectedItem()
	{
		if (ContainsFocus && dropDownForm.Visible && list.GetCurrentItem() != null && list.GetCurrentItem().GetGroup() == 1)
			return list.GetCurrentItem().GetData();
		return null;
	}
}
