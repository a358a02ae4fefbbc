/*
 * A combo-style input that pairs a borderless text box with a drop-down list of text/value
 * entries, hosted through DropDownHost.Attach. Keys typed into the text box either jump to a
 * matching entry, when the box is read-only, or edit the text; while the popup shows they also
 * drive list navigation. Return, Escape, Tab and the arrow keys go to the delegates added with
 * AddKeyForwarder, and activating a list entry copies its text into the text box. searchIndex is
 * shared by TypeCharacter and key presses, so repeating a letter cycles through the matching
 * entries.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

public sealed class AutoCompleteBox2 : DropDownHost, IKeyInvoker
{
	/// <summary>
	/// Immutable pair stored as each list item's data: the list paints Text, and SelectedValue
	/// returns Value.
	/// </summary>
	public sealed class ItemEntry
	{
		private string text;

		private object value;

		public ItemEntry(string text, object value)
		{
			this.text = text;
			this.value = value;
		}

		public string Text()
		{
			return text;
		}

		public object Value()
		{
			return value;
		}
	}

	/// <summary>
	/// Multicast delegate that receives forwarded keys; it stays null until a handler is added, and
	/// InvokeKey checks for that.
	/// </summary>
	private ChangeHandler3 keyForwarder;

	private DropDownForm popup;

	private ScrollablePanel scrollPanel;

	private ItemListControl itemList;

	private BorderlessTextBox textBox;

	/// <summary>
	/// Index where the next letter search starts; JumpToChar can leave it one past the end, and it
	/// is reset to 0 on the next search when out of range.
	/// </summary>
	private int searchIndex;

	public AutoCompleteBox2()
	{
		textBox = new BorderlessTextBox();
		textBox.GetTextBox().SetRestrictInput(true);
		popup = new DropDownForm();
		scrollPanel = new ScrollablePanel();
		itemList = new ItemListControl();
		// The panel and the list are linked both ways, here and by SetScroller below.
		scrollPanel.SetContent(itemList, null, null);
		scrollPanel.SetBorder(new ItemSource());
		scrollPanel.Dock = DockStyle.Fill;
		itemList.SetScroller(scrollPanel);
		itemList.SetPageSize(0);
		itemList.TabStop = false;
		itemList.BackColor = Color.White;
		popup.Controls.Add(scrollPanel);
		popup.BackColor = Color.White;
		// Makes the text box the host and this popup the drop-down; DropDownHost's layout and font
		// handling use both, so this has to happen in the constructor.
		Attach(textBox, popup);
		itemList.AddItemActivated(new EventHandler(OnItemActivated));
		itemList.Click += new EventHandler(OnListClick);
		itemList.AddItemPainter(new ItemChangedHandler(PaintListItem));
		textBox.GetTextBox().KeyPress += new KeyPressEventHandler(OnTextBoxKeyPress);
		textBox.GetTextBox().KeyDown += new KeyEventHandler(OnTextBoxKeyDown);
		popup.VisibleChanged += new EventHandler(OnPopupVisibleChanged);
		TabStop = false;
		searchIndex = 0;
	}

	public void AddKeyForwarder(ChangeHandler3 handler)
	{
		// Lock-free add: combines with the value just read and stores the result only if no other
		// thread replaced the delegate in between, otherwise it retries with the newer value.
		ChangeHandler3 current = keyForwarder;
		ChangeHandler3 previous;
		do
		{
			previous = current;
			ChangeHandler3 combined = (ChangeHandler3)Delegate.Combine(previous, handler);
			current = System.Threading.Interlocked.CompareExchange(ref keyForwarder, combined, previous);
		}
		while (current != previous);
	}

	public void RemoveKeyForwarder(ChangeHandler3 handler)
	{
		// Same retry loop as AddKeyForwarder, removing the handler instead of combining it.
		ChangeHandler3 current = keyForwarder;
		ChangeHandler3 previous;
		do
		{
			previous = current;
			ChangeHandler3 remaining = (ChangeHandler3)Delegate.Remove(previous, handler);
			current = System.Threading.Interlocked.CompareExchange(ref keyForwarder, remaining, previous);
		}
		while (current != previous);
	}

	private void OnPopupVisibleChanged(object sender, EventArgs e)
	{
		// Return and Escape go to SetAllowedKeys only while the popup is shown; hiding it passes
		// null instead.
		if (popup.Visible)
		{
			FilteredTextBox filtered = textBox.GetTextBox();
			Keys[] keys = new Keys[2];
			keys[0] = Keys.Return;
			keys[1] = Keys.Escape;
			filtered.SetAllowedKeys(keys);
		}
		else
		{
			textBox.GetTextBox().SetAllowedKeys(null);
		}
	}

	public FilteredTextBox TextBoxControl()
	{
		return textBox.GetTextBox();
	}

	public bool IsTextBoxReadOnly()
	{
		return textBox.GetTextBox().ReadOnly;
	}

	public void SetTextBoxReadOnly(bool value)
	{
		textBox.GetTextBox().ReadOnly = value;
	}

	public void ClearItems()
	{
		itemList.GetItemAccessor().Clear();
	}

	public void AddItem(string text, object value)
	{
		// Every added entry resizes the popup, so its height follows the list.
		itemList.GetItemAccessor().Add(new ItemListControl.ListItem(new ItemEntry(text, value), 0));
		ResizePopup();
	}

	public override string Text
	{
		get
		{
			return textBox.GetTextBox().Text;
		}
		set
		{
			textBox.GetTextBox().Text = value;
		}
	}

	public void TypeCharacter(char c)
	{
		// A read-only box treats the character as a jump to an entry; otherwise the character
		// replaces the whole text and the caret goes after it.
		if (textBox.GetTextBox().ReadOnly)
		{
			JumpToChar(c);
		}
		else
		{
			textBox.GetTextBox().Text = c.ToString();
			textBox.GetTextBox().SelectionStart = 1;
		}
	}

	public ItemListControl ItemList()
	{
		return itemList;
	}

	public string SelectedText()
	{
		ItemListControl.ListItem item = itemList.GetCurrentItem();
		if (item == null)
		{
			return null;
		}
		return ((ItemEntry)item.GetData()).Text();
	}

	public void SetSelectedText(string text)
	{
		// The try/finally disposes the enumerator when it is IDisposable, as foreach would.
		IEnumerator enumerator = itemList.GetItemAccessor().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ItemListControl.ListItem item = (ItemListControl.ListItem)enumerator.Current;
				ItemEntry entry = (ItemEntry)item.GetData();
				if (text == entry.Text())
				{
					itemList.SetCurrentItem(item, true);
					break;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// If no entry matched and nothing is current, the first entry becomes current; an empty
		// list is left as it is.
		if (itemList.GetItemAccessor().Count() > 0 && itemList.GetCurrentItem() == null)
		{
			itemList.SetCurrentItem(itemList.GetItemAccessor().GetAt(0), true);
		}
	}

	public object SelectedValue()
	{
		ItemListControl.ListItem item = itemList.GetCurrentItem();
		if (item == null)
		{
			return null;
		}
		return ((ItemEntry)item.GetData()).Value();
	}

	public void SetSelectedValue(object value)
	{
		IEnumerator enumerator = itemList.GetItemAccessor().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ItemListControl.ListItem item = (ItemListControl.ListItem)enumerator.Current;
				ItemEntry entry = (ItemEntry)item.GetData();
				// == on object operands compares references, so a separately boxed number or a
				// distinct string with equal content does not match.
				if (value == entry.Value())
				{
					itemList.SetCurrentItem(item, true);
					break;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (itemList.GetItemAccessor().Count() > 0 && itemList.GetCurrentItem() == null)
		{
			itemList.SetCurrentItem(itemList.GetItemAccessor().GetAt(0), true);
		}
	}

	public void ResizePopup()
	{
		// Width is at least the control's width; height is capped at a third of the primary
		// screen's working area. Example: working height 900 caps at 300, so a 120 px list with an
		// inset of 2 gives 122.
		popup.Size = new Size(Math.Max(DropDown().GetMinWidth(), Width), Math.Min(Screen.PrimaryScreen.WorkingArea.Height / 3, itemList.Height + scrollPanel.GetPadding().HorizontalInset()));
	}

	private void PaintListItem(Graphics g, ItemListControl.ListItem item)
	{
		itemList.PaintItemBackground(g, item);
		Brush brush = SystemBrushes.ControlText;
		if (item.IsSelected())
		{
			brush = SystemBrushes.HighlightText;
		}
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags = StringFormatFlags.NoWrap;
		format.Trimming = StringTrimming.EllipsisCharacter;
		format.Alignment = StringAlignment.Near;
		format.LineAlignment = StringAlignment.Center;
		Rectangle bounds = item.GetBounds();
		// Leaves a 2 px margin left and right and 1 px top and bottom around the text.
		bounds.Inflate(-2, -1);
		ItemEntry entry = (ItemEntry)item.GetData();
		g.DrawString(entry.Text(), Font, brush, bounds, format);
	}

	private void OnListClick(object sender, EventArgs e)
	{
		// A click counts as a Return key, so the forwarded handlers decide what happens; the popup
		// is not hidden here.
		InvokeKey(Keys.Return, false, false);
	}

	private void OnTextBoxKeyPress(object sender, KeyPressEventArgs e)
	{
		if (textBox.GetTextBox().ReadOnly)
		{
			JumpToChar(e.KeyChar);
		}
	}

	/// <summary>
	/// Case-insensitive search from searchIndex, wrapping once round the list. Example: entries
	/// Apple, Avocado, Banana and searchIndex 0: 'a' selects Apple (next start 1), then Avocado
	/// (2), then wraps past Banana to Apple again (1).
	/// </summary>
	private void JumpToChar(char c)
	{
		int count = itemList.GetItemAccessor().Count();
		if (count <= 0)
		{
			return;
		}
		if (!(searchIndex >= 0 && searchIndex < count))
		{
			searchIndex = 0;
		}
		int index = searchIndex;
		do
		{
			ItemListControl.ListItem item = itemList.GetItemAccessor().GetAt(index);
			ItemEntry entry = (ItemEntry)item.GetData();
			string text = entry.Text();
			if (text.ToUpper().StartsWith(c.ToString().ToUpper()))
			{
				itemList.ClearSelection();
				itemList.SetCurrentItem(item, true);
				break;
			}
			index++;
			if (index >= itemList.GetItemAccessor().Count())
			{
				index = 0;
			}
		}
		while (index != searchIndex);
		// Set whether a match was found or not, so a failed search still moves the start on by
		// one.
		searchIndex = index + 1;
	}

	public void InvokeKey(Keys key, bool shift, bool control)
	{
		if (keyForwarder != null)
		{
			keyForwarder(key, shift, control);
		}
	}

	private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
	{
		if (this.popup.Visible)
		{
			// Every key reaches the list's navigation first; the switch below only adds forwarding
			// and marks keys handled.
			this.itemList.HandleNavigationKey(e.KeyCode, e.Shift, e.Control);
			switch (e.KeyCode)
			{
			case Keys.Tab:
				this.InvokeKey(e.KeyCode, e.Shift, e.Control);
				break;
			case Keys.Return:
			case Keys.Escape:
				this.popup.Hide();
				this.InvokeKey(e.KeyCode, e.Shift, e.Control);
				// Marked handled so the text box does not act on Return or Escape itself.
				e.Handled = true;
				break;
			case Keys.Up:
			case Keys.Down:
				// Up and Down are consumed here so only the list moves.
				e.Handled = true;
				break;
			}
			return;
		}
		// With the popup hidden these keys are forwarded but not marked handled, so the text box
		// still sees them.
		switch (e.KeyCode)
		{
		case Keys.Tab:
		case Keys.Return:
		case Keys.Escape:
		case Keys.Up:
		case Keys.Down:
			this.InvokeKey(e.KeyCode, e.Shift, e.Control);
			break;
		}
	}

	protected override void OnBackColorChanged(EventArgs e)
	{
		base.OnBackColorChanged(e);
		textBox.BackColor = BackColor;
	}

	private void OnItemActivated(object sender, EventArgs e)
	{
		// With no current item the text is left untouched.
		if (itemList.GetCurrentItem() != null)
		{
			ItemEntry entry = (ItemEntry)itemList.GetCurrentItem().GetData();
			textBox.GetTextBox().Text = entry.Text();
		}
	}
}
