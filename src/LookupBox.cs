/*
 * Combines a borderless text box with a drop-down food list so a user can type to filter foods and
 * pick one. Typing triggers a search and the list's change event sizes and shows the drop-down;
 * activating an item stores it as state and raises valueChanged. Navigation keys are handled in
 * one place that closes the drop-down, passes focus keys on to dialog processing and then notifies
 * keyPressed listeners. Code that changes the text through SetInputText does not trigger a search.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

public sealed class LookupBox : DropDownHost, IKeyInvoker, IActionSource
{
	private EventHandler valueChanged;
	private ChangeHandler3 keyPressed;
	private DropDownForm dropDownForm;
	private ScrollablePanel scrollPanel;
	private FoodListControl lookupList;
	private FilteredTextBox inputBox;
	private FoodItem state;

	protected bool singleLine;

	/// <summary>
	/// The handlers wired here drive the whole control: the list's change event resizes and shows
	/// the drop-down, item activation sets state, and leaving the box restores the text to the
	/// chosen item's name.
	/// </summary>
	public LookupBox()
	{
		BorderlessTextBox textBoxHost = new BorderlessTextBox();
		inputBox = textBoxHost.GetTextBox();
		inputBox.BorderStyle = BorderStyle.None;
		inputBox.SetRestrictInput(true);
		inputBox.BackColor = Color.White;
		textBoxHost.BackColor = Color.White;

		lookupList = new FoodListControl();
		lookupList.SetPageSize(0);
		lookupList.TabStop = false;

		scrollPanel = new ScrollablePanel();
		scrollPanel.SetContent(lookupList, null, null);
		lookupList.SetScroller(scrollPanel);
		scrollPanel.SetBorder(new ItemSource());
		scrollPanel.Dock = DockStyle.Fill;

		dropDownForm = new DropDownForm();
		dropDownForm.Controls.Add(scrollPanel);
		dropDownForm.BackColor = Color.White;
		Attach(textBoxHost, dropDownForm);

		lookupList.AddChanged(new EventHandler(HandleInputLoad));
		lookupList.AddItemActivated(new EventHandler(OnSelectionMade));
		lookupList.Click += new EventHandler(HandleGridClick);

		inputBox.KeyDown += new KeyEventHandler(HandleKeyDown);
		inputBox.Enter += new EventHandler(HandleInputEnter);
		inputBox.Leave += new EventHandler(OnItemsChanged);

		// SetInputText with an empty string also attaches TextChanged for the first time, because
		// the earlier removal finds nothing to remove.
		state = FoodItem.Empty;
		SetInputText(string.Empty);
	}

	/// <summary>
	/// Adds the handler without a lock: it retries the swap until no other thread has replaced the
	/// delegate between the read and the exchange. The other three add and remove methods follow
	/// the same pattern.
	/// </summary>
	public void AddValueChanged(EventHandler handler)
	{
		EventHandler current = valueChanged;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref valueChanged, combined, previous);
		}
		while (current != previous);
	}

	public void RemoveValueChanged(EventHandler handler)
	{
		EventHandler current = valueChanged;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref valueChanged, remaining, previous);
		}
		while (current != previous);
	}

	public void AddKeyPressed(ChangeHandler3 handler)
	{
		ChangeHandler3 current = keyPressed;
		ChangeHandler3 previous;
		do
		{
			previous = current;
			ChangeHandler3 combined = (ChangeHandler3)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref keyPressed, combined, previous);
		}
		while (current != previous);
	}

	public void RemoveKeyPressed(ChangeHandler3 handler)
	{
		ChangeHandler3 current = keyPressed;
		ChangeHandler3 previous;
		do
		{
			previous = current;
			ChangeHandler3 remaining = (ChangeHandler3)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref keyPressed, remaining, previous);
		}
		while (current != previous);
	}

	public void OnItemsChanged(object sender, EventArgs e)
	{
		HandleInputResearch();
	}

	/// <summary>
	/// Puts the selected item's name back in the box, discarding any typed filter text, unless the
	/// state is NewItem or Other.
	/// </summary>
	private void HandleInputResearch()
	{
		if (state != FoodItem.NewItem && state != FoodItem.Other)
			SetInputText(state.GetName());
	}

	/// <summary>
	/// Only current items in group 1 carry a FoodItem. An item in any other group leaves state as
	/// it was, while having no current item at all clears state to Empty.
	/// </summary>
	public void OnSelectionMade(object sender, EventArgs e)
	{
		bool noItem = lookupList.GetCurrentItem() == null;
		if (noItem)
			ModifyStyle(FoodItem.Empty);
		else
		{
			noItem = lookupList.GetCurrentItem().GetGroup() != 1;
			if (!noItem)
				ModifyStyle((FoodItem)lookupList.GetCurrentItem().GetData());
		}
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

	/// <summary>
	/// In single-line mode the height becomes the font height plus the padding inset plus 4, before
	/// the base layout runs.
	/// </summary>
	public override void RefreshLayout()
	{
		if (singleLine)
			Height = Font.Height + GetPadding().HorizontalInset() + 4;
		base.RefreshLayout();
	}

	/// <summary>
	/// Detaches TextChanged while setting the text so that programmatic changes start no search.
	/// Removing with a fresh delegate works because delegates compare equal by target and method,
	/// and re-adding afterwards keeps exactly one subscription.
	/// </summary>
	public void SetInputText(string text)
	{
		inputBox.TextChanged -= new EventHandler(HandleInputText);
		inputBox.Text = text;
		inputBox.SelectAll();
		inputBox.TextChanged += new EventHandler(HandleInputText);
	}

	/// <summary>
	/// Unlike SetInputText, this setter leaves TextChanged attached, so assigning Text starts a
	/// search.
	/// </summary>
	public override string Text
	{
		set
		{
			inputBox.Text = value;
		}
	}

	/// <summary>
	/// Replaces the text with the one character and puts the caret after it. TextChanged fires, so
	/// the match search starts from that character.
	/// </summary>
	public void TypeCharacter(char character)
	{
		inputBox.Text = character.ToString();
		inputBox.SelectionStart = 1;
	}

	public FoodItem GetState()
	{
		return state;
	}

	/// <summary>
	/// Applies the state first, then shows its name, except for Other, whose typed text is left in
	/// the box.
	/// </summary>
	public void SetState(FoodItem value)
	{
		ModifyStyle(value);
		if (state != FoodItem.Other)
			SetInputText(state.GetName());
	}

	/// <summary>
	/// Raises valueChanged only when the new value differs from the old one by ==. Setting the same
	/// item again is silent.
	/// </summary>
	private void ModifyStyle(FoodItem value)
	{
		FoodItem previous = state;
		state = value;
		bool unchanged = previous == state;
		if (!unchanged)
		{
			unchanged = valueChanged == null;
			if (!unchanged)
				valueChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Restores the display text and closes the drop-down before deciding how far the key travels.
	/// </summary>
	public void HandleKey(Keys key, bool shift, bool control)
	{
		HandleInputResearch();

		bool wasVisible = dropDownForm.Visible;
		bool hidden = !dropDownForm.Visible;
		if (!hidden)
			dropDownForm.Hide();

		// The key is passed to ProcessDialogKey only for Tab, Escape, or Return with the drop-down
		// closed. So Return while the list is open picks the item and keeps focus, but Return with
		// the list closed moves on like a dialog key.
		hidden = (wasVisible || key != Keys.Return) && key != Keys.Tab && key != Keys.Escape;
		if (!hidden)
			ProcessDialogKey(key | (shift ? Keys.Shift : Keys.None));

		// keyPressed listeners hear every key that reaches here, whether or not it was forwarded
		// to the dialog.
		hidden = keyPressed == null;
		if (!hidden)
		{
			keyPressed(key, shift, control);
		}
	}

	/// <summary>
	/// Entering the box selects its text and fills the list for the current text and state, so the
	/// drop-down opens sized to the full list.
	/// </summary>
	private void HandleInputEnter(object sender, EventArgs e)
	{
		inputBox.SelectAll();
		lookupList.ShowFoods(inputBox.Text, state);
		ResizeDropdown();
	}

	/// <summary>
	/// Non-empty text starts a match search. Clearing the box instead reloads the full list and
	/// resets state to Empty, which raises valueChanged if a food had been chosen.
	/// </summary>
	private void HandleInputText(object sender, EventArgs e)
	{
		if (inputBox.Text.Length > 0)
			lookupList.ShowFoodMatches(inputBox.Text, this);
		else
		{
			lookupList.ShowFoods(inputBox.Text, state);
			ResizeDropdown();
			ModifyStyle(FoodItem.Empty);
		}
	}

	/// <summary>
	/// Sets the drop-down's minimum width from the width of 50 'm' characters, capped at two thirds
	/// of the primary screen. On a 1920-pixel-wide screen the cap is 1280.
	/// </summary>
	public void ResizeDropdown()
	{
		using (Graphics graphics = CreateGraphics())
		{
			SizeF size = graphics.MeasureString(new string('m', 50), DropDown().Font);
			DropDown().SetMinWidth(Math.Min(Screen.PrimaryScreen.WorkingArea.Width * 2 / 3, (int)size.Width));
		}
		// The width is at least this control's width; the height is the list plus its inset,
		// limited to one third of the primary screen's working height.
		dropDownForm.Size = new Size(Math.Max(DropDown().GetMinWidth(), Width), Math.Min(Screen.PrimaryScreen.WorkingArea.Height / 3, lookupList.Height + scrollPanel.GetPadding().HorizontalInset()));
		dropDownForm.ComputeBounds();
	}

	public TextBox GetInputBox()
	{
		return inputBox;
	}

	public FoodListControl GetLookupList()
	{
		return lookupList;
	}

	/// <summary>
	/// Fires when the list's contents change. It scrolls back to the top and shows the drop-down
	/// only if the box still has focus and the list has items; with focus and no items it hides the
	/// drop-down.
	/// </summary>
	private void HandleInputLoad(object sender, EventArgs e)
	{
		ResizeDropdown();
		scrollPanel.ScrollIntoView(new Rectangle(0, 0, 0, 0));

		bool notFocused = !inputBox.Focused;
		if (!notFocused)
		{
			bool empty = lookupList.GetItemAccessor().Count() <= 0;
			if (!empty)
			{
				bool visible = dropDownForm.Visible;
				if (!visible)
					dropDownForm.ShowAt((Form)TopLevelControl, this);
			}
			else
			{
				dropDownForm.Hide();
			}
		}
	}

	private void HandleGridClick(object sender, EventArgs e)
	{
		HandleKey(Keys.Return, false, false);
	}

	/// <summary>
	/// With the drop-down open the list sees every key first. Up and Down are marked handled so the
	/// caret in the text box does not move. With it closed, only these five keys are acted on.
	/// </summary>
	private void HandleKeyDown(object sender, KeyEventArgs e)
	{
		if (dropDownForm.Visible)
		{
			lookupList.HandleNavigationKey(e.KeyCode, e.Shift, e.Control);
			switch (e.KeyCode)
			{
				case Keys.Tab:
				case Keys.Return:
				case Keys.Escape:
					HandleKey(e.KeyCode, e.Shift, e.Control);
					break;
				case Keys.Up:
				case Keys.Down:
					e.Handled = true;
					break;
			}
		}
		else
		{
			switch (e.KeyCode)
			{
				case Keys.Tab:
				case Keys.Return:
				case Keys.Escape:
				case Keys.Up:
				case Keys.Down:
					HandleKey(e.KeyCode, e.Shift, e.Control);
					break;
			}
		}
	}

	/// <summary>
	/// Returns data only while the control has focus, the drop-down is open and the current item is
	/// in group 1; in every other case it returns null.
	/// </summary>
	public object GetSelectedItem()
	{
		object result = null;
		bool skip = !(ContainsFocus && dropDownForm.Visible) || lookupList.GetCurrentItem() == null;
		if (!skip)
		{
			skip = !(lookupList.GetCurrentItem().GetGroup() == 1);
			if (!skip)
				result = lookupList.GetCurrentItem().GetData();
		}

		return result;
	}
}
