/*
 * Builds a month calendar from a MonthGrid plus a header row with month arrows, optional year
 * buttons and a today label. The buttons and the today label set the displayed date, which is
 * pushed into the grid as its selection. Selection moves made inside the grid only repaint the
 * title, and displayedDate catches up when a date is activated there. dateChanged fires on today
 * clicks and grid activation, and escapePressed fires when Escape reaches the grid.
 * SetShowMonthArrows and SetShowTodayButton only store flags that RefreshLayout reads.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

public sealed class CalendarControl : BorderedControl
{
	/// <summary>
	/// Invoked after the user clicks the today label or activates a grid date; null while no
	/// handler is attached.
	/// </summary>
	private EventHandler dateChanged;
	private EventHandler escapePressed;
	private SortButton prevYearButton;
	private SortButton nextYearButton;
	private MonthArrow prevMonthArrow;
	private MonthArrow nextMonthArrow;
	private ImageLabel todayLabel;
	private MonthGrid monthGrid;
	/// <summary>
	/// Header area between the month arrows where the month and year title is drawn; recomputed by
	/// RefreshLayout.
	/// </summary>
	private Rectangle titleBounds;
	private int headerHeight;
	private bool showMonthArrows;
	private bool showTodayButton;
	private DateTime displayedDate;
	private ToolTip toolTip;
	/// <summary>
	/// False until SetYearButtonsVisible is called, so the constructor hides both year buttons.
	/// </summary>
	private bool yearButtonsVisible;

	public CalendarControl()
	{
		toolTip = new ToolTip();
		prevYearButton = new SortButton();
		prevYearButton.SetDirection(ArrowDirection.Left);
		prevYearButton.ForeColor = SystemColors.ActiveCaptionText;
		nextYearButton = new SortButton();
		nextYearButton.SetDirection(ArrowDirection.Right);
		nextYearButton.ForeColor = SystemColors.ActiveCaptionText;
		prevMonthArrow = new MonthArrow();
		prevMonthArrow.SetDirection(ArrowDirection.Left);
		nextMonthArrow = new MonthArrow();
		nextMonthArrow.SetDirection(ArrowDirection.Right);
		todayLabel = new ImageLabel();
		todayLabel.SetAutoSize(true);
		todayLabel.Text = "Heute";
		todayLabel.ForeColor = Color.Black;
		monthGrid = new MonthGrid();
		Insets insets = new Insets(5, 2, 5, 2);
		nextMonthArrow.SetPadding(insets);
		prevMonthArrow.SetPadding(insets);
		nextYearButton.SetPadding(insets);
		prevYearButton.SetPadding(insets);
		Controls.Add(prevYearButton);
		Controls.Add(nextYearButton);
		Controls.Add(prevMonthArrow);
		Controls.Add(nextMonthArrow);
		Controls.Add(todayLabel);
		Controls.Add(monthGrid);
		showMonthArrows = true;
		showTodayButton = true;
		prevYearButton.MouseDown += new MouseEventHandler(OnPrevYearMouseDown);
		nextYearButton.MouseDown += new MouseEventHandler(OnNextYearMouseDown);
		prevMonthArrow.MouseDown += new MouseEventHandler(OnPrevMonthMouseDown);
		nextMonthArrow.MouseDown += new MouseEventHandler(OnNextMonthMouseDown);
		todayLabel.MouseDown += new MouseEventHandler(OnTodayMouseDown);
		monthGrid.AddDateSelected(new EventHandler(OnGridDateSelected));
		monthGrid.AddDateActivated(new EventHandler(OnGridDateActivated));
		monthGrid.KeyDown += new KeyEventHandler(OnGridKeyDown);
		SetDisplayedDate(DateTime.Now);
		// At construction the control has no parent yet, so this call returns without placing
		// anything.
		RefreshLayout();
		toolTip.SetToolTip(prevYearButton, "Ein Jahr zur\u00fcck");
		toolTip.SetToolTip(prevMonthArrow, "Einen Monat zur\u00fcck");
		toolTip.SetToolTip(todayLabel, "Heutiges Datum anzeigen");
		toolTip.SetToolTip(nextMonthArrow, "Einen Monat vor");
		toolTip.SetToolTip(nextYearButton, "Ein Jahr vor");
		prevYearButton.Visible = yearButtonsVisible;
		nextYearButton.Visible = yearButtonsVisible;
	}

	/// <summary>
	/// Adds the handler without a lock. The combined delegate is stored only if the field still
	/// holds the value read; otherwise the loop retries with the newer value. The other add and
	/// remove methods here follow the same pattern.
	/// </summary>
	public void AddDateChanged(EventHandler handler)
	{
		EventHandler current = dateChanged;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
			current = System.Threading.Interlocked.CompareExchange(ref dateChanged, combined, previous);
		}
		while (current != previous);
	}

	public void RemoveDateChanged(EventHandler handler)
	{
		EventHandler current = dateChanged;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler combined = (EventHandler)Delegate.Remove(previous, handler);
			current = System.Threading.Interlocked.CompareExchange(ref dateChanged, combined, previous);
		}
		while (current != previous);
	}

	public void AddEscapePressed(EventHandler handler)
	{
		EventHandler current = escapePressed;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
			current = System.Threading.Interlocked.CompareExchange(ref escapePressed, combined, previous);
		}
		while (current != previous);
	}

	public void RemoveEscapePressed(EventHandler handler)
	{
		EventHandler current = escapePressed;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler combined = (EventHandler)Delegate.Remove(previous, handler);
			current = System.Threading.Interlocked.CompareExchange(ref escapePressed, combined, previous);
		}
		while (current != previous);
	}

	public bool GetYearButtonsVisible()
	{
		return yearButtonsVisible;
	}

	public void SetYearButtonsVisible(bool visible)
	{
		yearButtonsVisible = visible;
		prevYearButton.Visible = visible;
		nextYearButton.Visible = visible;
	}

	public DateTime GetDisplayedDate()
	{
		return displayedDate;
	}

	/// <summary>
	/// Also makes the date the grid's selection, which moves the grid to that month and raises its
	/// DateSelected; dateChanged is not raised here.
	/// </summary>
	public void SetDisplayedDate(DateTime date)
	{
		displayedDate = date;
		monthGrid.SetSelectedDate(displayedDate);
	}

	public bool GetShowMonthArrows()
	{
		return showMonthArrows;
	}

	public void SetShowMonthArrows(bool show)
	{
		showMonthArrows = show;
	}

	public bool GetShowTodayButton()
	{
		return showTodayButton;
	}

	public void SetShowTodayButton(bool show)
	{
		showTodayButton = show;
	}

	/// <summary>
	/// Year and month steps start from the grid's selection, not displayedDate, because keyboard
	/// moves in the grid change only the former. AddMonths clamps the day, so stepping forward from
	/// the 31st of January lands on the last day of February.
	/// </summary>
	private void OnPrevYearMouseDown(object sender, MouseEventArgs e)
	{
		SetDisplayedDate(monthGrid.GetSelectedDate().AddYears(-1));
	}

	private void OnNextYearMouseDown(object sender, MouseEventArgs e)
	{
		SetDisplayedDate(monthGrid.GetSelectedDate().AddYears(1));
	}

	private void OnPrevMonthMouseDown(object sender, MouseEventArgs e)
	{
		SetDisplayedDate(monthGrid.GetSelectedDate().AddMonths(-1));
	}

	private void OnNextMonthMouseDown(object sender, MouseEventArgs e)
	{
		SetDisplayedDate(monthGrid.GetSelectedDate().AddMonths(1));
	}

	private void OnTodayMouseDown(object sender, MouseEventArgs e)
	{
		SetDisplayedDate(DateTime.Now);
		if (dateChanged != null)
			dateChanged(this, EventArgs.Empty);
	}

	/// <summary>
	/// The title reads the grid's selected date, so only the title area needs repainting when the
	/// selection moves.
	/// </summary>
	private void OnGridDateSelected(object sender, EventArgs e)
	{
		Invalidate(titleBounds);
	}

	private void OnGridDateActivated(object sender, EventArgs e)
	{
		SetDisplayedDate(monthGrid.GetSelectedDate());
		if (dateChanged != null)
			dateChanged(this, EventArgs.Empty);
	}

	public override void RefreshLayout()
	{
		if (Parent == null)
			return;
		Rectangle contentBounds = GetContentBounds();
		int width = contentBounds.Width;
		int height = contentBounds.Height;
		int fontHeight = Font.Height;
		// Button sizes follow the font. With Font.Height 13, buttonSize is 11 and the month arrows
		// are 11/2+2 = 7 pixels wide before padding.
		int buttonSize = fontHeight - 2;
		int arrowWidth = buttonSize / 2 + 2;
		Insets padding = prevYearButton.GetPadding();
		prevYearButton.Height = buttonSize + padding.HorizontalInset();
		prevYearButton.Width = buttonSize + 2 + padding.VerticalInset();
		nextYearButton.Height = buttonSize + padding.HorizontalInset();
		nextYearButton.Width = buttonSize + 2 + padding.VerticalInset();
		prevYearButton.BackColor = Color.Transparent;
		nextYearButton.BackColor = Color.Transparent;
		prevYearButton.ForeColor = SystemColors.ActiveCaptionText;
		nextYearButton.ForeColor = SystemColors.ActiveCaptionText;
		prevMonthArrow.Height = buttonSize + padding.HorizontalInset();
		prevMonthArrow.Width = arrowWidth + padding.VerticalInset();
		nextMonthArrow.Height = buttonSize + padding.HorizontalInset();
		nextMonthArrow.Width = arrowWidth + padding.VerticalInset();
		prevMonthArrow.BackColor = Color.Transparent;
		nextMonthArrow.BackColor = Color.Transparent;
		prevMonthArrow.ForeColor = SystemColors.ActiveCaptionText;
		nextMonthArrow.ForeColor = SystemColors.ActiveCaptionText;
		int margin = 2;
		int gridHeight = height;
		prevMonthArrow.Visible = showMonthArrows;
		nextMonthArrow.Visible = showMonthArrows;
		// The grid gets what remains after the header row (arrow height plus a margin above and
		// below) and, with the today option on, the today row. Hiding the arrows does not give
		// their row back.
		gridHeight -= prevMonthArrow.Height + margin * 2;
		if (showTodayButton)
			gridHeight -= todayLabel.Height + margin * 2;
		headerHeight = prevMonthArrow.Height + margin * 2;
		// With year buttons shown, each month arrow sits just inside its year button; without them
		// the arrows take the outer corners.
		if (GetYearButtonsVisible())
		{
			prevYearButton.Location = new Point(margin, margin);
			prevMonthArrow.Location = new Point(margin + prevYearButton.Width + margin, margin);
			nextYearButton.Location = new Point(width - nextYearButton.Width - margin, margin);
			nextMonthArrow.Location = new Point(nextYearButton.Left - margin - nextMonthArrow.Width, margin);
		}
		else
		{
			prevMonthArrow.Location = new Point(margin, margin);
			nextMonthArrow.Location = new Point(width - margin - nextMonthArrow.Width, margin);
		}
		// The title spans the gap between the inner edges of the two month arrows, at the arrows'
		// height.
		titleBounds = new Rectangle(prevMonthArrow.Right + 1, margin, nextMonthArrow.Left - prevMonthArrow.Right, prevMonthArrow.Height);
		todayLabel.Location = new Point((width - todayLabel.Width) / 2, height - todayLabel.Height - margin);
		monthGrid.Bounds = new Rectangle(0, prevMonthArrow.Height + margin * 2, width, gridHeight);
		this.Invalidate();
	}

	public Size GetPreferredSize()
	{
		Size gridSize = monthGrid.GetPreferredSize();
		// 8 is a margin of 2 above and below each of the header and today rows, matching
		// RefreshLayout.
		return new Size(gridSize.Width + GetPadding().VerticalInset(), gridSize.Height + prevMonthArrow.Height + todayLabel.Height + 8 + GetPadding().HorizontalInset());
	}

	protected override void PaintContent(Graphics graphics, Rectangle bounds)
	{
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags = StringFormatFlags.NoWrap;
		format.Trimming = StringTrimming.EllipsisCharacter;
		format.Alignment = StringAlignment.Center;
		format.LineAlignment = StringAlignment.Center;
		// The title uses the current culture's month name and the four-digit year of the grid's
		// selection.
		string title = string.Format("{0:MMMM yyyy}", monthGrid.GetSelectedDate());
		// The gradient is defined vertically over the whole bounds, from InactiveCaption scaled by
		// 0.8 to InactiveCaption, but only the header strip is filled with it.
		Brush brush = new LinearGradientBrush(bounds, DrawingHelper.ScaleColor(SystemColors.InactiveCaption, 0.8f), SystemColors.InactiveCaption, LinearGradientMode.Vertical);
		graphics.FillRectangle(brush, new Rectangle(0, 0, Width, headerHeight));
		graphics.DrawString(title, Font, SystemBrushes.ActiveCaptionText, titleBounds, format);
	}

	protected override void OnGotFocus(EventArgs e)
	{
		// Forwards focus so that keys reach the grid, whose KeyDown is watched for Escape.
		monthGrid.Focus();
	}

	private void OnGridKeyDown(object sender, KeyEventArgs e)
	{
		// Escape is passed to owners as escapePressed; the grid handles all other keys itself.
		if (e.KeyCode == Keys.Escape)
		{
			if (escapePressed != null)
				escapePressed(this, EventArgs.Empty);
		}
	}
}
