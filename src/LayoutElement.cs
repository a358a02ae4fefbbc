using System.Collections;
using System.Drawing;

/// <summary>
/// A box of an HTML-like layout (TableLayout, its cells, TextBlock). Measure sets TotalWidth to
/// the least width the content needs and TotalHeight to the width it would like (it is a width
/// too, as TableLayout reads it); Arrange, given the width to fill, sets Width and Height; Paint
/// draws at X, Y inside its parent. Unset style values come from the parent's style, then from
/// the StyleKey's default.
/// </summary>
public class LayoutElement
{
	private Style style;
	private LayoutElement parent;
	private ArrayList children = new ArrayList();
	private int x;
	private int y;
	private int width;
	private int height;
	private int totalWidth;
	private int totalHeight;

	public virtual void Measure(Graphics g)
	{
		foreach (LayoutElement child in children)
			child.Measure(g);
	}

	public virtual void Arrange(Graphics g, int available)
	{
		foreach (LayoutElement child in children)
			child.Arrange(g, available);
	}

	/// <summary>
	/// Fills the background, draws the border and paints the elements inside this one, at the
	/// offset given by the parent.
	/// </summary>
	public virtual void Paint(Graphics g, int x, int y)
	{
		Rectangle bounds = new Rectangle(GetX() + x, GetY() + y, GetWidth(), GetHeight());
		g.FillRectangle(GetBackgroundBrush(), bounds);
		if (GetBorderWidth() > 0)
		{
			Pen pen = new Pen(GetBrush(), GetBorderWidth());
			pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			g.DrawRectangle(pen, bounds);
		}
		foreach (LayoutElement child in children)
			child.Paint(g, bounds.X, bounds.Y);
	}

	public Style GetStyle() { return style; }
	public void SetStyle(Style value) { style = value; }

	/// <summary>The element joins its parent's content, which the parent measures and paints.</summary>
	public void SetParent(LayoutElement value)
	{
		if (parent != null) parent.children.Remove(this);
		parent = value;
		if (parent != null) parent.children.Add(this);
	}

	public int GetX() { return x; }
	public void SetX(int value) { x = value; }
	public int GetY() { return y; }
	public void SetY(int value) { y = value; }
	public int GetWidth() { return width; }
	public void SetWidth(int value) { width = value; }
	public int GetHeight() { return height; }
	public void SetHeight(int value) { height = value; }
	public int GetTotalWidth() { return totalWidth; }
	public void SetTotalWidth(int value) { totalWidth = value; }
	public int GetTotalHeight() { return totalHeight; }
	public void SetTotalHeight(int value) { totalHeight = value; }

	public object ResolveValue(StyleKey key)
	{
		object value = null;
		if (style != null) value = style.GetValue(key);
		if (value == null && parent != null) value = parent.ResolveValue(key);
		if (value == null) value = key.Value();
		return value;
	}

	public Font GetFont() { return (Font)ResolveValue(StyleKey.FontKey); }
	public Brush GetBrush() { return (Brush)ResolveValue(StyleKey.ForeBrushKey); }
	public Brush GetBackgroundBrush() { return (Brush)ResolveValue(StyleKey.BackBrushKey); }
	public Alignment2 GetHorizontalAlignment() { return (Alignment2)ResolveValue(StyleKey.AlignmentKey); }
	public Alignment2 GetVerticalAlignment() { return (Alignment2)ResolveValue(StyleKey.LineAlignmentKey); }

	/// <summary>The room around a table's cells: the style's indent.</summary>
	public int GetMargin() { return (int)ResolveValue(StyleKey.IndentKey); }
	/// <summary>The room between cells: the style's spacing.</summary>
	public int GetDistance() { return (int)ResolveValue(StyleKey.SpacingKey); }
	/// <summary>The room between a cell's border and its content: the style's spacing.</summary>
	public int GetCellPadding() { return (int)ResolveValue(StyleKey.SpacingKey); }
	/// <summary>The width of the cell borders: the style's level.</summary>
	public int GetBorderWidth() { return (int)ResolveValue(StyleKey.LevelKey); }
}
