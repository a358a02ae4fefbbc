/*
 * Lays out LayoutElement cells in a grid with row and column spans. Callers build it row by row
 * with AddRow then AddCell, which tracks coverage from earlier row spans in the shared TableColumn
 * list. Measure turns content sizes into natural column widths and heights and the table totals;
 * Arrange turns those into column offsets and extents, row tops and heights, and places each
 * cell's content by its alignment; Paint fills the background and paints the cells. Arrange reads
 * the totals and column sizes that Measure sets, so Measure runs first.
 */
using System;
using System.Collections;
using System.Drawing;

public sealed class TableLayout : LayoutElement
{
	// PRIVATE MEMBERS
	private int widthPercent;
	private ArrayList rows; // ArrayList of rows
	private ArrayList columns; // ArrayList of columns
	/// <summary>
	/// Set in the constructor and cleared by the first Measure; nothing here sets it again, so
	/// later calls keep the first result.
	/// </summary>
	private bool measureNeeded;
	/// <summary>
	/// Starts at -1 so the first AddRow selects row 0; AddCell needs at least one AddRow first.
	/// </summary>
	private int currentRow;
	private int currentColumn;

	public TableLayout(Style style, int percent)
	{
		rows = new ArrayList();
		columns = new ArrayList();

		currentRow = -1;
		measureNeeded = true;

		this.SetStyle(style);
		this.widthPercent = percent;
	}

	/// <returns>Returns the width percentage.</returns>
	public int GetWidthPercent()
	{
		return this.widthPercent;
	}

	/// <summary>
	/// Sets the width percentage.
	/// </summary>
	public void SetWidthPercent(int percent)
	{
		this.widthPercent = percent;
	}

	/// <summary>
	/// Advances to the next row, creating it only if it does not exist yet, and restarts column
	/// placement at 0.
	/// </summary>
	public void AddRow()
	{
		currentRow++;

		if (rows.Count < currentRow + 1)
			rows.Add(new TableLayout.TableRow());

		currentColumn = 0;
	}

	public TableLayout.TableCell AddCell(LayoutElement content, Style style, int rowSpan, int columnSpan, int percent, int minHeight)
	{
		// skip the columns that are still covered by cells of the rows above
		while (currentColumn < columns.Count)
		{
			TableLayout.TableColumn column = (TableLayout.TableColumn) columns[currentColumn];

			if (column.PendingSpan == 0)
				break;

			// Each skip uses up one row of coverage: a cell with rowSpan 3 at column 0 sets
			// PendingSpan to 2, so the next two rows each skip column 0 once.
			column.PendingSpan--;
			currentColumn++;
		}

		TableLayout.TableCell cell = new TableLayout.TableCell();
		cell.Content = content;
		cell.SetStyle(style);
		cell.SetParent(this);
		content.SetParent(cell);

		cell.RowSpan = rowSpan;
		cell.ColumnSpan = columnSpan;

		cell.ColumnIndex = currentColumn;

		TableLayout.TableRow row = ((TableLayout.TableRow) rows[currentRow]);
		row.Cells.Add(cell);

		// ensure that there are enough columns allocated in the table at the current position in order to fit the object
		while (currentColumn + columnSpan > columns.Count)
			columns.Add(new TableLayout.TableColumn());

		if (rowSpan > 1)
		{
			for (int index = 0; index < columnSpan; index ++)
			{
				TableLayout.TableColumn column = (TableLayout.TableColumn) columns[currentColumn + index];
				// Covered columns stay marked for the following rowSpan - 1 rows.
				column.PendingSpan = rowSpan - 1;
			}
		}

		currentColumn += columnSpan;

		// Percent and minimum height are kept on the last column the cell spans, taking the
		// largest value any cell asked for.
		TableLayout.TableColumn last = (TableLayout.TableColumn) columns[currentColumn - 1];
		last.WidthPercent = Math.Max(last.WidthPercent, percent);
		last.MinHeight = Math.Max(last.MinHeight, minHeight);

		return cell;
	}

	public override void Measure(Graphics g)
	{
		if (measureNeeded)
		{
			TableLayout.TableColumn column = null;

			foreach (TableLayout.TableRow row in rows)
			{
				foreach (TableLayout.TableCell cell in row.Cells)
				{
					cell.Content.Measure(g);

					int span = cell.ColumnSpan;

					column = ((TableLayout.TableColumn) columns[cell.ColumnIndex]);

					if (span == 1)
					{
						// A single-column cell grows its column to fit both its width and its
						// height.
						column.Width = Math.Max(column.Width, cell.Content.GetTotalWidth());
						column.Height = Math.Max(column.Height, cell.Content.GetTotalHeight());
					}
					else
					{
						int width = 0;
						int height = 0;

						for (int index = cell.ColumnIndex; index < cell.ColumnIndex + span; index ++)
						{
							TableLayout.TableColumn spanned = ((TableLayout.TableColumn) columns[index]);

							width += spanned.Width;
							height += spanned.Height;
						}

						// A spanning cell larger than its columns together splits the shortfall
						// evenly with integer division: content 100 wide over columns of 30 and 40
						// adds 15 to each, giving 45 and 55, and a remainder of 1 is dropped.
						int extraWidth = cell.Content.GetTotalWidth() - width;
						int extraHeight = cell.Content.GetTotalHeight() - height;

						if (extraWidth > 0 || extraHeight > 0)
						{
							// When only one extent is short, the other extra is negative and adds
							// nothing.
							int widthShare = Math.Max(extraWidth, 0) / span;
							int heightShare = Math.Max(extraHeight, 0) / span;

							for (int index = cell.ColumnIndex; index < cell.ColumnIndex + span; index ++)
							{
								TableLayout.TableColumn spanned = ((TableLayout.TableColumn) columns[index]);

								spanned.Width += widthShare;
								spanned.Height += heightShare;
							}
						}
					}
				}
			}

			// Totals are margin, then per column distance + two paddings + two borders + its size,
			// then distance and margin; with one column of width 50, margin 2, distance 1, padding
			// 3 and border 1 the width is 64. Heights are summed across columns the same way.
			this.SetTotalWidth(this.GetMargin());
			this.SetTotalHeight(this.GetMargin());

			foreach (TableLayout.TableColumn each in columns)
			{
				// MinHeight from AddCell raises the column's height before it is summed.
				each.Height = Math.Max(each.Height, each.MinHeight);

				this.SetTotalWidth(this.GetTotalWidth() + this.GetDistance());
				this.SetTotalHeight(this.GetTotalHeight() + this.GetDistance());
				this.SetTotalWidth(this.GetTotalWidth() + this.GetCellPadding() * 2);
				this.SetTotalHeight(this.GetTotalHeight() + this.GetCellPadding() * 2);
				this.SetTotalWidth(this.GetTotalWidth() + this.GetBorderWidth() * 2);
				this.SetTotalHeight(this.GetTotalHeight() + this.GetBorderWidth() * 2);
				this.SetTotalWidth(this.GetTotalWidth() + each.Width);
				this.SetTotalHeight(this.GetTotalHeight() + each.Height);
			}

			this.SetTotalWidth(this.GetTotalWidth() + this.GetDistance());
			this.SetTotalHeight(this.GetTotalHeight() + this.GetDistance());
			this.SetTotalWidth(this.GetTotalWidth() + this.GetMargin());
			this.SetTotalHeight(this.GetTotalHeight() + this.GetMargin());

			this.measureNeeded = false;
		}
	}

	public override void Arrange(Graphics g, int available)
	{
		// Columns start after the margin and one spacing; a non-zero width percent first scales
		// the space, so 80 percent of 500 leaves 400.
		int position = this.GetMargin() + this.GetDistance();

		if (this.GetWidthPercent() != 0)
			available = available * this.GetWidthPercent() / 100;

		// When the measured height fits and no percent is set, extents come from column heights;
		// when the natural width is too wide, from natural widths; otherwise the spare width is
		// shared out.
		if (this.GetTotalHeight() < available && this.GetWidthPercent() == 0)
		{
			// fit by height
			foreach (TableLayout.TableColumn column in columns)
			{
				column.Extent = column.Height + this.GetBorderWidth() * 2 + this.GetCellPadding() * 2;
				column.Offset = position;
				position += column.Extent + this.GetDistance();
			}
		}
		else if (this.GetTotalWidth() > available)
		{
			foreach (TableLayout.TableColumn column in columns)
			{
				column.Extent = column.Width + this.GetBorderWidth() * 2 + this.GetCellPadding() * 2;
				column.Offset = position;
				position += column.Extent + this.GetDistance();
			}
		}
		else
		{
			int extra = available - this.GetTotalWidth();
			int totalHeight = 0;

			foreach (TableLayout.TableColumn column in columns)
				totalHeight += column.Height;

			// Spare width goes out in proportion to column heights: with 100 spare and heights 10
			// and 30, the columns gain 25 and 75.
			foreach (TableLayout.TableColumn column in columns)
				column.FlexRatio = ((float) column.Height) / ((float) totalHeight);

			// Columns with a width percent take that share of the space left after margins,
			// spacing and padding, but never less than their natural width.
			int fixedSpace = this.GetMargin() * 2 + columns.Count * (this.GetDistance() * 2 + this.GetCellPadding() * 2) + this.GetDistance();

			foreach (TableLayout.TableColumn column in columns)
			{
				if (column.WidthPercent == 0)
					column.Extent = (int) (column.Width + column.FlexRatio * extra) + this.GetBorderWidth() * 2 + this.GetCellPadding() * 2;
				else
					column.Extent = Math.Max(column.Width, (available - fixedSpace) * column.WidthPercent / 100) + this.GetBorderWidth() * 2 + this.GetCellPadding() * 2;

				column.Offset = position;
				position += column.Extent + this.GetDistance();
			}
		}

		this.SetWidth(position + this.GetMargin());

		foreach (TableLayout.TableRow row in rows)
		{
			// Heights are reset because spanning cells in earlier rows raise later rows' heights
			// during the loop below, before those rows are reached.
			row.Height = 0;
		}

		int top = this.GetMargin() + this.GetDistance();

		int rowHeight = 0;
		int cellHeight = 0;
		int rowIndex = 0;

		foreach (TableLayout.TableRow row in rows)
		{
			rowHeight = row.Height;

			foreach (TableLayout.TableCell cell in row.Cells)
			{
				TableLayout.TableColumn column = ((TableLayout.TableColumn) columns[cell.ColumnIndex]);
				cell.SetWidth(column.Extent);

				// calculate the cell width over the spanned columns
				if (cell.ColumnSpan > 1)
				{
					// A spanning cell covers its columns' extents plus the spacing between them:
					// extents 50 and 60 with distance 4 give 114.
					cell.SetWidth((cell.ColumnSpan - 1) * this.GetDistance());

					for (int index = cell.ColumnIndex; index < cell.ColumnIndex + cell.ColumnSpan; index ++)
						cell.SetWidth(cell.GetWidth() + ((TableLayout.TableColumn) columns[index]).Extent);
				}

				cell.Content.Arrange(g, cell.GetWidth() - this.GetBorderWidth() * 2 - this.GetCellPadding() * 2);

				cellHeight = cell.Content.GetHeight() + this.GetBorderWidth() * 2 + this.GetCellPadding() * 2;

				if (cell.RowSpan > 1)
				{
					// A row-spanning cell's height is split evenly over its rows, so 90 over 3
					// rows needs 30 in each; each spanned row must already exist.
					int share = cellHeight / cell.RowSpan;

					rowHeight = Math.Max(rowHeight, share);

					for (int index = rowIndex + 1; index < rowIndex + cell.RowSpan; index ++)
					{
						TableLayout.TableRow spanned = ((TableLayout.TableRow) rows[index]);

						spanned.Height = Math.Max(spanned.Height, share);
					}
				}
				else
					rowHeight = Math.Max(rowHeight, cellHeight);
			}

			row.Top = top;
			row.Height = rowHeight;

			top += rowHeight + this.GetDistance();
			rowIndex ++;
		}

		this.SetHeight(top + this.GetMargin());

		rowIndex = 0;

		foreach (TableLayout.TableRow row in rows)
		{
			foreach (TableLayout.TableCell cell in row.Cells)
			{
				TableLayout.TableColumn column = ((TableLayout.TableColumn) columns[cell.ColumnIndex]);
				int height = row.Height;

				if (cell.RowSpan > 1)
				{
					// The final height of a spanning cell covers all its rows plus the spacing
					// between them.
					height = (cell.RowSpan - 1) * this.GetDistance();

					for (int index = rowIndex; index < rowIndex + cell.RowSpan; index++)
					{
						TableLayout.TableRow spanned = ((TableLayout.TableRow) rows[index]);

						height += spanned.Height;
					}
				}

				cell.SetX(column.Offset);
				cell.SetY(row.Top);
				cell.SetHeight(height);

				if (cell.Content != null)
				{
					// adjust child component position
					cell.Content.SetY(this.GetBorderWidth() + this.GetCellPadding());

					int innerHeight = cell.GetHeight() - this.GetBorderWidth() * 2 - this.GetCellPadding() * 2;

					// Content positions are relative to the cell, starting inside border and
					// padding; CENTER adds half the leftover height and RIGHT adds all of it,
					// placing the content at the bottom.
					switch (cell.Content.GetVerticalAlignment())
					{
						case Alignment2.CENTER:
							cell.Content.SetY(cell.Content.GetY() + (innerHeight - cell.Content.GetHeight()) / 2);
							break;
						case Alignment2.RIGHT:
							cell.Content.SetY(cell.Content.GetY() + (innerHeight - cell.Content.GetHeight()));
							break;
					}

					// adjust child component position
					cell.Content.SetX(this.GetBorderWidth() + this.GetCellPadding());

					int innerWidth = cell.GetWidth() - this.GetBorderWidth() * 2 - this.GetCellPadding() * 2;

					// Horizontal placement works the same way using the inner width.
					switch (cell.Content.GetHorizontalAlignment())
					{
						case Alignment2.CENTER:
							cell.Content.SetX(cell.Content.GetX() + (innerWidth - cell.Content.GetWidth()) / 2);
							break;
						case Alignment2.RIGHT:
							cell.Content.SetX(cell.Content.GetX() + (innerWidth - cell.Content.GetWidth()));
							break;
					}
				}
			}

			rowIndex++;
		}
	}

	/// <summary>
	/// Fills the table's own rectangle, then paints every cell offset by the table's position
	/// within its parent.
	/// </summary>
	public override void Paint(Graphics g, int x, int y)
	{
		g.FillRectangle(GetBackgroundBrush(), GetX() + x, GetY() + y, GetWidth(), GetHeight());

		foreach (TableLayout.TableRow row in rows)
			foreach (TableLayout.TableCell cell in row.Cells)
				cell.Paint(g, GetX() + x, GetY() + y);
	}

	/// <summary>
	/// ColumnIndex is the first column the cell occupies, set by AddCell.
	/// </summary>
	public sealed class TableCell : LayoutElement
	{
		public int RowSpan;
		public int ColumnSpan;
		public LayoutElement Content;
		public int ColumnIndex;
	}

	public sealed class TableRow
	{
		public ArrayList Cells;
		public int Top;
		public int Height;

		public TableRow()
		{
			Cells = new ArrayList();
		}
	}

	/// <summary>
	/// Width and Height are natural sizes from Measure, Offset and Extent the position and full
	/// width from Arrange, and PendingSpan the rows still covered by a row span above.
	/// </summary>
	public sealed class TableColumn
	{
		public int Width;
		public int Height;
		public int Offset;
		public int Extent;
		public float FlexRatio;
		public int PendingSpan;
		public int WidthPercent;
		public int MinHeight;
	}
}
