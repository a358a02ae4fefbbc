/*
 * Wraps a borderless FilteredTextBox inside a bordered control, so the wrapper draws the frame and
 * the inner box does the editing. The inner box is laid out again whenever the size or font
 * changes. Clicks and focus on the wrapper go to the inner box, its background follows the
 * wrapper's, and entering it selects all of its text.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// поле ввода без собственной рамки внутри обрамленного контрола
/// </summary>
public sealed class BorderlessTextBox : BorderedControl, IKeyInvoker
{
    private FilteredTextBox textBox;
    private bool autoHeight;

    public BorderlessTextBox()
    {
        textBox = new FilteredTextBox();
        textBox.BorderStyle = BorderStyle.None;
        Controls.Add(textBox);
        BackColor = textBox.BackColor;
        TabStop = false;
        LayoutTextBox();
        autoHeight = false;
        textBox.Enter += new EventHandler(SelectAllOnEnter);
    }

    public FilteredTextBox GetTextBox()
    {
        return textBox;
    }

    public bool GetAutoHeight()
    {
        return autoHeight;
    }

    public void SetAutoHeight(bool value)
    {
        autoHeight = value;
    }

    public void TypeCharacter(char c)
    {
        string allowed = textBox.GetAllowedChars();
        // An empty allowed-characters string accepts any character. Typing replaces the whole text
        // with that one character and puts the caret after it.
        if (allowed == string.Empty || allowed.IndexOf(c) != -1)
        {
            textBox.Text = c.ToString();
            textBox.SelectionStart = 1;
        }
    }

    protected void LayoutTextBox()
    {
        if (autoHeight) Height = textBox.Height + 4;
        textBox.Width = Width - 4;
        textBox.Left = 2;
        // Centres the box vertically, one pixel lower than exact: Height 24 and box height 16 give
        // Top = (24 - 16) / 2 + 1 = 5. Width minus 4 with Left 2 leaves 2 pixels on each side.
        textBox.Top = (Height - textBox.Height) / 2 + 1;
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        LayoutTextBox();
        base.OnSizeChanged(e);
    }

    protected override void OnFontChanged(EventArgs e)
    {
        LayoutTextBox();
        base.OnFontChanged(e);
    }

    protected override void OnClick(EventArgs e)
    {
        textBox.Focus();
    }

    protected override void OnGotFocus(EventArgs e)
    {
        textBox.Focus();
    }

    protected void SelectAllOnEnter(object sender, EventArgs e)
    {
        GetTextBox().SelectAll();
    }

    protected override void OnBackColorChanged(EventArgs e)
    {
        base.OnBackColorChanged(e);
        textBox.BackColor = BackColor;
    }
}
