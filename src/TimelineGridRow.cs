using System;
using System.Drawing;

public partial class TimelineGrid
{
	/// <summary>Whether a typed amount is empty or a number that is not negative.</summary>
	protected static bool IsValidAmount(string text)
	{
		text = text.Trim();
		if (text.Length == 0) return true;
		try
		{
			return float.Parse(text) >= 0f;
		}
		catch (FormatException)
		{
			return false;
		}
	}

	/// <summary>
	/// Writes one text into each cell of the item's row, the first cell's to the left and the
	/// others' to the right; PaintItem itself paints only the cells' backgrounds.
	/// </summary>
	protected void PaintCellTexts(Graphics graphics, ItemListControl.ListItem item, string[] texts)
	{
		Brush brush = item.IsSelected() ? SystemBrushes.HighlightText : SystemBrushes.ControlText;
		StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
		format.LineAlignment = StringAlignment.Center;
		format.Trimming = StringTrimming.EllipsisCharacter;
		int column = 0;
		foreach (Cell cell in ((Row) rows[item.GetGroup()]).GetCells())
		{
			Rectangle bounds = cell.GetBounds();
			bounds.Offset(item.GetBounds().X, item.GetBounds().Y);
			bounds.Inflate(-2, 0);
			format.Alignment = column == 0 ? StringAlignment.Near : StringAlignment.Far;
			graphics.DrawString(texts[column], Font, brush, bounds, format);
			column++;
		}
	}

	/// <summary>
	/// One row of the grid: cells placed left to right over the time scale's columns, and the
	/// editable cells among them (the row's sub-items).
	/// </summary>
	public sealed partial class Row
	{
		/// <summary>The row's index in the grid's rows, which is its list item's group.</summary>
		public int GetIndex()
		{
			return FmIndex;
		}

		public CellsView GetCells()
		{
			return FmCellsView;
		}

		public ItemsView GetSubItems()
		{
			return FmItemsView;
		}

		/// <summary>
		/// Adds a cell that covers the next span columns; a cell with a sub-item can be edited.
		/// </summary>
		public Cell AddCell(int span, ChangeKind kind, DropDownListControl.SubItem subItem)
		{
			Cell cell = new Cell(FmCurrent, span, kind, subItem);
			FmCurrent += span;
			FmCells.Add(cell);
			if (subItem != null) FmItems.Add(subItem);
			return cell;
		}
	}

	public sealed partial class Cell
	{
		public Color GetColor()
		{
			return FmColor;
		}

		public Rectangle GetBounds()
		{
			return FmDrawPosition;
		}

		public void SetBounds(Rectangle value)
		{
			FmDrawPosition = value;
		}

		public int GetFirstColumn()
		{
			return FmColumnIndex;
		}

		public int GetLastColumn()
		{
			return FmColumnIndex + FmSpan - 1;
		}

		/// <summary>The editable part of the cell, or null for a cell that is only shown.</summary>
		public DropDownListControl.SubItem GetSubItem()
		{
			return FmColumn;
		}

		public object GetTag()
		{
			return FmData;
		}

		public void SetTag(object value)
		{
			FmData = value;
		}
	}
}
