/*
 * Border renderer that draws a one-pixel rectangle and reports its padding, so BorderedControl
 * keeps the content inside the outline.
 */
using System.Drawing;

public class OutlineDecorator : IBorderRenderer
{
	protected Insets padding;

	protected Color outlineColor;

	public OutlineDecorator()
	{
		padding = new Insets(1, 1, 1, 1);
		outlineColor = SystemColors.ControlDark;
	}

	public OutlineDecorator(int top, int left, int right, int bottom)
	{
		padding = new Insets(top, left, right, bottom);
	}

	public Color OutlineColor()
	{
		return outlineColor;
	}

	public void SetOutlineColor(Color color)
	{
		outlineColor = color;
	}

	public virtual void DrawOutline(Graphics g, Rectangle bounds)
	{
		// GDI+ DrawRectangle covers width+1 by height+1 pixels, so shrinking by one keeps the
		// right and bottom lines inside the bounds.
		bounds.Width -= 1;
		bounds.Height -= 1;
		g.DrawRectangle(new Pen(outlineColor), bounds);
	}

	public virtual Insets Padding()
	{
		return padding;
	}
}
