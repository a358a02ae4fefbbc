/*
 * Base control that separates padding and border from the content: OnPaint draws the content
 * inside the padding and then the border over the full client area. RefreshLayout is the common
 * hook that size, font, text and visibility changes call; here it only repaints, and subclasses
 * override it to lay out children.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

public class BorderedControl : Control
{
	protected IBorderRenderer border;

	protected Insets padding;

	protected bool hasFocus;

	public BorderedControl()
	{
		SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		padding = new Insets(0, 0, 0, 0);
		hasFocus = false;
		TabStop = false;
	}

	/// <summary>
	/// A border's own padding replaces the stored padding, so SetPadding has no visible effect
	/// while a border is set.
	/// </summary>
	public virtual Insets GetPadding()
	{
		if (border == null)
		{
			return padding;
		}
		return border.Padding();
	}

	public virtual void SetPadding(Insets value)
	{
		padding = value;
		RefreshLayout();
	}

	public virtual IBorderRenderer GetBorder()
	{
		return border;
	}

	public virtual void SetBorder(IBorderRenderer value)
	{
		border = value;
		RefreshLayout();
	}

	public Rectangle GetContentBounds()
	{
		return GetPadding().InnerBounds(ClientRectangle);
	}

	protected virtual void DrawBorder(Graphics g, Rectangle bounds)
	{
		if (border != null)
		{
			border.DrawOutline(g, bounds);
		}
	}

	protected virtual void PaintContent(Graphics g, Rectangle bounds)
	{
	}

	/// <summary>
	/// Paints the content inside the padding, then the border over the client area; Paint
	/// handlers draw last, on top.
	/// </summary>
	protected override void OnPaint(PaintEventArgs e)
	{
		PaintContent(e.Graphics, GetContentBounds());
		DrawBorder(e.Graphics, ClientRectangle);
		base.OnPaint(e);
	}

	/// <summary>
	/// Lets outside code route a window message through this control's WndProc.
	/// </summary>
	public virtual void ProcessMessage(ref Message m)
	{
		WndProc(ref m);
	}

	public virtual void RefreshLayout()
	{
		Invalidate();
	}

	protected override void OnSizeChanged(EventArgs e)
	{
		base.OnSizeChanged(e);
		RefreshLayout();
	}

	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		RefreshLayout();
	}

	protected override void OnFontChanged(EventArgs e)
	{
		base.OnFontChanged(e);
		RefreshLayout();
	}

	protected override void OnGotFocus(EventArgs e)
	{
		// Set before the base call, so handlers of the focus events already see the new state.
		hasFocus = true;
		base.OnGotFocus(e);
	}

	protected override void OnLostFocus(EventArgs e)
	{
		hasFocus = false;
		base.OnLostFocus(e);
	}

	protected override void OnTextChanged(EventArgs e)
	{
		RefreshLayout();
		Invalidate();
		base.OnTextChanged(e);
	}

	protected override void OnVisibleChanged(EventArgs e)
	{
		RefreshLayout();
		base.OnVisibleChanged(e);
	}
}
