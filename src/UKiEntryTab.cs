/*
 * Draws a 60-day chart of the measurement selected in the grid, ending on the active document's
 * current date. RefreshChart takes the definition from the container's entry grid and picks the
 * day's unit, or else the definition's first tag. It plots every record of the current account
 * that has a value for the definition, converted into that unit, at its day offset. The chart
 * redraws when the grid selection changes, when values are logged for the current account and
 * date, and when a section of the current account changes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

public sealed class TrendChartControl : System.Windows.Forms.UserControl
{
	PrintableGridControl _chart;
	ChartSeries _series;
	AxisOptions _yaxis;
	AxisOptions _xaxis;
	ChartDataSet _data;
	DiaryContainerPanel _container;
	Definition _definition;
	System.ComponentModel.Container components = null;

	public TrendChartControl()
	{
		InitializeComponent();
		InitializeChart();
	}

	protected override void Dispose( bool disposing )
	{
		if ( disposing )
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	void InitializeComponent()
	{ 
		_chart = new PrintableGridControl();
		this.SuspendLayout();
		_chart.BackColor = Color.White;
		_chart.SetBorder(null);
		_chart.Dock = DockStyle.Fill;
		_chart.Location = new Point(2, 2);
		_chart.Name = Resources2.ResolveString(475924627);
		_chart.Size = new Size(636, 164);
		_chart.TabIndex = 2;
		_chart.TabStop = false;
		_chart.Text = Resources2.ResolveString(475925803);
		this.Controls.AddRange(new Control[] { _chart });
		this.DockPadding.All = 2;
		this.Name = Resources2.ResolveString(475922713);
		this.Size = new System.Drawing.Size(640, 168);
		this.ResumeLayout(false);
	}

	public void OnDataChanged(Account account, DayRecord day, Definition definition)
	{
		if (account == DiaryDocumentManager.GetActiveDocument().GetCurrentAccount() &&
			Utils.CompareDates(day.GetDate(), DiaryDocumentManager.GetActiveDocument().GetCurrentDate()) == 0)
			RefreshChart();
	}

	public void OnLedgerChanged(Account account)
	{
		if (account == DiaryDocumentManager.GetActiveDocument().GetCurrentAccount())
			RefreshChart();
	}

	void InitializeChart()
	{
		DiaryDocumentManager.AddFoodLoggedHandler(new FoodLoggedHandler(OnDataChanged));
		DiaryDocumentManager.AddSectionChangedHandler(new SectionChangedHandler(OnLedgerChanged));

		_yaxis = new AxisOptions(AxisPosition.Left);
		_yaxis.Minimum = 5000d;
		_yaxis.Maximum = 0d;
		_yaxis.SetTickSpacing(1d);
		_yaxis.SetTitle(Resources2.ResolveString(475927991));
		_yaxis.SetSampleText(Resources2.ResolveString(475927087));

		ChartModel model = new ChartModel(_yaxis, new DetailedHandler());
		_series = new ChartSeries(Resources2.ResolveString(475922747));
		_series.SetStyle(ChangeKind.aqc);
		_series.SetMarkersVisible(false);
		// The 60 zero values fill the series until the first RefreshChart clears it.
		for (int k = 0; k < 60; k++)
			_series.AddValue(0d);
		model.AddSeries(_series);

		_xaxis = new AxisOptions(AxisPosition.Bottom);
		// The range from -0.5 to 59.5 gives 60 slots centred on indexes 0 to 59: index 0 is the
		// current date minus 59 days and index 59 is the current date.
		_xaxis.Minimum = -0.5;
		_xaxis.Maximum = 59.5;
		_xaxis.SetTickSpacing(1d);
		_xaxis.SetLabelFormatter(new AxisFormatter(GetAxisText));
		_xaxis.SetShowPoints(false);
		_xaxis.SetSampleText(string.Format(Resources2.ResolveString(475928016), DateTime.Now));

		_data = _chart.Table();
		_data.SetIndexAxis((ValueAxis) _xaxis);
		_data.AddModel((ChartLabel) model);
		_data.SetMargins(new Insets(1, 2, 1, 2));
		_data.SetTitle(Resources2.ResolveString(475922902) + 60 + Resources2.ResolveString(475924277));
		_data.SetLegendVisible(true);

		_chart.TooltipFunction += new SelectionChangedHandler(GetTipText);
		_chart.ApplyColorStyles();
	}

	string GetTipText(ChartDataSet data, BarGroup group, int index)
	{
		// A point's category is its day offset, so offset 10 maps to the current date minus 49
		// days.
		System.DateTime date = DiaryDocumentManager.GetActiveDocument().GetCurrentDate().AddDays(-59d);
		date = date.AddDays((int) group.GetSegment(index).GetCategory());
		return string.Format(Resources2.ResolveString(475924256), group.GetName(), group.GetSegment(index).GetValue(), date);
	}

	string GetAxisText(ValueAxis axis, double value)
	{
		int index = (int) value;
		System.DateTime date = DiaryDocumentManager.GetActiveDocument().GetCurrentDate().AddDays(-59d);
		date = date.AddDays(index);
		return string.Format(Resources2.ResolveString(475928016), date);
	}

	public void RefreshChart()
	{
		// A null current row leaves the chart as it is. _container must already be set, as
		// ApplySettings in DiaryContainerPanel does.
		if (_container.GetEntryView().GetCurrentItem() == null)
			return;

		DailyEntryView.DayEntryRow row = (DailyEntryView.DayEntryRow) _container.GetEntryView().GetCurrentItem().GetData();
		_definition = row.Entry;

		Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
		System.DateTime date = DiaryDocumentManager.GetActiveDocument().GetCurrentDate();

		Amount unit = _definition.GetTags()[0];
		Allocation allocation = account.FindValue(_definition, date);
		if (allocation != null)
			unit = Amount.FromName(allocation.GetUnitName());

		_yaxis.SetTitle(unit.GetDisplayName());
		_series.SetName(_definition.GetDisplayName());

		date = date.AddDays(-59d);
		_series.Clear();

		foreach (DayRecord record in account.Entries())
		{
			if (record.GetBalances().GetAllocation(_definition) != null)
			{
				allocation = record.GetBalances().GetAllocation(_definition);
				// Converted as in the grid: the value times its own unit's base factor, divided by
				// the chart unit's base factor.
				double value = allocation.GetValue() * Amount.FromName(allocation.GetUnitName()).ToBaseFactor() / unit.ToBaseFactor();
				// Offsets count whole days from the window start with the time of day dropped: a
				// record on the current date gets 59, and one 60 days earlier gets -1 and lies
				// outside the axis range.
				TimeSpan span = record.GetDate().Date - date.Date;
				_series.AddPoint(Math.Round((double) span.Days), value);
			}
		}

		_chart.Table().Recompute();
		_chart.Invalidate();
	}

	public DiaryContainerPanel GetContainer()
	{
		return _container;
	}

	/// <summary>
	/// Passing null only clears the container; passing a panel also subscribes to its grid's
	/// selection changes, so each call with a panel adds another handler.
	/// </summary>
	public void SetContainer(DiaryContainerPanel container)
	{
		_container = container;
		if (_container != null)
			_container.GetEntryView().AddSelectionChanged(new EventHandler(EntryView_SelectionChanged));
	}

	void EntryView_SelectionChanged(object obj, EventArgs e)
	{
		RefreshChart();
	}
}
