/*
 * Draws a drop-down list whose rows are split into coloured cells that span columns of a
 * ColumnModel. Each list item's group number indexes rows. RefreshLayout places every cell from
 * its first and last column, and PaintItem then fills and outlines it. The drop-down hooks are
 * overridden so nothing opens or closes and IsDropDownOpen reports true. Row and Cell hold the
 * per-row data, and Row offers read-only views over its lists.
 */
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

public partial class TimelineGrid: DropDownListControl {

	protected		ColumnModel		timeScale;
	protected		ArrayList		rows;

	public TimelineGrid() : base(){
		timeScale = new ColumnModel();
		rows = new ArrayList();
	}

	public ColumnModel GetTimeScale() {
		return timeScale;
	}

	public void SetTimeScale(ColumnModel column) {
		timeScale = column;
	}

	public ArrayList GetRows() {
		return rows;
	}

	protected override void PaintItem(Graphics graphics, ItemListControl.ListItem item) {

		if (item.IsSelected())
			graphics.FillRectangle(SystemBrushes.Highlight, item.GetBounds());
		Pen borders = new Pen(SystemColors.Control);
		graphics.DrawLine(borders, item.GetBounds().Left, item.GetBounds().Bottom - 1,
			item.GetBounds().Right, item.GetBounds().Bottom - 1);
		// The item's group is the index into rows, so rows must hold an entry for every group that
		// is shown.
		Row thisRow = (Row)rows[item.GetGroup()];
		int currentLeft = 0;
		foreach (Cell thisCell in thisRow.GetCells()) {
			if (!item.IsSelected())
				graphics.FillRectangle(new SolidBrush(thisCell.GetColor()), currentLeft,
					item.GetBounds().Y, (thisCell.GetBounds().Right - currentLeft),
					item.GetBounds().Height - 1);
			graphics.DrawLine(borders, thisCell.GetBounds().Right, item.GetBounds().Top,
				thisCell.GetBounds().Right, item.GetBounds().Bottom - 1);
			// Each fill runs from currentLeft to the cell's right edge, and the separator is drawn
			// on that edge, so the next fill starts one pixel past it. Cells ending at 49 and 99
			// fill pixels 0-48 and 50-98.
			currentLeft = thisCell.GetBounds().Right + 1;
		}
		Pen innerPen = new Pen(Color.White);
		Pen outerPen = new Pen(Color.Black);
		if ((item == currentItem) && hasFocus) {
			Rectangle focusRectangle;
			// With no sub-items the whole row is outlined. Otherwise only the active sub-item is
			// outlined; its bounds are relative to the item, so they are shifted by the item's
			// origin.
			if (GetSubItemCount(item.GetGroup()) == 0) {
				focusRectangle = item.GetBounds();
				focusRectangle.Height -= 2;
				focusRectangle.Width -= 1;
				graphics.DrawRectangle(outerPen, focusRectangle);
				focusRectangle.Inflate(-1, -1);
				graphics.DrawRectangle(innerPen, focusRectangle);
			} else if (activeSubItem != null) {
				focusRectangle = activeSubItem.GetBounds();
				focusRectangle.Offset(item.GetBounds().X, item.GetBounds().Y);
				focusRectangle.Height -= 1;
				focusRectangle.Width -= 1;
				graphics.DrawRectangle(outerPen, focusRectangle);
				focusRectangle.Inflate(-1, -1);
				graphics.DrawRectangle(innerPen, focusRectangle);
			}
		}
	}

	public override int GetSubItemCount(int rowndex) {
		Row thisRow = (Row)rows[rowndex];
		return thisRow.GetSubItems().Count();
	}

	public override DropDownListControl.SubItem GetSubItem(int rowndex, int columndex) {
		Row thisRow = (Row)rows[rowndex];
		if (thisRow.GetSubItems().Count() == 0)
			return null;
		// A column index out of range throws from the ArrayList indexer; only a row with no
		// sub-items returns null.
		return thisRow.GetSubItems().GetAt(columndex);
	}

	public override void RefreshLayout() {
		base.RefreshLayout();

		if (timeScale != null) {
			// The scale's own layout runs first so that the column bounds read below are current.
			timeScale.RefreshLayout();
			// Calculate column width
			Width = timeScale.GetTotalWidth();
			foreach (Row thisRow in rows) {
				foreach (Cell thisCell in thisRow.GetCells()) {
					// The width spans from the first column to the last, minus one pixel for the
					// separator, so a first X of 100 and a last right edge of 250 give 149. Y is 0
					// because the bounds are relative to the item.
					thisCell.SetBounds(new Rectangle(
						timeScale.GetColumns().GetAt(thisCell.GetFirstColumn()).GetBounds().X,
						0,
						timeScale.GetColumns().GetAt(thisCell.GetLastColumn()).GetBounds().Right -
						timeScale.GetColumns().GetAt(thisCell.GetFirstColumn()).GetBounds().X - 1,
						MeasureItemHeight(thisRow.GetIndex())));
					if (thisCell.GetSubItem() != null) {
						Rectangle tmpRectangle = thisCell.GetBounds();
						// The sub-item is one pixel shorter than its cell, matching the Bottom - 1
						// border line that PaintItem draws when cell and item heights are equal.
						tmpRectangle.Height -= 1;
						thisCell.GetSubItem().SetBounds(tmpRectangle);
					}
				}
			}
			// An open editor is moved to follow its sub-item; activeSubItem must be set whenever
			// dropped is true.
			if (dropped) {
				Rectangle dropRectangle = activeSubItem.GetBounds();
				dropRectangle.Offset(GetCurrentItem().GetBounds().X, GetCurrentItem().GetBounds().Y);
				dropDownControl.Bounds = dropRectangle;
			}
		}
	}

	public override void SetDropped(bool activate) {
	}

	public override bool IsDropDownOpen() {
		return true;
	}

	public override void OpenDropDown() {
	}

	public sealed partial class Row {

		private		int			FmIndex;
		private		int			FmDuration;
		private		ArrayList	FmCells;
		private		CellsView	FmCellsView;
		private		ArrayList	FmItems;
		private		ItemsView	FmItemsView;
		private		int			FmCurrent;

		public Row(int index, int duration) {
			FmIndex = index;
			FmDuration = duration;
			FmCells = new ArrayList();
			// The views keep a reference to this row, so they reflect any later changes to its
			// lists.
			FmCellsView = new CellsView(this);
			FmItems = new ArrayList();
			FmItemsView = new ItemsView(this);
			FmCurrent = 0;
		}

		public sealed class CellsView : IEnumerable {

			private		Row		FmRow;

			public CellsView(Row row) {
				FmRow = row;
			}

			public IEnumerator GetEnumerator() {
				return FmRow.FmCells.GetEnumerator();
			}

			public Cell GetAt(int index) {
				return (Cell)FmRow.FmCells[index];
			}
		}

		public sealed class ItemsView : IEnumerable {

			private		Row		FmRow;

			public ItemsView(Row row) {
				FmRow = row;
			}

			public IEnumerator GetEnumerator() {
				return FmRow.FmItems.GetEnumerator();
			}

			public int Count() {
				return FmRow.FmItems.Count;
			}

			public DropDownListControl.SubItem GetAt(int index) {
				return (DropDownListControl.SubItem)FmRow.FmItems[index];
			}
		}
	}

	public sealed partial class Cell {

		private		int			FmColumnIndex;
		private		int			FmSpan;
		private		Color		FmColor;
		private		DropDownListControl.SubItem	FmColumn;
		private		Rectangle	FmDrawPosition;
		private		object		FmData;
		private		ChangeKind	FmKind;

		public Cell(int columnindex, int span, Color color, DropDownListControl.SubItem column) {
			FmColumnIndex = columnindex;
			FmSpan = span;
			FmColor = color;
			FmColumn = column;
		}

		public Cell(int columnindex, int span, ChangeKind kind, DropDownListControl.SubItem column) {
			FmColumnIndex = columnindex;
			FmSpan = span;
			FmColor = Color.White;
			FmKind = kind;
			FmColumn = column;
		}
	}
}
