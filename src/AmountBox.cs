using System;
using System.Windows.Forms;

/// <summary>
/// An amount editor: a number box with the unit shown beside it, inside a border. The grids and
/// the combo box use it as their editor; it reports Tab, Return, Escape, Up and Down to its
/// key-invoked handlers.
/// </summary>
public sealed class AmountBox : BorderedControl, IKeyInvoker
{
	private FilteredTextBox textBox;
	private Label unitLabel;
	private ChangeHandler3 keyInvoked;

	public AmountBox()
	{
		textBox = new FilteredTextBox();
		textBox.BorderStyle = BorderStyle.None;
		textBox.TextAlign = HorizontalAlignment.Right;
		unitLabel = new Label();
		unitLabel.AutoSize = true;
		Controls.Add(textBox);
		Controls.Add(unitLabel);
		BackColor = textBox.BackColor;
		TabStop = false;
		LayoutParts();
		textBox.KeyDown += new KeyEventHandler(OnTextBoxKeyDown);
		textBox.Enter += new EventHandler(SelectAllOnEnter);
	}

	public FilteredTextBox GetTextBox()
	{
		return textBox;
	}

	/// <summary>
	/// The label that shows the unit of the amount.
	/// </summary>
	public Label GetEditControl()
	{
		return unitLabel;
	}

	public string GetInputText()
	{
		return textBox.Text;
	}

	public bool IsInputEnabled()
	{
		return textBox.Enabled;
	}

	public void SetInputEnabled(bool value)
	{
		textBox.Enabled = value;
	}

	public void AddKeyInvoked(ChangeHandler3 handler)
	{
		keyInvoked += handler;
	}

	/// <summary>
	/// A typed character that the box allows starts a new amount.
	/// </summary>
	public void TypeCharacter(char c)
	{
		string allowed = textBox.GetAllowedChars();
		if (allowed == string.Empty || allowed.IndexOf(c) != -1)
		{
			textBox.Text = c.ToString();
			textBox.SelectionStart = 1;
		}
	}

	private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
	{
		switch (e.KeyCode)
		{
			case Keys.Tab:
			case Keys.Return:
			case Keys.Escape:
			case Keys.Up:
			case Keys.Down:
				if (keyInvoked != null) keyInvoked(e.KeyCode, e.Shift, e.Control);
				break;
		}
	}

	private void SelectAllOnEnter(object sender, EventArgs e)
	{
		textBox.SelectAll();
	}

	/// <summary>
	/// The unit sits at the right edge; the number box takes the rest of the width.
	/// </summary>
	private void LayoutParts()
	{
		unitLabel.Left = Width - unitLabel.Width - 2;
		unitLabel.Top = (Height - unitLabel.Height) / 2;
		textBox.Left = 2;
		textBox.Width = Math.Max(0, unitLabel.Left - 4);
		textBox.Top = (Height - textBox.Height) / 2 + 1;
	}

	protected override void OnSizeChanged(EventArgs e)
	{
		LayoutParts();
		base.OnSizeChanged(e);
	}

	protected override void OnLayout(LayoutEventArgs e)
	{
		LayoutParts();
		base.OnLayout(e);
	}

	protected override void OnGotFocus(EventArgs e)
	{
		textBox.Focus();
	}

	protected override void OnBackColorChanged(EventArgs e)
	{
		base.OnBackColorChanged(e);
		textBox.BackColor = BackColor;
		unitLabel.BackColor = BackColor;
	}
}
