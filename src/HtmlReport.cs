using System;
using System.Text;
using System.Windows.Forms;
using System.Collections;

/// <summary>
/// Builds the ranking report. The class is also the comparer for its own sort, and it reads
/// sortMetric during sorting, so one instance must not build two reports at the same time.
/// </summary>
public sealed class HtmlReport : HtmlReportBase, IComparer
{
	private Metric2 sortMetric;
	private Options options;

	public HtmlReport(Options options)
	{
		this.options = options;
	}
	
	/// <summary>
	/// Does nothing when no document is open. The generated HTML is kept in clq as well as shown in
	/// the browser.
	/// </summary>
	public override void cls(WebBrowser browser)
	{
		if (DiaryDocumentManager.GetActiveDocument() != null)
		{
			Account account = DiaryDocumentManager.GetActiveDocument().dzg();
			this.clq = BuildHtml(account, options.ejq(), options.crf(), options.ejr());
			browser.DocumentText = this.clq;
		}
	}
	
	/// <summary>
	/// Walks every day from 'from' to 'to' inclusive and sums the details of each transaction per
	/// food id and overall. When from is later than to, no days are read and the table has only its
	/// header and footer.
	/// </summary>
	public string BuildHtml(Account account, System.DateTime from, System.DateTime to, Metric2 metric)
	{
		StringBuilder html = new StringBuilder();
		// The number format is assembled from the profile around a fixed prefix and suffix, then
		// applied to each food's total below.
		string valueFormat = Resources2.ResolveString(475924672) + DiaryDocumentManager.GetProfile().dya(ChangeKind.NumberFormat) + Resources2.ResolveString(475924685);
		clr(Resources2.ResolveString(475936769));
		string template = HtmlTemplates.bmh(Resources2.ResolveString(475938663));
		string style = String.Format(template, new object[]{clr(DiaryDocumentManager.GetProfile().dyf(ChangeKind.Caption)),clr(DiaryDocumentManager.GetProfile().dyf(ChangeKind.ValueCell)),clr(DiaryDocumentManager.GetProfile().dyf(ChangeKind.Plain)),clr(DiaryDocumentManager.GetProfile().dyf(ChangeKind.apq)),clr(DiaryDocumentManager.GetProfile().dyf(ChangeKind.apt)),DiaryDocumentManager.GetProfile().dyg(ChangeKind.MainFont).SizeInPoints,DiaryDocumentManager.GetProfile().dyg(ChangeKind.MainFont).Name});
		style = style.Replace(Resources2.ResolveString(475938579), Resources2.ResolveString(475938587));
		style = style.Replace(Resources2.ResolveString(475926759), Resources2.ResolveString(475924685));
		System.Collections.Hashtable groups = new System.Collections.Hashtable();
		Aggregator totals = new Aggregator();
		System.DateTime date = from;
		// Days with no record are skipped. Dates advance by one day, so the time-of-day part of
		// 'from' carries through unchanged.
		while (date <= to)
		{
			DayRecord record = account.Entries().cli(date);
			if (record != null)
			{
				foreach (ActivityEntry entry in record.GetTransactions())
				{
					// Transactions carrying this particular food id are excluded from both the
					// group totals and the overall total.
					if (entry.GetDayId() == FoodItem.cax.cbn()) continue;
					GroupTotals group = ((GroupTotals) (groups[entry.GetDayId()]));
					if (group == null)
					{
						group = new GroupTotals(entry.GetDayId(), new Aggregator());
						groups.Add(entry.GetDayId(), group);
					}
					// Each transaction is added to its own group and to the overall total. The
					// overall total is the denominator for every share, so the shares of the
					// listed foods add up to 100.
					group.Totals.cri(entry.GetDetails());
					totals.cri(entry.GetDetails());
				}
			}
			date = date.AddDays(1);
		}
		ArrayList sortedGroups = new ArrayList();
		foreach (GroupTotals group in groups.Values)
		{
			sortedGroups.Add(group);
		}
		// sortMetric must be set before Sort, because Compare reads it.
		sortMetric = metric;
		sortedGroups.Sort(this);
		html.Append(String.Format(HtmlTemplates.bmh(Resources2.ResolveString(475922615)), String.Format(options.clo() + Resources2.ResolveString(475936830), account.dio(), from, to)));
		html.Append(String.Format(HtmlTemplates.bmh(Resources2.ResolveString(475936984)), metric.GetDisplayName() + Resources2.ResolveString(475938787) + metric.GetTrait().GetDisplayName() + Resources2.ResolveString(475926759), Resources2.ResolveString(475938069)));
		foreach (GroupTotals group in sortedGroups)
		{
			// Groups whose food id cannot be resolved in the active document are left out of the
			// table, but their amounts stay in the overall total. The shown shares then add up to
			// less than 100.
			FoodItem food = DiaryDocumentManager.GetActiveDocument().dyx().cgj(group.Key);
			if (food != null)
			{
				// A total equal to ScaleFactor is shown with the placeholder text in both columns
				// instead of a number and a share.
				if (group.Totals.cri(metric) == DiaryDocumentManager.ScaleFactor)
					html.Append(String.Format(HtmlTemplates.bmh(Resources2.ResolveString(475936975)), food.eey(), Resources2.ResolveString(475938627), Resources2.ResolveString(475938627)));
				else
					html.Append(String.Format(HtmlTemplates.bmh(Resources2.ResolveString(475936975)), food.eey(), String.Format(valueFormat, group.Totals.cri(metric)), String.Format(Resources2.ResolveString(475937018), group.Totals.cri(metric) * 100.0f / totals.cri(metric))));
			}
		}
		html.Append(HtmlTemplates.bmh(Resources2.ResolveString(475936997)));
		string result = String.Format(DiaryDocumentManager.GetHelpManager().bmh(Resources2.ResolveString(475937314)), Resources2.ResolveString(475928962), style, html.ToString());
		return result;
	}
	
	/// <summary>
	/// Sorts in descending order of the chosen metric, so the largest total comes first. Equal
	/// values keep no guaranteed order, because ArrayList.Sort is not stable.
	/// </summary>
	public int Compare(object x, object y)
	{
		GroupTotals first = ((GroupTotals) (x));
		GroupTotals second = ((GroupTotals) (y));
		float firstValue = first.Totals.cri(sortMetric);
		float secondValue = second.Totals.cri(sortMetric);
		return -firstValue.CompareTo(secondValue);
	}
}

/// <summary>
/// A nutrient metric with a key, a display name, a label, a numeric id, a trait amount and a
/// weight. Every constructed instance registers itself in Metrics and metricsById.
/// </summary>
public sealed class Metric2 : NamedItem
{
	private Amount trait;
	private int id;
	private float weight;
	private ThresholdLookup formula;
	private string label;
	
	public Metric2(string key, string displayName, string label, int id, Amount trait, float weight) : base(key, displayName)
	{
		this.label = label;
		this.trait = trait;
		this.id = id;
		this.weight = weight;
		// metricsById uses Hashtable.Add, so creating a second metric with an existing id throws.
		Metrics.Add(this);
		metricsById.Add(id, this);
	}
	/// <summary>
	/// Both lists are declared before the instance fields below. Static initializers run in text
	/// order, so they exist when the constructors call Add. Moving them below the instances would
	/// cause a null reference during type initialization.
	/// </summary>
	public static NameIndexedList Metrics = new NameIndexedList();
	private static System.Collections.Hashtable metricsById = new System.Collections.Hashtable();
	
	#region Instanzen
	public static Metric2 Metric208 = new Metric2(Resources2.ResolveString(475927991), Resources2.ResolveString(475927991), Resources2.ResolveString(475943255), 208, Amount.czi, 0);
	public static Metric2 Metric204 = new Metric2(Resources2.ResolveString(475927540), Resources2.ResolveString(475927540), Resources2.ResolveString(475927540), 204, Amount.czj, 65);
	public static Metric2 Metric606 = new Metric2(Resources2.ResolveString(475943261), Resources2.ResolveString(475943282), Resources2.ResolveString(475943270), 606, Amount.czj, 20);
	public static Metric2 Metric646 = new Metric2(Resources2.ResolveString(475943184), Resources2.ResolveString(475943183), Resources2.ResolveString(475943205), 646, Amount.czj, 0);
	public static Metric2 Metric645 = new Metric2(Resources2.ResolveString(475943382), Resources2.ResolveString(475943373), Resources2.ResolveString(475943403), 645, Amount.czj, 0);
	public static Metric2 Metric601 = new Metric2(Resources2.ResolveString(475943316), Resources2.ResolveString(475943316), Resources2.ResolveString(475943306), 601, Amount.czn, 300.0f);
	public static Metric2 Metric307 = new Metric2(Resources2.ResolveString(475943350), Resources2.ResolveString(475943350), Resources2.ResolveString(475943329), 307, Amount.czn, 2400.0f);
	public static Metric2 Metric306 = new Metric2(Resources2.ResolveString(475943342), Resources2.ResolveString(475943342), Resources2.ResolveString(475943006), 306, Amount.czn, 3500.0f);
	public static Metric2 Metric205 = new Metric2(Resources2.ResolveString(475927509), Resources2.ResolveString(475927509), Resources2.ResolveString(475942986), 205, Amount.czj, 300.0f);
	public static Metric2 Metric291 = new Metric2(Resources2.ResolveString(475943031), Resources2.ResolveString(475943031), Resources2.ResolveString(475943011), 291, Amount.czj, 25.0f);
	public static Metric2 Metric269 = new Metric2(Resources2.ResolveString(475943016), Resources2.ResolveString(475943016), Resources2.ResolveString(475942939), 269, Amount.czj, 0);
	public static Metric2 Metric203 = new Metric2(Resources2.ResolveString(475927498), Resources2.ResolveString(475927498), Resources2.ResolveString(475942912), 203, Amount.czj, 50.0f);
	public static Metric2 Metric221 = new Metric2(Resources2.ResolveString(475927522), Resources2.ResolveString(475927522), Resources2.ResolveString(475942925), 221, Amount.czj, 0);
	public static Metric2 Metric318 = new Metric2(Resources2.ResolveString(475942970), Resources2.ResolveString(475942955), Resources2.ResolveString(475943131), 318, Amount.czp, 5000.0f);
	public static Metric2 Metric401 = new Metric2(Resources2.ResolveString(475943104), Resources2.ResolveString(475943153), Resources2.ResolveString(475943137), 401, Amount.czn, 60.0f);
	public static Metric2 Metric301 = new Metric2(Resources2.ResolveString(475943150), Resources2.ResolveString(475943150), Resources2.ResolveString(475943064), 301, Amount.czn, 1000.0f);
	public static Metric2 Metric303 = new Metric2(Resources2.ResolveString(475943045), Resources2.ResolveString(475943045), Resources2.ResolveString(475943045), 303, Amount.czn, 18.0f);
	public static Metric2 Metric324 = new Metric2(Resources2.ResolveString(475943090), Resources2.ResolveString(475943075), Resources2.ResolveString(475942739), 324, Amount.czo, 10.0f);
	public static Metric2 Metric394 = new Metric2(Resources2.ResolveString(475942744), Resources2.ResolveString(475942729), Resources2.ResolveString(475942777), 394, Amount.czn, 20.0f);
	public static Metric2 Metric404 = new Metric2(Resources2.ResolveString(475942758), Resources2.ResolveString(475942758), Resources2.ResolveString(475942758), 404, Amount.czn, 1.5f);
	public static Metric2 Metric405 = new Metric2(Resources2.ResolveString(475942672), Resources2.ResolveString(475942672), Resources2.ResolveString(475942672), 405, Amount.czn, 1.7f);
	public static Metric2 Metric406 = new Metric2(Resources2.ResolveString(475942663), Resources2.ResolveString(475942663), Resources2.ResolveString(475942663), 406, Amount.czn, 20.0f);
	public static Metric2 Metric415 = new Metric2(Resources2.ResolveString(475942706), Resources2.ResolveString(475942690), Resources2.ResolveString(475942865), 415, Amount.czn, 2.0f);
	public static Metric2 Metric417 = new Metric2(Resources2.ResolveString(475942877), Resources2.ResolveString(475942877), Resources2.ResolveString(475942877), 417, Amount.czo, 400.0f);
	public static Metric2 Metric418 = new Metric2(Resources2.ResolveString(475942856), Resources2.ResolveString(475942911), Resources2.ResolveString(475942893), 418, Amount.czo, 6.0f);
	public static Metric2 Metric410 = new Metric2(Resources2.ResolveString(475942808), Resources2.ResolveString(475942834), Resources2.ResolveString(475942834), 410, Amount.czn, 10.0f);
	public static Metric2 Metric305 = new Metric2(Resources2.ResolveString(475942827), Resources2.ResolveString(475942827), Resources2.ResolveString(475942827), 305, Amount.czn, 1000.0f);
	public static Metric2 Metric304 = new Metric2(Resources2.ResolveString(475942490), Resources2.ResolveString(475942490), Resources2.ResolveString(475942490), 304, Amount.czn, 400.0f);
	public static Metric2 Metric309 = new Metric2(Resources2.ResolveString(475942474), Resources2.ResolveString(475942474), Resources2.ResolveString(475942474), 309, Amount.czn, 15.0f);
	public static Metric2 Metric317 = new Metric2(Resources2.ResolveString(475942519), Resources2.ResolveString(475942519), Resources2.ResolveString(475942519), 317, Amount.czo, 70.0f);
	public static Metric2 Metric312 = new Metric2(Resources2.ResolveString(475942496), Resources2.ResolveString(475942496), Resources2.ResolveString(475942496), 312, Amount.czn, 2.0f);
	public static Metric2 Metric315 = new Metric2(Resources2.ResolveString(475942419), Resources2.ResolveString(475942419), Resources2.ResolveString(475942419), 315, Amount.czn, 2.0f);
	public static Metric2 Metric255 = new Metric2(Resources2.ResolveString(475942403), Resources2.ResolveString(475942403), Resources2.ResolveString(475942403), 255, Amount.czj, 0);
	#endregion
	
	#region Eigenschaften
	public int GetId()
	{
		return id;
	}
	
	public void SetId(int value)
	{
		id = value;
	}
	
	public string GetLabel()
	{
		return label;
	}
	
	public float GetWeight()
	{
		return weight;
	}
	
	public void SetWeight(float value)
	{
		weight = value;
	}
	
	/// <summary>
	/// Without a formula, this returns ScaleFactor, the same value BuildHtml treats as "no value".
	/// Otherwise the threshold lookup decides the result.
	/// </summary>
	public float Evaluate(MetricKind kind, int index)
	{
		if (formula == null) return DiaryDocumentManager.ScaleFactor;
		else return formula.GetThreshold(kind, index);
	}
	
	public ThresholdLookup GetFormula()
	{
		return formula;
	}
	
	public void SetFormula(ThresholdLookup value)
	{
		formula = value;
	}
	
	public Amount GetTrait()
	{
		return trait;
	}
	
	public void SetTrait(Amount value)
	{
		trait = value;
	}
	#endregion

	#region Indexer
	public static Metric2 FindById(int id)
	{
		return ((Metric2) (metricsById[id]));
	}
	#endregion
	#region Handler
	/// <summary>
	/// Looks up by position in Metrics, which follows the order of the declarations above, not by
	/// the numeric id. Use FindById for that.
	/// </summary>
	public static Metric2 GetById(int index)
	{
		return ((Metric2) (Metrics.GetAt(index)));
	}
	
	/// <summary>
	/// Despite its name, this searches by key. GetByName searches by display name.
	/// </summary>
	public static Metric2 FindByName(string key)
	{
		return ((Metric2) (Metrics.FindByKey(key)));
	}
	
	public static Metric2 GetByName(string name)
	{
		return ((Metric2) (Metrics.FindByName(name)));
	}
	#endregion
}

/// <summary>
/// The per-food accumulator used by HtmlReport. Key is the food id taken from the transaction.
/// </summary>
internal sealed class GroupTotals
{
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
	
	/// <summary>
	/// The culture is read once, when the type is first used, so later changes to CurrentCulture
	/// are not picked up.
	/// </summary>
	static ReportFormatter()
	{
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
	/// Moves start by offset days, weeks (seven days each) or months, depending on period. Any
	/// other period returns the current time instead of a date derived from start. For example, an
	/// offset of 2 in weeks adds 14 days.
	/// </summary>
	public System.DateTime ShiftDate(int offset, System.DateTime start, ItemType period)
	{
		System.DateTime result = System.DateTime.Now;
		if (period == ItemType.cyp)
		{
			result = start.AddDays(offset);
		}
		else if (period == ItemType.cyr)
		{
			result = start.AddDays(offset * 7);
		}
		else if (period == ItemType.cyq)
		{
			result = start.AddMonths(offset);
		}
		return result;
	}
	
	/// <summary>
	/// The same period steps as ShiftDate. Days and weeks share one format and months use another.
	/// An unrecognised period gives an empty string.
	/// </summary>
	public string FormatPeriodLabel(int offset, System.DateTime start, ItemType period)
	{
		System.DateTime date = System.DateTime.Now;
		string label = string.Empty;
		if (period == ItemType.cyp)
		{
			date = start.AddDays(offset);
			label = String.Format(Resources2.ResolveString(475928016), date);
		}
		else if (period == ItemType.cyr)
		{
			date = start.AddDays(offset * 7);
			label = String.Format(Resources2.ResolveString(475928016), date);
		}
		else if (period == ItemType.cyq)
		{
			date = start.AddMonths(offset);
			label = String.Format(Resources2.ResolveString(475928028), date);
		}
		return label;
	}
	
	/// <summary>
	/// The end argument is not read, so the label depends only on start, offset and period. Each
	/// period has its own format, and an unrecognised period gives an empty string.
	/// </summary>
	public string FormatPeriodRange(int offset, System.DateTime start, System.DateTime end, ItemType period)
	{
		string label = string.Empty;
		System.DateTime date = System.DateTime.Now;
		if (period == ItemType.cyp)
		{
			date = start.AddDays(offset);
			label = String.Format(Resources2.ResolveString(475928050), date);
		}
		else if (period == ItemType.cyr)
		{
			date = start.AddDays(offset * 7);
			label = String.Format(Resources2.ResolveString(475928035), date);
		}
		else if (period == ItemType.cyq)
		{
			date = start.AddMonths(offset);
			label = String.Format(Resources2.ResolveString(475927965), date);
		}
		return label;
	}
}
