using System;

/// <summary>
/// What a day report shows: its type, its date range, its title and which sections it holds.
/// A new set covers today with every section and leaves out the empty days.
/// </summary>
public sealed class ReportOptions
{
	private LookupItem reportType;
	private DateTime startDate = DateTime.Today;
	private DateTime endDate = DateTime.Today;
	private string title = string.Empty;
	private bool showMeals = true;
	private bool showEnergy = true;
	private bool showNutrients = true;
	private bool showWater = true;
	private bool showMeasurements = true;
	private bool showNote = true;
	private bool includeEmptyDays;

	public void SetReportType(LookupItem value) { reportType = value; }
	public DateTime GetStartDate() { return startDate; }
	public DateTime GetEndDate() { return endDate; }
	public string GetTitle() { return title; }
	public bool GetShowMeals() { return showMeals; }
	public bool GetShowEnergy() { return showEnergy; }
	public bool GetShowNutrients() { return showNutrients; }
	public bool GetShowWater() { return showWater; }
	public bool GetShowMeasurements() { return showMeasurements; }
	public bool GetShowNote() { return showNote; }
	public bool GetIncludeEmptyDays() { return includeEmptyDays; }
}
