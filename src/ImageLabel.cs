/*
 * A clickable label that draws text and an image, or hands drawing to custom painters, and tracks
 * hover and pressed state from mouse events. Each state change repaints: a raised edge while
 * hovered, a sunken edge while pressed, and the content shifted one pixel down-right while
 * pressed. With auto-size on, RefreshLayout measures the content and resizes the control to fit.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

public class ImageLabel : BorderedControl
{
	private CustomPaintHandler customPaint;

	protected bool hovered;

	protected bool pressed = false;

	protected Image image;

	protected bool autoSize;

	protected bool showBorder;

	public ImageLabel()
	{
		hovered = false;
		SetPadding(new Insets(2, 2, 2, 2));
		autoSize = false;
		showBorder = true;
		ForeColor = SystemColors.ControlText;
	}

	/// <summary>
	/// Lock-free add: retries until the combined delegate is stored over the unchanged value that
	/// was read.
	/// </summary>
	public void AddCustomPainter(CustomPaintHandler handler)
	{
		CustomPaintHandler current = customPaint;
		CustomPaintHandler previous;
		do
		{
			previous = current;
			CustomPaintHandler combined = (CustomPaintHandler)Delegate.Combine(previous, handler);
			current = System.Threading.Interlocked.CompareExchange(ref customPaint, combined, previous);
		}
		while (current != previous);
	}

	public void RemoveCustomPainter(CustomPaintHandler handler)
	{
		CustomPaintHandler current = customPaint;
		CustomPaintHandler previous;
		do
		{
			previous = current;
			CustomPaintHandler remaining = (CustomPaintHandler)Delegate.Remove(previous, handler);
			current = System.Threading.Interlocked.CompareExchange(ref customPaint, remaining, previous);
		}
		while (current != previous);
	}

	/// <summary>
	/// Hides Control.AutoSize with a method that reports this class's own flag.
	/// </summary>
	public new bool AutoSize()
	{
		return autoSize;
	}

	public void SetAutoSize(bool value)
	{
		autoSize = value;
		RefreshLayout();
	}

	public bool ShowBorder()
	{
		return showBorder;
	}

	public void SetShowBorder(bool value)
	{
		showBorder = value;
		RefreshLayout();
	}

	public Image Image()
	{
		return image;
	}

	public void SetImage(Image value)
	{
		image = value;
		RefreshLayout();
	}

	public bool IsPressed()
	{
		return pressed;
	}

	public override void RefreshLayout()
	{
		if (autoSize)
		{
			ChartTitle title = new ChartTitle(Text, image);
			using (Graphics g = CreateGraphics())
			{
				Size size = DrawingHelper.MeasureContent(g, Font, title);
				// Size is content plus insets plus 2. Example: the constructor's padding (2,2,2,2)
				// gives insets of 4, so a 40×14 measurement becomes 46 wide and 20 high.
				Height = size.Height + GetPadding().HorizontalInset() + 2;
				Width = size.Width + GetPadding().VerticalInset() + 2;
			}
		}
		Invalidate();
	}

	protected override void DrawBorder(Graphics g, Rectangle bounds)
	{
		if (pressed)
		{
			// The sunken edge is drawn while pressed, even with ShowBorder false; any border
			// renderer is then drawn over it.
			DrawingHelper.DrawEdgeWithColor(g, bounds, false, BackColor);
		}
		else
		{
			// The raised frame is drawn while hovered, and never when ShowBorder is false.
			if (hovered && showBorder)
			{
				DrawingHelper.DrawEdgeWithColor(g, bounds, true, BackColor);
			}
		}
		base.DrawBorder(g, bounds);
	}

	protected override void PaintContent(Graphics g, Rectangle bounds)
	{
		g.SmoothingMode = SmoothingMode.HighQuality;
		g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
		// Custom painters replace the default text and image drawing completely, including the
		// disabled colour and the pressed offset.
		if (customPaint != null)
		{
			customPaint(g, bounds);
		}
		else
		{
			Color color = ForeColor;
			if (!Enabled)
			{
				color = SystemColors.GrayText;
			}
			using (Brush brush = new SolidBrush(color))
			{
				// Shrinking by one pixel keeps the drawing inside the area, and while pressed the
				// offset moves it one pixel down-right.
				bounds.Width -= 1;
				bounds.Height -= 1;
				if (pressed)
				{
					bounds.Offset(1, 1);
				}
				ChartTitle title = new ChartTitle(Text, image);
				DrawingHelper.DrawContent(g, bounds, Font, brush, title);
			}
		}
	}

	protected override void OnMouseEnter(EventArgs e)
	{
		hovered = true;
		Invalidate();
		base.OnMouseEnter(e);
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		hovered = false;
		Invalidate();
		base.OnMouseLeave(e);
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		pressed = true;
		Invalidate();
		base.OnMouseDown(e);
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		pressed = false;
		Invalidate();
		base.OnMouseUp(e);
	}
}
