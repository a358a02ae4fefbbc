using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A date picker bar: the date in a read-only box, with a CalendarControl as its drop-down.
/// Picking a day in the calendar closes it and raises the date changed handlers.
/// </summary>
public sealed class DateBar : DropDownHost
{
	private TextBox dateBox;
	private CalendarControl calendar;
	private DropDownForm dropDownForm;
	private DateTime date;
	private EventHandler dateChanged;

	public DateBar()
	{
		dateBox = new TextBox();
		dateBox.ReadOnly = true;
		dateBox.BorderStyle = BorderStyle.None;
		dateBox.BackColor = Color.White;
		calendar = new CalendarControl();
		calendar.Dock = DockStyle.Fill;
		calendar.AddDateChanged(new EventHandler(OnCalendarDateChanged));
		dropDownForm = new DropDownForm();
		dropDownForm.Controls.Add(calendar);
		Attach(dateBox, dropDownForm);
		BackColor = Color.White;
		SetPadding(new Insets(2, 2, 2, 2));
		Height = dateBox.Height + 4;
		SetDate(DateTime.Now);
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

	/// <summary>Shows the date and raises the date changed handlers.</summary>
	public void SetDate(DateTime value)
	{
		date = value.Date;
		dateBox.Text = date.ToLongDateString();
		calendar.SetDisplayedDate(date);
		if (dateChanged != null) dateChanged(this, EventArgs.Empty);
	}

	/// <summary>The drop-down takes the calendar's size, under the bar.</summary>
	protected override void OnButtonClick(object sender, EventArgs e)
	{
		dropDownForm.SetMinWidth(calendar.GetPreferredSize().Width);
		dropDownForm.Height = calendar.GetPreferredSize().Height;
		base.OnButtonClick(sender, e);
	}

	private void OnCalendarDateChanged(object sender, EventArgs e)
	{
		dropDownForm.Hide();
		SetDate(calendar.GetDisplayedDate());
	}
}
