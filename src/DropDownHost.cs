/*
 * Lays out a host control beside a combo-style button, and shows or hides a DropDownForm when the
 * button is clicked. Attach supplies the host and the drop-down and creates the button.
 * RefreshLayout, OnFontChanged and OnGotFocus all use these, so Attach must run before the control
 * is resized, gets focus or changes font.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public class DropDownHost : BorderedControl
{
	private DropDownForm dropDown;

	private ImageLabel button;

	private Control host;

	public DropDownHost()
	{
	}

	public void Attach(Control hostControl, DropDownForm form)
	{
		host = hostControl;
		dropDown = form;
		button = new ImageLabel();
		button.TabStop = false;
		button.Paint += new PaintEventHandler(OnButtonPaint);
		AddButtonClick(new EventHandler(OnButtonClick));
		button.Cursor = Cursors.Default;
		host.Leave += new EventHandler(OnHostLeave);
		TabStop = false;
		Control.ControlCollection controls = Controls;
		Control[] items = new Control[2];
		items[0] = host;
		items[1] = button;
		controls.AddRange(items);
	}

	public void AddButtonClick(EventHandler handler)
	{
		button.Click += handler;
	}

	public void RemoveButtonClick(EventHandler handler)
	{
		button.Click -= handler;
	}

	public DropDownForm DropDown()
	{
		return dropDown;
	}

	public ImageLabel Button()
	{
		return button;
	}

	public Control Host()
	{
		return host;
	}

	private void OnButtonPaint(object sender, PaintEventArgs e)
	{
		// The button is drawn sunken while ImageLabel reports it as pressed.
		ControlPaint.DrawComboButton(e.Graphics, button.ClientRectangle, button.IsPressed() ? ButtonState.Pushed : ButtonState.Normal);
	}

	protected virtual void OnButtonClick(object sender, EventArgs e)
	{
		if (dropDown.Visible)
		{
			dropDown.Hide();
		}
		else
		{
			// The drop-down is shown relative to this control on its top-level form; a
			// TopLevelControl that is not a Form would make the cast fail.
			dropDown.ShowAt((Form)TopLevelControl, this);
		}
		// Focus returns to the host, so typing continues there after the button is clicked.
		if (!host.ContainsFocus)
		{
			host.Focus();
		}
	}

	/// <summary>
	/// Leaving the host closes an open drop-down.
	/// </summary>
	protected void OnHostLeave(object sender, EventArgs e)
	{
		if (dropDown.Visible)
		{
			dropDown.Hide();
		}
	}

	protected override void OnFontChanged(EventArgs e)
	{
		base.OnFontChanged(e);
		host.Font = Font;
		// The control takes the host's height, which follows the new font.
		Height = host.Height;
		dropDown.Font = Font;
	}

	protected override void OnGotFocus(EventArgs e)
	{
		host.Focus();
		base.OnGotFocus(e);
	}

	public override void RefreshLayout()
	{
		dropDown.Width = Width;
		// The button has the width of a vertical scroll bar, flush to the right. Example: width
		// 100, a scroll bar width of 17 and zero padding put the button at x 83, and the host gets
		// width 83.
		button.Bounds = new Rectangle(ClientRectangle.Right - SystemInformation.VerticalScrollBarWidth - GetPadding().Bottom(), GetPadding().Top(), SystemInformation.VerticalScrollBarWidth, ClientRectangle.Height - GetPadding().HorizontalInset());
		host.Bounds = new Rectangle(GetPadding().Left(), GetPadding().Top(), button.Left - GetPadding().Left(), ClientRectangle.Height - GetPadding().HorizontalInset());
		base.RefreshLayout();
	}
}
