/*
 * Draws and navigates a six-week month grid. Layout splits the client area into Cell records: an
 * optional header band with day names, an optional week number column and 42 day cells. Painting
 * walks those cells and hands each one to a dayPainting handler if one is attached, or to
 * DrawDefaultCell otherwise. The selected date drives the rest: SetSelectedDate moves the month
 * and grid start, repaints either the whole grid or just the old and new day cells, and raises
 * navigated and dateSelected. Mouse clicks and the arrow, Page, Space and Return keys change or
 * activate the selection.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

public class MonthGrid:BorderedControl
{
	public MonthGrid()
	{
		Cells=new System.Collections.ArrayList ();
		Culture=CultureInfo.CurrentCulture;
		DateFormat=Culture.DateTimeFormat;
		DayNames=DateFormat.DayNames;
		ShortDayNames=DateFormat.AbbreviatedDayNames;

		Spacing=2;
		// A HeaderHeight of zero means no header band; Layout and OnFontChanged both test for it.
		HeaderHeight=Font.Height+4;
		WeekNumberWidth=0;

		// Needs DayNames, ShortDayNames and HeaderHeight set first, since the size is measured
		// from the abbreviated day names.
		Size=GetPreferredSize ();
		TabStop=true;

		// SelectedDate starts as DateTime.MinValue, so this always counts as a change and sets
		// MonthStart and GridStart.
		SetSelectedDate (DateTime.Now);
	}

	/// <summary>
	/// Kind codes stored in Cell.Kind and handed to dayPainting handlers so they can tell cell
	/// types apart.
	/// </summary>
	public static int HeaderLineKind=1;
	public static int DayNameKind=2;
	public static int WeekColumnHeaderKind=3;
	public static int HeaderCornerKind=4;
	public static int WeekNumberKind=5;
	public static int BlankKind=6;
	public static int DayKind=7;

	private EventHandler navigated;
	private EventHandler dateSelected;
	private EventHandler dateActivated;
	private DayPaintHandler dayPainting;
	/// <summary>
	/// Rebuilt by Layout; cell bounds are relative to the content area.
	/// </summary>
	protected System.Collections.ArrayList Cells;
	protected DateTime MonthStart;
	/// <summary>
	/// First date shown in the top-left day cell; a day cell's date is GridStart plus its Index.
	/// </summary>
	protected DateTime GridStart;
	protected CultureInfo Culture;
	protected DateTimeFormatInfo DateFormat;
	protected int Spacing;
	protected int HeaderHeight;
	protected int WeekNumberWidth;
	protected DateTime SelectedDate;
	protected string []DayNames;
	protected string []ShortDayNames;
	protected int ShortDayNameWidth;
	protected int LongDayNameWidth;

	/// <summary>
	/// Combines the handler in a retry loop. The new delegate is stored only if navigated still
	/// holds the value read, so concurrent adds and removes are not lost. The other add and remove
	/// methods repeat this pattern.
	/// </summary>
	public void AddNavigated (EventHandler handler)
	{
		EventHandler current=navigated;

		EventHandler previous;

		do
		{
			previous=current;

			EventHandler combined=(EventHandler)Delegate.Combine (previous, handler);

			current=System.Threading.Interlocked.CompareExchange (ref navigated, combined, previous);
		}

		while (current!=previous);
	}

	public void RemoveNavigated (EventHandler handler)
	{
		EventHandler current=navigated;

		EventHandler previous;

		do
		{
			previous=current;

			EventHandler combined=(EventHandler)Delegate.Remove (previous, handler);

			current=System.Threading.Interlocked.CompareExchange (ref navigated, combined, previous);
		}

		while (current!=previous);
	}

	public void AddDateSelected (EventHandler handler)
	{
		EventHandler current=dateSelected;

		EventHandler previous;

		do
		{
			previous=current;

			EventHandler combined=(EventHandler)Delegate.Combine (previous, handler);

			current=System.Threading.Interlocked.CompareExchange (ref dateSelected, combined, previous);
		}

		while (current!=previous);
	}

	public void RemoveDateSelected (EventHandler handler)
	{
		EventHandler current=dateSelected;

		EventHandler previous;

		do
		{
			previous=current;

			EventHandler combined=(EventHandler)Delegate.Remove (previous, handler);

			current=System.Threading.Interlocked.CompareExchange (ref dateSelected, combined, previous);
		}

		while (current!=previous);
	}

	public void AddDateActivated (EventHandler handler)
	{
		EventHandler current=dateActivated;

		EventHandler previous;

		do
		{
			previous=current;

			EventHandler combined=(EventHandler)Delegate.Combine (previous, handler);

			current=System.Threading.Interlocked.CompareExchange (ref dateActivated, combined, previous);
		}

		while (current!=previous);
	}

	public void RemoveDateActivated (EventHandler handler)
	{
		EventHandler current=dateActivated;

		EventHandler previous;

		do
		{
			previous=current;

			EventHandler combined=(EventHandler)Delegate.Remove (previous, handler);

			current=System.Threading.Interlocked.CompareExchange (ref dateActivated, combined, previous);
		}

		while (current!=previous);
	}

	public void AddDayPainting (DayPaintHandler handler)
	{
		DayPaintHandler current=dayPainting;

		DayPaintHandler previous;

		do
		{
			previous=current;

			DayPaintHandler combined=(DayPaintHandler)Delegate.Combine (previous, handler);

			current=System.Threading.Interlocked.CompareExchange<DayPaintHandler> (ref dayPainting, combined, previous);
		}

		while (current!=previous);
	}

	public void RemoveDayPainting (DayPaintHandler handler)
	{
		DayPaintHandler current=dayPainting;

		DayPaintHandler previous;

		do
		{
			previous=current;

			DayPaintHandler combined=(DayPaintHandler)Delegate.Remove (previous, handler);

			current=System.Threading.Interlocked.CompareExchange<DayPaintHandler> (ref dayPainting, combined, previous);
		}

		while (current!=previous);
	}

	/// <summary>
	/// Pass zero for headerHeight or weekNumberWidth to leave out that band; the cells are rebuilt
	/// straight away.
	/// </summary>
	public void SetMetrics (int headerHeight, int weekNumberWidth, int spacing)
	{
		HeaderHeight=headerHeight;
		WeekNumberWidth=weekNumberWidth;
		Spacing=spacing;

		RefreshLayout ();
	}

	public DateTime GetMonthStart ()
	{
		return MonthStart;
	}

	public void SetMonthStart (DateTime date)
	{
		// Subtracting Day-1 days yields the 1st of the month with the same time of day; for
		// example, the 15th goes back 14 days.
		MonthStart=date.AddDays ( - date.Day+1);

		DateTime start=MonthStart;

		// Steps back to the culture's first day of week. If the 1st is a Wednesday and weeks start
		// on Monday, GridStart lands two days earlier.
		while (start.DayOfWeek!=DateFormat.FirstDayOfWeek)
			start=start.AddDays ( - 1);

		// Repaints only when the first shown date actually changes.
		if (start!=GridStart)
		{
			GridStart=start;

			Invalidate ();
		}
	}

	public DateTime GetGridStart ()
	{
		return GridStart;
	}

	public DateTime GetSelectedDate ()
	{
		return SelectedDate;
	}

	public void SetSelectedDate (DateTime date)
	{
		if (date!=SelectedDate)
		{
			DateTime previousDate=SelectedDate;

			SelectedDate=date;

			SetMonthStart (SelectedDate);

			// Changing the month changes every cell's date, so the whole grid repaints; within a
			// month only the cells for the old and new date are invalidated.
			if (previousDate.Year!=date.Year || previousDate.Month!=date.Month)
			{
				Invalidate ();

				OnNavigated ();
			}

			else
			{
				foreach (MonthGrid.Cell cell in Cells)
				{
					// Matches by exact DateTime, which works because GridStart carries the
					// selected date's time of day.
					DateTime cellDate=GridStart.AddDays (cell.Index);

					if (cellDate==previousDate || cellDate==date)
						Invalidate (cell.Bounds);
				}
			}

			OnDateSelected ();
		}
	}

	protected override void PaintContent (Graphics graphics, Rectangle bounds)
	{
		// Cell bounds are relative to the content area, so drawing is shifted by its origin. The
		// visible clip is read after the shift, so it is in the same coordinates; the shift is
		// undone at the end.
		graphics.TranslateTransform (bounds.X, bounds.Y);

		Rectangle clip=Rectangle.Round (graphics.VisibleClipBounds);

		foreach (MonthGrid.Cell cell in Cells)
		{
			if (cell.Bounds.IntersectsWith (clip))
				PaintCell (graphics, cell);
		}

		graphics.TranslateTransform ( - bounds.X, - bounds.Y);
	}

	protected virtual void PaintCell (Graphics graphics, MonthGrid.Cell cell)
	{
		// An attached handler replaces default drawing for every cell; it can still call
		// DrawDefaultCell itself.
		if (dayPainting!=null)
			dayPainting (graphics, cell.Bounds, cell.Kind, cell.Index);

		else
			DrawDefaultCell (graphics, cell);
	}

	public void DrawDefaultCell (Graphics graphics, MonthGrid.Cell cell)
	{
		StringFormat format=new StringFormat (StringFormat.GenericTypographic);

		format.FormatFlags=StringFormatFlags.NoWrap;
		format.Trimming=StringTrimming.None;

		format.Alignment=StringAlignment.Center;
		format.LineAlignment=StringAlignment.Center;

		string text=string.Empty;
		Brush brush=SystemBrushes.ControlText;

		// Only header lines, day names and days get default drawing; week number cells, the week
		// column header and the corner stay blank unless a handler draws them.
		if (cell.Kind==HeaderLineKind)
		{
			Rectangle bounds=cell.Bounds;

			graphics.DrawLine (SystemPens.ControlText, bounds.Left, bounds.Bottom, bounds.Right - 1, bounds.Bottom);
		}

		else if (cell.Kind==DayNameKind)
		{
			// Picks the longest form that fits: the full name, then the abbreviation, then the
			// abbreviation's first letter.
			if (cell.Bounds.Width>=LongDayNameWidth)
				text=DayNames[cell.Index];

			else if (cell.Bounds.Width>=ShortDayNameWidth)
				text=ShortDayNames[cell.Index];

			else
				text=ShortDayNames[cell.Index].Substring (0, 1);

			brush=SystemBrushes.Highlight;

			graphics.DrawString (text, Font, brush, cell.Bounds, format);
		}

		else if (cell.Kind==DayKind)
		{
			DateTime date=GridStart.AddDays (cell.Index);
			int day=date.Day;

			// Equality includes the time of day, which matches because day dates are built from
			// GridStart.
			if (date==SelectedDate)
				graphics.FillEllipse (SystemBrushes.Highlight, cell.Bounds);

			// Days from neighbouring months are greyed; the highlight colour below overrides that
			// for the selected day.
			if (date.Month!=GetMonthStart ().Month)
				brush=new SolidBrush (SystemColors.GrayText);

			if (date==SelectedDate)
				brush=SystemBrushes.HighlightText;

			text=string.Format ("{0}", day);

			graphics.DrawString (text, Font, brush, cell.Bounds, format);

			if (date==SelectedDate && hasFocus)
				ControlPaint.DrawFocusRectangle (graphics, cell.Bounds);
		}
	}

	public override void RefreshLayout ()
	{
		Layout (ClientSize.Width, ClientSize.Height);

		Invalidate ();
	}

	public void Layout (int width, int height)
	{
		LongDayNameWidth=MeasureMaxWidth (DayNames, Font);
		ShortDayNameWidth=MeasureMaxWidth (ShortDayNames, Font);

		Cells.Clear ();

		const int columns=7;
		const int rows=6;

		// There is one more Spacing gap than there are columns or rows. For example, width 200
		// with Spacing 2 leaves 184, which gives seven cells 26 wide and leaves the remainder
		// unused.
		int cellAreaWidth=width - (columns + 1)*Spacing;
		int cellAreaHeight=height - (rows + 1)*Spacing;

		if (HeaderHeight!=0)
			cellAreaHeight -= Spacing + HeaderHeight;

		if (WeekNumberWidth!=0)
			cellAreaWidth -= Spacing + WeekNumberWidth;

		int cellWidth=cellAreaWidth/columns;
		int cellHeight=cellAreaHeight/rows;
		int y=0;
		int x=0;
		// DayOfWeek values run from Sunday 0 to Saturday 6, the same order as DayNames; the header
		// starts at the culture's first day and wraps after 6.
		int dayOfWeek=(int)DateFormat.FirstDayOfWeek;

		if (HeaderHeight!=0)
		{
			Rectangle bounds=new Rectangle (Spacing, Spacing, width - Spacing*2, HeaderHeight);
			Cells.Add (new Cell (bounds, MonthGrid.HeaderLineKind, 0));
			y+=Spacing;
			x=0;

			if (WeekNumberWidth!=0)
			{
				bounds = new Rectangle (bounds.Right - Spacing - WeekNumberWidth, Spacing + HeaderHeight + Spacing, WeekNumberWidth, height - Spacing * 3 - HeaderHeight);
				Cells.Add (new Cell (bounds, WeekColumnHeaderKind, 0));

				bounds=new Rectangle (bounds.Right - Spacing - WeekNumberWidth, Spacing, WeekNumberWidth, HeaderHeight);
				Cells.Add (new Cell (bounds, HeaderCornerKind, 0));
			}

			for (int column=0; column<columns; column++)
			{
				x+=Spacing;

				bounds=new Rectangle (x, y, cellWidth, HeaderHeight);
				Cells.Add (new Cell (bounds, MonthGrid.DayNameKind, dayOfWeek));

				x+=cellWidth;
				dayOfWeek++;

				if (dayOfWeek==7)
					dayOfWeek=0;
			}

			y+=HeaderHeight;
		}

		x=width-Spacing-WeekNumberWidth;

		if (WeekNumberWidth!=0)
		{
			for (int row=0; row<rows; row++)
			{
				y+=Spacing;

				Rectangle bounds=new Rectangle (x, y, WeekNumberWidth, cellHeight);
				// Index is the offset of the row's first day from GridStart, so a handler can work
				// out that row's week.
				Cells.Add (new Cell (bounds, WeekNumberKind, row*7));

				y+=cellHeight;
			}
		}

		// Day cells start below the header band, regardless of where the week column loop left y.
		if (HeaderHeight!=0)
			y = Spacing + HeaderHeight;
		else
			y = 0;

		x=0;
		int index=0;

		for (int row=0; row<rows; row++)
		{
			y+=Spacing;
			x=0;

			for (int column=0; column<columns; column++)
			{
				x+=Spacing;

				Rectangle bounds=new Rectangle (x, y, cellWidth, cellHeight);
				// Index counts 0 to 41, left to right and top to bottom, as the day offset from
				// GridStart.
				Cells.Add (new Cell (bounds, DayKind, index));

				index++;
				x+=cellWidth;
			}

			y+=cellHeight;
		}
	}

	public Size GetPreferredSize()
	{
		int maxWidth = MeasureMaxWidth(ShortDayNames, Font);
		// 16 pixels of slack plus seven abbreviated day names in width; the height allows six rows
		// of font height plus the header.
		int width = 16 + maxWidth * 7 + GetPadding().VerticalInset();
		int height = 16 + Font.Height * 6 + HeaderHeight + GetPadding().HorizontalInset();
		return new Size(width, height);
	}

	protected int MeasureMaxWidth(string[] texts, Font font)
	{
		StringFormat format = new StringFormat(StringFormat.GenericTypographic)
		{
			Trimming = StringTrimming.None,
			Alignment = StringAlignment.Center,
			LineAlignment = StringAlignment.Center
		};
		int maxWidth = 0;
		using (Graphics graphics = CreateGraphics())
		{
			for (int index = 0; index < texts.Length; index++)
			{
				// A layout width of 0 sets no wrapping limit; widths are rounded up so the widest
				// name is never cut.
				SizeF size = graphics.MeasureString(texts[index], font, 0, format);
				if (System.Math.Ceiling(size.Width) > maxWidth)
					maxWidth = (int)System.Math.Ceiling(size.Width);
			}
		}
		return maxWidth;
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		Cell cell = HitTest(e.X, e.Y);
		if (cell != null)
		{
			// A click both selects and activates; clicks outside day cells are ignored.
			DateTime date = GridStart.AddDays(cell.Index);
			SetSelectedDate(date);
			OnDateSelected();
			OnDateActivated();
		}
	}

	protected override bool IsInputKey(Keys keyData)
	{
		// Every key except Tab is claimed as input, so the arrow and Page keys reach OnKeyDown
		// while Tab still moves focus.
		if ((keyData & Keys.KeyCode) == Keys.Tab)
			return false;
		return true;
	}

	protected override bool IsInputChar(char charCode)
	{
		return true;
	}

	public void ProcessKeyDown(KeyEventArgs e)
	{
		OnKeyDown(e);
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		// Up and Down move a week and Left and Right move a day. PageDown and PageUp (Next and
		// Prior) move a month, or a year with Ctrl or Shift.
		if (e.KeyCode == Keys.Up)
			SetSelectedDate(SelectedDate.AddDays(-7));
		else
		{
			if (e.KeyCode == Keys.Down)
				SetSelectedDate(SelectedDate.AddDays(7));
			else
			{
				if (e.KeyCode == Keys.Left)
					SetSelectedDate(SelectedDate.AddDays(-1));
				else
				{
					if (e.KeyCode == Keys.Right)
						SetSelectedDate(SelectedDate.AddDays(1));
					else
					{
						if (e.KeyCode == Keys.Next)
						{
							if (e.Control || e.Shift)
								SetSelectedDate(SelectedDate.AddYears(1));
							else
								SetSelectedDate(SelectedDate.AddMonths(1));
						}
						else
						{
							if (e.KeyCode == Keys.Prior)
							{
								if (e.Control || e.Shift)
									SetSelectedDate(SelectedDate.AddYears(-1));
								else
									SetSelectedDate(SelectedDate.AddMonths(-1));
							}
						}
					}
				}
			}
		}
		// Space and Return activate the selection after any move; base.OnKeyDown then raises
		// KeyDown, which CalendarControl watches for Escape.
		if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Return)
			OnDateActivated();
		base.OnKeyDown(e);
	}

	protected override void OnClick(EventArgs e)
	{
		Focus();
	}

	protected virtual void OnNavigated()
	{
		if (navigated != null)
			navigated(this, EventArgs.Empty);
	}

	protected void OnDateSelected()
	{
		if (dateSelected != null)
			dateSelected(this, EventArgs.Empty);
	}

	protected void OnDateActivated()
	{
		if (dateActivated != null)
			dateActivated(this, EventArgs.Empty);
	}

	/// <summary>
	/// Font changes resize the control to fit; the base handler is called afterwards.
	/// </summary>
	protected override void OnFontChanged(EventArgs e)
	{
		// Only a header that is switched on follows the font, so zero keeps meaning no header.
		if (HeaderHeight != 0)
			HeaderHeight = Font.Height + 4;
		Size = GetPreferredSize();
		base.OnFontChanged(e);
	}

	public Cell HitTest(int x, int y)
	{
		foreach (Cell cell in Cells)
		{
			// Only day cells can be hit; header and week cells never match.
			if (cell.Kind == MonthGrid.DayKind)
			{
				if (cell.Bounds.Contains(x, y))
				{
					return cell;
				}
			}
		}
		return null;
	}

	protected override void OnGotFocus(EventArgs e)
	{
		// Repaints so the focus rectangle on the selected day appears or disappears.
		Invalidate();
		base.OnGotFocus(e);
	}

	protected override void OnLostFocus(EventArgs e)
	{
		Invalidate();
		base.OnLostFocus(e);
	}

	/// <summary>
	/// One laid-out area. Index holds the DayOfWeek value for day names, the first day's offset for
	/// week numbers and the day offset for days; it is 0 otherwise.
	/// </summary>
	public sealed class Cell
	{
		public Cell(Rectangle bounds, int kind, int index)
		{
			Bounds = bounds;
			Kind = kind;
			Index = index;
		}
		public Rectangle Bounds;
		public int Kind;
		public int Index;
	}
}
