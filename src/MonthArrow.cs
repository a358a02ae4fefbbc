/*
 * An ImageLabel that draws an arrow in the set direction, right by default, instead of text or an
 * image.
 */
using System.Drawing;
using System.Windows.Forms;

public sealed class MonthArrow : ImageLabel
{
	private ArrowDirection direction;

	public MonthArrow()
	{
		direction = ArrowDirection.Right;
	}

	public ArrowDirection Direction()
	{
		return direction;
	}

	public void SetDirection(ArrowDirection value)
	{
		direction = value;
		Invalidate();
	}

	protected override void PaintContent(Graphics g, Rectangle bounds)
	{
		g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
		g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
		bounds.Width -= 1;
		bounds.Height -= 1;
		// Like ImageLabel, the arrow moves one pixel down-right while pressed.
		if (IsPressed())
		{
			bounds.Offset(1, 1);
		}
		DrawingHelper.DrawArrow(g, bounds, new SolidBrush(ForeColor), direction);
	}
}
