/*
 * Builds an HTML page that ranks the foods logged for one account over a date range by one
 * nutrient value, and shows it in a browser control. BuildHtml walks each day, groups the day's
 * entries by the id that later identifies a food, and sums their details per group and overall. It
 * then sorts the groups by passing itself as the comparer, using the metric stored just before the
 * sort. ReportFormatter offers date shifting and labels for day, week and month periods, and
 * Options carries the report's inputs.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Collections;

public sealed class HtmlReport : HtmlReportBase, IComparer
{
	/// <summary>
	/// Set by BuildHtml right before sorting, because ArrayList.Sort passes Compare only the two
	/// items.
	/// </summary>
	private Metric2 sortMetric;
	private Options options;

	public HtmlReport(Options options)
	{
		this.options = options;
	}
	
	/// <summary>
	/// Does nothing when no document is open. The generated HTML is kept in ReportHtml as well as shown in
	/// the browser.
	/// </summary>
	public override void RenderToBrowser(WebBrowser browser)
	{
		if (DiaryDocumentManager.GetActiveDocument() != null)
		{
			Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
			this.ReportHtml = BuildHtml(account, options.GetStartDate(), options.GetEndDate(), options.GetMetric());
			browser.DocumentText = this.ReportHtml;
		}
	}
	
	public string BuildHtml(Account account, System.DateTime from, System.DateTime to, Metric2 metric)
	{
		StringBuilder html = new StringBuilder();
		// Places the profile's number format between two resource strings to form the
		// String.Format pattern used for each value cell.
		string valueFormat = Resources2.ResolveString(475924672) + DiaryDocumentManager.GetProfile().GetString(ChangeKind.NumberFormat) + Resources2.ResolveString(475924685);
		SetReportTitle(Resources2.ResolveString(475936769));
		string template = HtmlTemplates.GetTemplate(Resources2.ResolveString(475938663));
		// Fills the style template with five profile colours, the main font's point size and the
		// main font's name, in that order.
		string style = String.Format(template, new object[]{ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.Caption)),ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.ValueCell)),ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.Plain)),ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.apq)),ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.apt)),DiaryDocumentManager.GetProfile().GetFont(ChangeKind.MainFont).SizeInPoints,DiaryDocumentManager.GetProfile().GetFont(ChangeKind.MainFont).Name});
		style = style.Replace(Resources2.ResolveString(475938579), Resources2.ResolveString(475938587));
		style = style.Replace(Resources2.ResolveString(475926759), Resources2.ResolveString(475924685));
		System.Collections.Hashtable groups = new System.Collections.Hashtable();
		Aggregator totals = new Aggregator();
		System.DateTime date = from;
		// Both ends are inclusive. If from is later than to, no day is read and the page holds
		// only headings and the closing template.
		while (date <= to)
		{
			DayRecord record = account.Entries().Find(date);
			if (record != null)
			{
				foreach (ActivityEntry entry in record.GetTransactions())
				{
					// Entries carrying the empty food item's id are left out of both the group
					// totals and the overall total.
					if (entry.GetDayId() == FoodItem.Empty.GetId()) continue;
					GroupTotals group = ((GroupTotals) (groups[entry.GetDayId()]));
					if (group == null)
					{
						group = new GroupTotals(entry.GetDayId(), new Aggregator());
						groups.Add(entry.GetDayId(), group);
					}
					group.Totals.Add(entry.GetDetails());
					// Every counted entry goes into its group and into the overall total, so each
					// percentage is taken against everything shown in the period.
					totals.Add(entry.GetDetails());
				}
			}
			date = date.AddDays(1);
		}
		ArrayList sortedGroups = new ArrayList();
		foreach (GroupTotals group in groups.Values)
		{
			sortedGroups.Add(group);
		}
		sortMetric = metric;
		// Sorting uses Compare below, so the largest value for the metric comes first.
		sortedGroups.Sort(this);
		html.Append(String.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475922615)), String.Format(options.GetTitle() + Resources2.ResolveString(475936830), account.Name(), from, to)));
		html.Append(String.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936984)), metric.GetDisplayName() + Resources2.ResolveString(475938787) + metric.GetTrait().GetDisplayName() + Resources2.ResolveString(475926759), Resources2.ResolveString(475938069)));
		foreach (GroupTotals group in sortedGroups)
		{
			FoodItem food = DiaryDocumentManager.GetActiveDocument().GetFoodItems().FindById(group.Key);
			// A group whose id matches no food in the active document adds no row, although its
			// amounts are still in the overall total.
			if (food != null)
			{
				// When the value equals DiaryDocumentManager.ScaleFactor, both cells get a fixed
				// resource text. Otherwise the percentage is value times 100 over the total; for
				// example, 25 against a total of 200 shows 12.5.
				if (group.Totals.GetValue(metric) == DiaryDocumentManager.ScaleFactor)
					html.Append(String.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936975)), food.GetName(), Resources2.ResolveString(475938627), Resources2.ResolveString(475938627)));
				else
					html.Append(String.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936975)), food.GetName(), String.Format(valueFormat, group.Totals.GetValue(metric)), String.Format(Resources2.ResolveString(475937018), group.Totals.GetValue(metric) * 100.0f / totals.GetValue(metric))));
			}
		}
		html.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936997)));
		// Wraps the body in a page template from the help manager, together with a title and the
		// computed style.
		string result = String.Format(DiaryDocumentManager.GetHelpManager().GetTemplate(Resources2.ResolveString(475937314)), Resources2.ResolveString(475928962), style, html.ToString());
		return result;
	}
	
	public int Compare(object x, object y)
	{
		GroupTotals first = ((GroupTotals) (x));
		GroupTotals second = ((GroupTotals) (y));
		float firstValue = first.Totals.GetValue(sortMetric);
		float secondValue = second.Totals.GetValue(sortMetric);
		// Negates the comparison to sort in descending order: for 10 and 30, CompareTo gives -1,
		// this returns 1, and 30 sorts first.
		return -firstValue.CompareTo(secondValue);
	}
}

internal sealed class GroupTotals
{
	/// <summary>
	/// The id taken from the entries' GetDayId, later used to look up the food by id.
	/// </summary>
	public int Key;
	public Aggregator Totals;
	public GroupTotals(int key, Aggregator totals)
	{
		this.Key = key;
		this.Totals = totals;
	}
}

public class ReportFormatter
{
	protected static System.Globalization.CultureInfo Culture;
	protected static System.Globalization.DateTimeFormatInfo DateFormat;
	
	static ReportFormatter()
	{
		// Captured once when the type is first used, so later changes to the current culture are
		// not picked up.
		Culture = System.Globalization.CultureInfo.CurrentCulture;
		DateFormat = Culture.DateTimeFormat;
	}
	public ReportFormatter()
	{
	}
	
	public virtual string GetRowText(BarGroup group, int index)
	{
		return string.Empty;
	}
	
	public virtual void Render(ChartDataSet data)
	{
	}
	
	/// <summary>
	/// Moves start by offset days, by offset weeks (offset 3 adds 21 days) or by offset months. Any
	/// other period returns the current time.
	/// </summary>
	public System.DateTime ShiftDate(int offset, System.DateTime start, ItemType period)
	{
		System.DateTime result = System.DateTime.Now;
		if (period == ItemType.Day)
		{
			result = start.AddDays(offset);
		}
		else if (period == ItemType.WeekRange)
		{
			result = start.AddDays(offset * 7);
		}
		else if (period == ItemType.MonthRange)
		{
			// AddMonths clamps the day, so a start on the 31st lands on the last day of a shorter
			// month.
			result = start.AddMonths(offset);
		}
		return result;
	}
	
	/// <summary>
	/// Shifts the date the same way as ShiftDate. Day and week share one format, while months use
	/// another, and any other period gives an empty string.
	/// </summary>
	public string FormatPeriodLabel(int offset, System.DateTime start, ItemType period)
	{
		System.DateTime date = System.DateTime.Now;
		string label = string.Empty;
		if (period == ItemType.Day)
		{
			date = start.AddDays(offset);
			label = String.Format(Resources2.ResolveString(475928016), date);
		}
		else if (period == ItemType.WeekRange)
		{
			date = start.AddDays(offset * 7);
			label = String.Format(Resources2.ResolveString(475928016), date);
		}
		else if (period == ItemType.MonthRange)
		{
			date = start.AddMonths(offset);
			label = String.Format(Resources2.ResolveString(475928028), date);
		}
		return label;
	}
	
	/// <summary>
	/// Each period uses its own format resource for the shifted start date, and any other period
	/// gives an empty string.
	/// </summary>
	public string FormatPeriodRange(int offset, System.DateTime start, System.DateTime end, ItemType period)
	{
		string label = string.Empty;
		System.DateTime date = System.DateTime.Now;
		if (period == ItemType.Day)
		{
			date = start.AddDays(offset);
			label = String.Format(Resources2.ResolveString(475928050), date);
		}
		else if (period == ItemType.WeekRange)
		{
			date = start.AddDays(offset * 7);
			label = String.Format(Resources2.ResolveString(475928035), date);
		}
		else if (period == ItemType.MonthRange)
		{
			date = start.AddMonths(offset);
			label = String.Format(Resources2.ResolveString(475927965), date);
		}
		return label;
	}
}

/// <summary>
/// What a nutrient ranking report shows: its title, its date range and the nutrient it ranks by.
/// </summary>
public sealed class Options
{
	private string title;
	private System.DateTime startDate;
	private System.DateTime endDate;
	private Metric2 metric;

	/// <summary>
	/// Stores the values as given, without checking that the start comes before the end.
	/// </summary>
	public Options(string title, System.DateTime startDate, System.DateTime endDate, Metric2 metric)
	{
		this.title = title;
		this.startDate = startDate;
		this.endDate = endDate;
		this.metric = metric;
	}

	public string GetTitle() { return title; }
	public System.DateTime GetStartDate() { return startDate; }
	public System.DateTime GetEndDate() { return endDate; }
	public Metric2 GetMetric() { return metric; }
}
