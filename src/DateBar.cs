using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A date picker bar: the date in the middle of a caption-coloured bar, with arrows to the day
/// before and after, and a CalendarControl that drops down when the date is clicked. Every change
/// of the date raises the date changed handlers.
/// </summary>
public sealed class DateBar : BorderedControl
{
	private MonthArrow previousArrow;
	private MonthArrow nextArrow;
	private CalendarControl calendar;
	private DropDownForm dropDownForm;
	private DateTime date;
	private EventHandler dateChanged;

	public DateBar()
	{
		previousArrow = new MonthArrow();
		previousArrow.SetDirection(ArrowDirection.Left);
		previousArrow.MouseDown += new MouseEventHandler(OnPreviousMouseDown);
		nextArrow = new MonthArrow();
		nextArrow.SetDirection(ArrowDirection.Right);
		nextArrow.MouseDown += new MouseEventHandler(OnNextMouseDown);
		Insets insets = new Insets(5, 2, 5, 2);
		previousArrow.SetPadding(insets);
		nextArrow.SetPadding(insets);
		Controls.Add(previousArrow);
		Controls.Add(nextArrow);
		calendar = new CalendarControl();
		calendar.Dock = DockStyle.Fill;
		calendar.AddDateChanged(new EventHandler(OnCalendarDateChanged));
		calendar.AddEscapePressed(new EventHandler(OnCalendarEscape));
		dropDownForm = new DropDownForm();
		dropDownForm.Controls.Add(calendar);
		date = DateTime.Today;
	}

	public void AddDateChanged(EventHandler handler)
	{
		dateChanged = (EventHandler)Delegate.Combine(dateChanged, handler);
	}

	public void RemoveDateChanged(EventHandler handler)
	{
		dateChanged = (EventHandler)Delegate.Remove(dateChanged, handler);
	}

	public DateTime GetDate()
	{
		return date;
	}

	/// <summary>Shows the date (its day alone) and raises the date changed handlers.</summary>
	public void SetDate(DateTime value)
	{
		date = value.Date;
		calendar.SetDisplayedDate(date);
		Invalidate();
		if (dateChanged != null) dateChanged(this, EventArgs.Empty);
	}

	public override void RefreshLayout()
	{
		base.RefreshLayout();
		Rectangle r = GetContentBounds();
		previousArrow.Bounds = new Rectangle(r.Left, r.Top, r.Height, r.Height);
		nextArrow.Bounds = new Rectangle(r.Right - r.Height, r.Top, r.Height, r.Height);
	}

	protected override void OnForeColorChanged(EventArgs e)
	{
		base.OnForeColorChanged(e);
		previousArrow.ForeColor = ForeColor;
		nextArrow.ForeColor = ForeColor;
	}

	protected override void PaintContent(Graphics graphics, Rectangle bounds)
	{
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags = StringFormatFlags.NoWrap;
		format.Trimming = StringTrimming.EllipsisCharacter;
		format.Alignment = StringAlignment.Center;
		format.LineAlignment = StringAlignment.Center;
		graphics.DrawString(date.ToLongDateString(), Font, new SolidBrush(ForeColor), bounds, format);
	}

	/// <summary>A click on the date drops the calendar down under the bar, or closes it.</summary>
	protected override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown(e);
		if (dropDownForm.Visible)
		{
			dropDownForm.Hide();
			return;
		}
		Size size = calendar.GetPreferredSize();
		dropDownForm.SetMinWidth(size.Width);
		dropDownForm.Size = size;
		dropDownForm.ShowAt((Form)TopLevelControl, this);
	}

	private void OnPreviousMouseDown(object sender, MouseEventArgs e)
	{
		SetDate(date.AddDays(-1));
	}

	private void OnNextMouseDown(object sender, MouseEventArgs e)
	{
		SetDate(date.AddDays(1));
	}

	private void OnCalendarDateChanged(object sender, EventArgs e)
	{
		dropDownForm.Hide();
		SetDate(calendar.GetDisplayedDate());
	}

	private void OnCalendarEscape(object sender, EventArgs e)
	{
		dropDownForm.Hide();
	}
}
