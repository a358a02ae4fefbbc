/*
 * Shows a fourteen-day bar chart of accrued income and expense for the active document's current
 * account, with a calendar docked at its left. The constructor builds the controls, then
 * InitializeChart subscribes to document events and sets up two value axes and a day axis.
 * RefreshData refills both series from the account's day records. The series are created once and
 * later only overwritten in place, so their length of fourteen must match the loops in RefreshData
 * and the day axis range.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class ChartPanel : UserControl {

	private		CalendarControl				legendChart;
	private		PrintableGridControl	chartGrid;
	private		Panel					spacerPanel;
	/// <summary>
	/// Fourteen slots, one per day: index 0 is thirteen days before the current date and index 13
	/// is the current date. RefreshData fills them.
	/// </summary>
	private		ChartSeries				incomeSeries;
	private		ChartSeries				expenseSeries;
	private		AxisOptions				primaryAxis;

	private		System.ComponentModel.Container components = null;


	public ChartPanel() {

		InitializeComponent();
		// InitializeChart must follow InitializeComponent because it uses legendChart and
		// chartGrid, which exist only after that call.
		InitializeChart();
	}

	protected override void Dispose(bool disposing) {

		if (disposing) {
			if (components != null) {
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent() {

		chartGrid = new PrintableGridControl();
		legendChart = new CalendarControl();
		spacerPanel = new Panel();
		SuspendLayout();

		chartGrid.BackColor = System.Drawing.Color.White;
		chartGrid.SetBorder((IBorderRenderer)null);
		chartGrid.Dock = System.Windows.Forms.DockStyle.Fill;
		chartGrid.Location = new System.Drawing.Point(136, 2);
		chartGrid.Name = Resources2.ResolveString(475924627);
		chartGrid.Size = new System.Drawing.Size(497, 164);
		chartGrid.TabIndex = 2;
		chartGrid.TabStop = false;
		chartGrid.Text = Resources2.ResolveString(475925803);

		legendChart.BackColor = System.Drawing.Color.White;
		legendChart.SetBorder((IBorderRenderer)null);
		legendChart.Dock = System.Windows.Forms.DockStyle.Left;
		legendChart.Location = new System.Drawing.Point(2, 2);
		legendChart.Name = Resources2.ResolveString(475924636);
		legendChart.Size = new System.Drawing.Size(134, 164);
		legendChart.TabIndex = 3;
		legendChart.TabStop = false;
		legendChart.Text = Resources2.ResolveString(475924636);

		spacerPanel.Dock = System.Windows.Forms.DockStyle.Left;
		spacerPanel.Location = new System.Drawing.Point(136, 2);
		spacerPanel.Name = Resources2.ResolveString(475924670);
		spacerPanel.Size = new System.Drawing.Size(5, 164);
		spacerPanel.TabIndex = 4;

		this.Controls.AddRange(new Control[] { this.spacerPanel, this.chartGrid, this.legendChart});
		DockPadding.All = 2;
		Name = Resources2.ResolveString(475924649);
		Size = new System.Drawing.Size(640, 168);
		this.ResumeLayout(false);
	}

	public void OnSeriesChanged(Account plan, DayRecord information) {

		// Refreshes only when the changed record belongs to the current account and
		// Utils.CompareDates reports the same date as the current one; any other change leaves the
		// chart as it is.
		if ((plan == DiaryDocumentManager.GetActiveDocument().GetCurrentAccount()) && (Utils.CompareDates(information.GetDate(), DiaryDocumentManager.GetActiveDocument().GetCurrentDate()) == 0) )
			RefreshData();
	}

	public void OnSeriesSelected(Account plan) {

		if (plan == DiaryDocumentManager.GetActiveDocument().GetCurrentAccount())
			RefreshData();
	}

	/// <summary>
	/// The day picked on the calendar becomes the shown day.
	/// </summary>
	private void OnLegendDateChanged(object sender, EventArgs e) {

		DiaryDocumentManager.GetActiveDocument().SetDate(legendChart.GetDisplayedDate().Date);
	}

	private void InitializeChart() {

		DiaryDocumentManager.AddSummaryUpdatedHandler(new DataChangedHandler(OnSeriesChanged));
		DiaryDocumentManager.AddTotalsUpdatedHandler(new TotalsUpdatedHandler(OnSeriesChanged));
		DiaryDocumentManager.AddSectionChangedHandler(new SectionChangedHandler(OnSeriesSelected));
		legendChart.AddDateChanged(new EventHandler(OnLegendDateChanged));

		// Income is plotted against the left axis, 0 to 500 with a tick every 50, and expense
		// against the right axis, 0 to 60 with ticks every 10, so each series has its own scale.
		primaryAxis = new AxisOptions(AxisPosition.Left);
		primaryAxis.Minimum = 0;
		primaryAxis.Maximum = 500;
		primaryAxis.SetTickSpacing(50);
		primaryAxis.SetTitle(Resources2.ResolveString(475927991));
		primaryAxis.SetSampleText(Resources2.ResolveString(475927087));
		ChartModel incomeModel = new ChartModel(primaryAxis, new BarRenderer());

		incomeSeries = new ChartSeries(Resources2.ResolveString(475924294));
		incomeSeries.SetStyle(ChangeKind.aqc);
		for (int i=0; i<14; i++)
			incomeSeries.AddValue(0);
		incomeModel.AddSeries(incomeSeries);

		AxisOptions secondaryAxis = new AxisOptions(AxisPosition.Right);
		secondaryAxis.Minimum = 0;
		secondaryAxis.Maximum = 60;
		secondaryAxis.SetTickSpacing(10);
		secondaryAxis.SetTitle(Resources2.ResolveString(475924705));
		secondaryAxis.SetSampleText(Resources2.ResolveString(475927968));
		ChartModel expenseModel = new ChartModel(secondaryAxis, new BarRenderer());

		expenseSeries = new ChartSeries(Resources2.ResolveString(475924348));
		expenseSeries.SetStyle(ChangeKind.aqd);
		for (int i=0; i<14; i++)
			expenseSeries.AddValue(0);
		expenseModel.AddSeries(expenseSeries);

		AxisOptions dateAxis = new AxisOptions(AxisPosition.Bottom);
		// Indexes 0 to 13 sit inside a range widened by half a slot on each side, so the first and
		// last bars are not cut off at the edges.
		dateAxis.Minimum = -.5;
		dateAxis.Maximum = 13.5;
		dateAxis.SetTickSpacing(1);
		dateAxis.SetLabelFormatter(new AxisFormatter(FormatAxisLabel));
		dateAxis.SetShowPoints(false);
		dateAxis.SetSampleText(string.Format(Resources2.ResolveString(475928016), System.DateTime.Now));

		ChartDataSet dataSet = chartGrid.Table();
		dataSet.SetIndexAxis(dateAxis);
		dataSet.AddModel(incomeModel);
		dataSet.AddModel(expenseModel);
		dataSet.SetMargins(new Insets(1, 2, 1, 2));
		dataSet.SetTitle(Resources2.ResolveString(475924251) + 14 + Resources2.ResolveString(475924277));
		dataSet.SetLegendVisible(true);
		
		chartGrid.TooltipFunction += new SelectionChangedHandler(FormatTooltip);
		chartGrid.ApplyColorStyles();
	}

	private string FormatTooltip(ChartDataSet dataSet, BarGroup group, int index) {

		// Maps a bar index back to a day: for current date D, index 0 is D minus 13 days and index
		// 13 is D itself.
		DateTime dT = DiaryDocumentManager.GetActiveDocument().GetCurrentDate().AddDays(-13);
		dT = dT.AddDays(index);
		return string.Format(Resources2.ResolveString(475924256), group.GetName(), group.GetSegment(index).GetValue(), dT);
	}

	private string FormatAxisLabel(ValueAxis axis, double value) {

		// The axis value is truncated to an int and mapped to a day in the same way as in
		// FormatTooltip.
		int k = (int)value;
		DateTime dT = DiaryDocumentManager.GetActiveDocument().GetCurrentDate().AddDays(-13);
		dT = dT.AddDays(k);
		return string.Format(Resources2.ResolveString(475928016), dT);
	}

	public void RefreshData() {

		Account thisPlan = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
		DateTime ds = DiaryDocumentManager.GetActiveDocument().GetCurrentDate();
		legendChart.SetDisplayedDate(ds);
		legendChart.Invalidate();
		// Starts thirteen days back and steps one day per slot. Days with no record show 0; other
		// days show the accrued amounts rounded to whole numbers, so 123.6 becomes 124.
		ds = ds.AddDays(-13);
		for (int i=0; i<14; i++) {
			DayRecord info = thisPlan.Entries().Find(ds);
			if (info != null) {
				incomeSeries.SetValue(i, (int)Math.Round(info.GetAccruedIncome()));
				expenseSeries.SetValue(i, (int)Math.Round(info.GetAccruedExpense()));
			} else {
				incomeSeries.SetValue(i, 0);
				expenseSeries.SetValue(i, 0);
			}
			ds = ds.AddDays(1);
		}
		// Recompute runs only after all fourteen slots are set, and the grid is then invalidated
		// so it repaints.
		chartGrid.Table().Recompute();
		chartGrid.Invalidate();
	}

	public int GetLabelHeight() {
		return legendChart.GetPreferredSize().Height;
	}
}
