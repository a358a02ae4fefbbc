/*
 * Builds a column chart of energy per meal category over a date range. Render makes one
 * ChartSeries per category, indexed by the category's index, and then passes this view as the
 * DayVisitor to Utils.CountDaysWithRecords. AccumulateValues adds each day's category energy into
 * totals, and ApplyPercentages closes a period by appending one segment per series and zeroing
 * totals. Both callbacks use the series and totals arrays that Render creates, so they depend on
 * Render having run first. Once the periods are known, Render sizes both axes from the collected
 * segments.
 */
using System;
using System.Drawing;

/// <summary>
/// Draws a BarChartDefinition: for each period of its range, one column per meal category with
/// the energy (Metric208) eaten in it. A period without days gives no columns.
/// </summary>
public sealed class ColumnChartView : ReportFormatter, DayVisitor
{
	private BarChartDefinition definition;
	private DateTime startTime;
	private DateTime stopTime;
	private ChartSeries[] series;
	/// <summary>
	/// Running energy per category for the current period, indexed by the category's index and
	/// reset after every period.
	/// </summary>
	private float[] totals;

	public ColumnChartView(BarChartDefinition definition)
	{
		this.definition = definition;
	}

	public override void Render(ChartDataSet chart)
	{
		// With no active document the chart is left as it was, not cleared.
		if (DiaryDocumentManager.GetActiveDocument() == null)
			return;
		Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
		AxisOptions valueAxis = new AxisOptions(AxisPosition.Left);
		valueAxis.Minimum = 0.0;
		valueAxis.SetGridVisible(true);
		valueAxis.SetTitle(Metric2.Metric208.GetDisplayName());
		ChartModel model = new ChartModel(valueAxis, definition.GetDisplayMode().Handler());
		// Both arrays are sized by the category count, so every category's GetIndex() must lie
		// between 0 and count-1.
		int count = DiaryDocumentManager.GetActiveDocument().GetCategories().Count;
		series = new ChartSeries[count];
		totals = new float[count];
		Color[] colors = DiaryDocumentManager.GetProfile().GetColors();
		foreach (EntryCategory category in DiaryDocumentManager.GetActiveDocument().GetCategories())
		{
			// Colours repeat by modulo: with 5 profile colours, the category with index 7 gets
			// colors[2].
			series[category.GetIndex()] = new ChartSeries(category.GetDisplayName(), colors[category.GetIndex() % colors.Length]);
			model.AddSeries(series[category.GetIndex()]);
		}
		startTime = definition.GetStartDate();
		stopTime = definition.GetEndDate();
		// The range may be adjusted in place. The adjusted bounds stay in the fields, so tick and
		// tooltip labels use the same range the data was counted over.
		Utils.AdjustWeekRange(ref startTime, ref stopTime, definition.GetPeriod());
		int periods = Utils.CountDaysWithRecords(account, startTime, stopTime, definition.GetPeriod(), this);
		// Stacked (Compact), a period's columns stand on each other: the axis reaches the highest stack.
		bool stacked = model.GetRenderer().GetRenderMode() == RenderMode.Stacked;
		double high = 0.0;
		// For every period, high takes the largest stack or single column, depending on stacked.
		for (int index = 0; index < periods; index++)
		{
			double stack = 0.0;
			foreach (ChartSeries column in series)
				stack = stacked ? stack + column.GetSegment(index).GetValue() : Math.Max(stack, column.GetSegment(index).GetValue());
			high = Math.Max(high, stack);
		}
		// Adds 5% headroom plus 1, so an empty chart still gets an axis from 0 to 1. With high =
		// 2000 the maximum is 2101, and the next line's tick spacing is 10^floor(log10 2001) / 2 =
		// 500.
		valueAxis.Maximum = high * 1.05 + 1.0;
		// A grid line and label every half of the largest power of ten, not every kcal.
		valueAxis.SetTickSpacing(Math.Pow(10.0, Math.Floor(Math.Log10(high + 1.0))) / 2.0);

		AxisOptions indexAxis = new AxisOptions(AxisPosition.Bottom);
		// Each period's columns sit at an integer index. With 4 periods the axis runs from -0.5 to
		// 3.5, so the first and last groups are not cut at the edges.
		indexAxis.Minimum = -0.5;
		indexAxis.Maximum = periods - 0.5;
		indexAxis.SetTickSpacing(1);
		indexAxis.SetLabelFormatter(new AxisFormatter(FormatTick));
		// The chart is cleared only here, after all the data has been gathered.
		chart.Clear();
		chart.SetIndexAxis(indexAxis);
		chart.AddModel(model);
		chart.SetMargins(new Insets(10, 10, 10, 10));
		chart.SetTitle(definition.Name() + ": " + account.Name());
		chart.SetLegendVisible(true);
	}

	/// <summary>
	/// The date is not used. Each category's Metric208 value from the day's totals is added to that
	/// category's running sum.
	/// </summary>
	public void AccumulateValues(DateTime date, DayRecord day)
	{
		foreach (EntryCategory category in DiaryDocumentManager.GetActiveDocument().GetCategories())
			totals[category.GetIndex()] += day.GetTotals().GetCategoryTotal(category).GetValue(Metric2.Metric208);
	}

	/// <summary>
	/// An empty period appends an empty segment instead of a zero. Either way the totals are
	/// zeroed, so the next period starts from 0.
	/// </summary>
	public void ApplyPercentages(DateTime date, bool isEmpty)
	{
		for (int index = 0; index < series.Length; index++)
		{
			if (isEmpty)
				series[index].AddEmpty();
			else
				series[index].AddValue(totals[index]);
			totals[index] = 0f;
		}
	}

	/// <summary>
	/// Three lines: the series name, the value with no decimals (1234.6 shows as 1235), and the
	/// period's date range.
	/// </summary>
	public override string GetRowText(BarGroup group, int index)
	{
		return string.Format("{0}\n{1:f0}\n{2}", group.GetName(), group.GetSegment(index).GetValue(), FormatPeriodRange(index, startTime, stopTime, definition.GetPeriod()));
	}

	/// <summary>
	/// The axis value is truncated to an int period index before it is formatted.
	/// </summary>
	private string FormatTick(ValueAxis axis, double value)
	{
		return FormatPeriodLabel((int)value, startTime, definition.GetPeriod());
	}
}
