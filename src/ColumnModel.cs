using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The header strip of a TimelineGrid: one header cell per column, side by side. Its columns give
/// the grid's cells their x positions and widths. A column marked resizable is widened or narrowed
/// by dragging its right edge; the repaint handlers then lay the grid out again.
/// </summary>
public class ColumnModel : BorderedControl
{
	private ColumnCollection columns;
	private ScrollablePanel scroller;
	private PaintHandler repaint;
	private ColumnSpec resizing;
	private int dragStart;
	private int widthAtDragStart;

	public ColumnModel()
	{
		columns = new ColumnCollection(this);
		Height = Font.Height + 6;
	}

	public ColumnCollection GetColumns()
	{
		return columns;
	}

	public void SetScroller(ScrollablePanel value)
	{
		scroller = value;
	}

	public void AddRepaintHandler(PaintHandler handler)
	{
		repaint = (PaintHandler)Delegate.Combine(repaint, handler);
	}

	/// <summary>The right edge of the last column.</summary>
	public int GetTotalWidth()
	{
		int total = GetPadding().Left();
		foreach (ColumnSpec column in columns)
			total += column.Width;
		return total;
	}

	/// <summary>
	/// Places the columns left to right and numbers them; the strip is as wide as its columns, or
	/// as the scroller's view when that is wider.
	/// </summary>
	public override void RefreshLayout()
	{
		int left = GetPadding().Left();
		int index = 0;
		foreach (ColumnSpec column in columns)
		{
			column.id = index++;
			column.bounds = new Rectangle(left, 0, column.Width, Height);
			left += column.Width;
		}
		int width = left;
		if (scroller != null) width = Math.Max(width, scroller.GetViewportSize().Width);
		if (Width != width) Width = width;
		Invalidate();
	}

	protected override void PaintContent(Graphics g, Rectangle bounds)
	{
		foreach (ColumnSpec column in columns)
		{
			DrawingHelper.DrawEdge3D(g, column.bounds, true);
			Rectangle zone = column.bounds;
			zone.Inflate(-3, -1);
			DrawingHelper.DrawContent(g, zone, Font, SystemBrushes.ControlText, column.title);
		}
	}

	private ColumnSpec EdgeAt(int x)
	{
		foreach (ColumnSpec column in columns)
		{
			if (column.resizable && Math.Abs(column.bounds.Right - x) <= 3) return column;
		}
		return null;
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		resizing = EdgeAt(e.X);
		if (resizing != null)
		{
			dragStart = e.X;
			widthAtDragStart = resizing.Width;
		}
		base.OnMouseDown(e);
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		if (resizing != null)
		{
			resizing.Width = Math.Max(8, widthAtDragStart + e.X - dragStart);
			RefreshLayout();
			if (repaint != null) repaint();
		}
		Cursor = (resizing != null || EdgeAt(e.X) != null) ? Cursors.VSplit : Cursors.Default;
		base.OnMouseMove(e);
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		resizing = null;
		base.OnMouseUp(e);
	}

	/// <summary>The columns in order; adding or clearing lays the strip out again.</summary>
	public sealed class ColumnCollection : IEnumerable
	{
		private ColumnModel owner;
		private ArrayList items = new ArrayList();

		public ColumnCollection(ColumnModel owner)
		{
			this.owner = owner;
		}

		public void AddColumn(ColumnSpec column)
		{
			items.Add(column);
			owner.RefreshLayout();
		}

		public void Clear()
		{
			items.Clear();
			owner.RefreshLayout();
		}

		public int Count()
		{
			return items.Count;
		}

		public ColumnSpec GetAt(int index)
		{
			return (ColumnSpec)items[index];
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	/// <summary>
	/// One column: its header, its width, whether the user may resize it, and a tag for the
	/// caller. Its id is its position among the columns.
	/// </summary>
	public sealed class ColumnSpec
	{
		public int Width;
		internal ChartTitle title;
		internal bool resizable;
		internal int id;
		internal Rectangle bounds;
		private object tag;

		public ColumnSpec(ChartTitle title, int width, bool resizable)
		{
			this.title = title;
			Width = width;
			this.resizable = resizable;
		}

		public ColumnSpec(string text, int width, bool resizable) : this(new ChartTitle(text), width, resizable)
		{
		}

		public int GetId()
		{
			return id;
		}

		public Rectangle GetBounds()
		{
			return bounds;
		}

		public object GetTag()
		{
			return tag;
		}

		public void SetTag(object value)
		{
			tag = value;
		}
	}
}
