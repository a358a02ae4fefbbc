/*
 * Shows the current account's current day in a docked layout: a calendar on the left, and on the
 * right a TrendChart nutrient table next to a grid holding a bar chart of four ChartSeries with
 * three values each. Index 0 of every series holds the account's rates, index 1 the shares in the
 * day's totals, and index 2 the shares of whatever DiaryDocumentManager.FindPluginValue returns
 * when the application goes idle. RefreshCharts fills indexes 0 and 1 whenever the document
 * manager reports a change for the current account, or for its current day. The idle handler fills
 * index 2. Picking a calendar date sets the document's date, and Dispose removes the handlers that
 * Initialize added.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// تراز جاری یک روز را نمایش می‌دهد
/// </summary>
public sealed class ChartView : UserControl
{
    //- دریچهٔ نمایش تراز
    private TrendChart trendChart;

    private CalendarControl legendChart;

    //- بخش فاصله‌گذاری بین نمایشگر تاریخ و دیگر دریچه‌ها
    private Panel spacerPanel;

    /// <summary>
    /// Each of the four series gets three zero values in Initialize, so SetValue can address
    /// indexes 0 to 2.
    /// </summary>
    private ChartSeries series1;

    private ChartSeries series2;

    private ChartSeries series3;

    private ChartSeries series4;

    //- آخرین انتخاب ارسال شده در فرمان داخلی نمودار
    private object lastSelection;

    private Panel chartPanel;

    private PrintableGridControl nutrientGrid;

    private Splitter splitter;

    //- مفهوم پنل که محل قرار گیری نمودارهای درصد مصرف هر ماده مغذی است
    private HostPanel hostPanel;

    //- مدیریت مفهومی درون کنترل تنظیمات
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// ایجاد یک دریچه برای نمایش تراز فعلی روز انتخاب شده
    /// </summary>
    public ChartView()
    {
        InitializeComponent();
        Initialize();
    }

    /// <summary>
    /// Delegates built again from the same instance method compare equal, so these removals match
    /// the subscriptions made in Initialize.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            System.Windows.Forms.Application.Idle -= new System.EventHandler(OnApplicationIdle);
            DiaryDocumentManager.RemoveSummaryUpdatedHandler(new DataChangedHandler(HandleDayChanged));
            DiaryDocumentManager.RemoveSectionChangedHandler(new SectionChangedHandler(HandleDayChanged));

            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Controls added later are docked first, so legendChart takes the left edge, spacerPanel sits
    /// beside it and chartPanel fills the rest; inside chartPanel, hostPanel and splitter dock
    /// right and nutrientGrid fills what is left.
    /// </summary>
    private void InitializeComponent()
    {
        this.legendChart = new CalendarControl();
        this.spacerPanel = new System.Windows.Forms.Panel();
        this.chartPanel = new System.Windows.Forms.Panel();
        this.nutrientGrid = new PrintableGridControl();
        this.splitter = new System.Windows.Forms.Splitter();
        this.hostPanel = new HostPanel();
        this.chartPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // legendChart
        // 
        this.legendChart.BackColor = System.Drawing.Color.White;
        this.legendChart.SetBorder(null);
        this.legendChart.Dock = System.Windows.Forms.DockStyle.Left;
        this.legendChart.Location = new System.Drawing.Point(2, 2);
        this.legendChart.Name = Resources2.ResolveString(475924636);
        this.legendChart.Size = new System.Drawing.Size(134, 164);
        this.legendChart.TabIndex = 3;
        this.legendChart.TabStop = false;
        this.legendChart.Text = Resources2.ResolveString(475924636);
        // 
        // spacerPanel
        // 
        this.spacerPanel.Dock = System.Windows.Forms.DockStyle.Left;
        this.spacerPanel.Location = new System.Drawing.Point(136, 2);
        this.spacerPanel.Name = Resources2.ResolveString(475924670);
        this.spacerPanel.Size = new System.Drawing.Size(5, 164);
        this.spacerPanel.TabIndex = 4;
        // 
        // chartPanel
        // 
        this.chartPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.nutrientGrid,
                                                                          this.splitter,
                                                                          this.hostPanel});
        this.chartPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.chartPanel.Location = new System.Drawing.Point(141, 2);
        this.chartPanel.Name = Resources2.ResolveString(475923317);
        this.chartPanel.Size = new System.Drawing.Size(497, 164);
        this.chartPanel.TabIndex = 5;
        this.chartPanel.Resize += new System.EventHandler(this.Panel4_Resize);
        // 
        // nutrientGrid
        // 
        this.nutrientGrid.BackColor = System.Drawing.Color.White;
        this.nutrientGrid.SetBorder(null);
        this.nutrientGrid.Dock = System.Windows.Forms.DockStyle.Fill;
        this.nutrientGrid.Name = Resources2.ResolveString(475924627);
        this.nutrientGrid.Size = new System.Drawing.Size(284, 164);
        this.nutrientGrid.TabIndex = 5;
        this.nutrientGrid.TabStop = false;
        this.nutrientGrid.Text = Resources2.ResolveString(475925803);
        // 
        // splitter
        // 
        this.splitter.Dock = System.Windows.Forms.DockStyle.Right;
        this.splitter.Location = new System.Drawing.Point(284, 0);
        this.splitter.Name = Resources2.ResolveString(475923296);
        this.splitter.Size = new System.Drawing.Size(5, 164);
        this.splitter.TabIndex = 4;
        this.splitter.TabStop = false;
        // 
        // hostPanel
        // 
        this.hostPanel.BackColor = System.Drawing.Color.White;
        this.hostPanel.SetBorder(null);
        this.hostPanel.Dock = System.Windows.Forms.DockStyle.Right;
        this.hostPanel.Location = new System.Drawing.Point(289, 0);
        this.hostPanel.Name = Resources2.ResolveString(475923216);
        this.hostPanel.Size = new System.Drawing.Size(208, 164);
        this.hostPanel.TabIndex = 3;
        this.hostPanel.TabStop = false;
        // 
        // ChartView
        // 
        this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                      this.chartPanel,
                                                                      this.spacerPanel,
                                                                      this.legendChart});
        this.DockPadding.All = 2;
        this.Name = Resources2.ResolveString(475923212);
        this.Size = new System.Drawing.Size(640, 168);
        this.chartPanel.ResumeLayout(false);
        this.ResumeLayout(false);
    }
    #endregion

    /// <summary>
    /// Refreshes only when the change is for the current account and for a day whose date part
    /// equals the document's current date; CompareDates ignores the time of day.
    /// </summary>
    public void HandleDayChanged(Account account, DayRecord day)
    {
        if (account == DiaryDocumentManager.GetActiveDocument().GetCurrentAccount() && Utils.CompareDates(day.GetDate(), DiaryDocumentManager.GetActiveDocument().GetCurrentDate()) == 0) RefreshCharts();
    }

    /// <summary>
    /// Same account check without a date, so any change for the current account triggers a refresh.
    /// </summary>
    public void HandleDayChanged(Account account)
    {
        if (account == DiaryDocumentManager.GetActiveDocument().GetCurrentAccount()) RefreshCharts();
    }

    /// <summary>
    /// ایجاد کنترل‌ها و مؤلفه‌های کاربرگ
    /// </summary>
    private void Initialize()
    {
        // Every subscription made here is undone in Dispose.
        System.Windows.Forms.Application.Idle += new System.EventHandler(OnApplicationIdle);

        DiaryDocumentManager.AddSummaryUpdatedHandler(new DataChangedHandler(HandleDayChanged));
        DiaryDocumentManager.AddSectionChangedHandler(new SectionChangedHandler(HandleDayChanged));
        legendChart.AddDateChanged(new EventHandler(OnLegendDateChanged));

        //- نمایشگر مربع تراز
        trendChart = new TrendChart();
        // The trend chart is hosted in hostPanel and disabled; LoadSeries adds one row per metric.
        hostPanel.Attach(trendChart);
        trendChart.Enabled = false;
        trendChart.LoadSeries();

        //- نمایشگر نمودارهای مصرف

        //-- محور پایه برای سنجش مقدار درصد مصرف مواد مغذی
        ChartModel im;

        // The bottom axis runs from 0 to 100 in steps of 10, the percentage scale, with its labels
        // hidden.
        AxisOptions ie = new AxisOptions(AxisPosition.Bottom);
        ie.Minimum = 0d;
        ie.Maximum = 100d;
        ie.SetTickSpacing(10d);
        ie.SetSampleText(Resources2.ResolveString(475927968));
        ie.SetLabelsVisible(false);

        im = new ChartModel(ie, new ChartStyle());
        series2 = new ChartSeries(Resources2.ResolveString(475927509));
        series2.SetStyle((object)ChangeKind.apz);

        // Three slots: the account's rates, the day's totals and the current selection.
        series2.AddValue(0d);
        series2.AddValue(0d);
        series2.AddValue(0d);
        im.AddSeries(series2);

        series3 = new ChartSeries(Resources2.ResolveString(475927498));
        series3.SetStyle((object)ChangeKind.aqa);

        series3.AddValue(0d);
        series3.AddValue(0d);
        series3.AddValue(0d);
        im.AddSeries(series3);

        series1 = new ChartSeries(Resources2.ResolveString(475927540));
        series1.SetStyle((object)ChangeKind.apy);

        series1.AddValue(0d);
        series1.AddValue(0d);
        series1.AddValue(0d);
        im.AddSeries(series1);

        series4 = new ChartSeries(Resources2.ResolveString(475927522));
        series4.SetStyle((object)ChangeKind.aqb);

        series4.AddValue(0d);
        series4.AddValue(0d);
        series4.AddValue(0d);
        im.AddSeries(series4);

        // The left axis spans -0.5 to 2.5 with ticks at 0, 1 and 2, one for each slot of a series,
        // and FormatAxisLabel names the ticks.
        AxisOptions iDefaultNutrientsExist = new AxisOptions(AxisPosition.Left);
        iDefaultNutrientsExist.Minimum = -0.5;
        iDefaultNutrientsExist.Maximum = 2.5;
        iDefaultNutrientsExist.SetTickSpacing(1d);
        iDefaultNutrientsExist.SetSampleText(Resources2.ResolveString(475928639));
        iDefaultNutrientsExist.SetLabelFormatter(new AxisFormatter(FormatAxisLabel));
        iDefaultNutrientsExist.SetShowPoints(false);

        ChartDataSet iInstructionsFor = nutrientGrid.Table();
        iInstructionsFor.SetIndexAxis((ValueAxis)iDefaultNutrientsExist); // به عنوان قلم
        iInstructionsFor.AddModel((ChartLabel)im);
        iInstructionsFor.SetTitle(Resources2.ResolveString(475923237));
        iInstructionsFor.SetLegendVisible(true);

        nutrientGrid.TooltipFunction += new SelectionChangedHandler(GetTooltip);
        nutrientGrid.ApplyColorStyles();

        hostPanel.GetFrame().SetBorder(null);
    }

    /// <summary>
    /// نمایش مقادیر انتخاب جاری به طور برجسته
    /// </summary>
    private void OnApplicationIdle(object sender, EventArgs e)
    {
        // Runs on every idle pass. Values are recomputed only when the selection differs from
        // lastSelection by reference, and the grid is redrawn only then. A null selection clears
        // slot 2 on each pass, and any other object type leaves slot 2 as it was.
        object selection = DiaryDocumentManager.FindPluginValue();

        if (selection == null)
        {
            series1.SetValue(2, 0d);

            series2.SetValue(2, 0d);

            series3.SetValue(2, 0d);

            series4.SetValue(2, 0d);
        }
        else if (selection is FoodItem)
        {
            FoodItem id = (FoodItem)selection;

            if (id != lastSelection)
            {
                NutrientSummary im = id.GetNutrients().GetSummary();

                series1.SetValue(2, im.GetPrimaryShare());

                series2.SetValue(2, im.GetSecondaryShare());

                series3.SetValue(2, im.GetTertiaryShare());

                series4.SetValue(2, im.GetOtherShare());
            }
        }
        else if (selection is ActivityEntry)
        {
            //- فرمان برنامه غذایی
            ActivityEntry id = (ActivityEntry)selection;

            if (id != lastSelection)
            {
                NutrientSummary im = id.GetDetails().GetSummary();

                series1.SetValue(2, im.GetPrimaryShare());

                series2.SetValue(2, im.GetSecondaryShare());

                series3.SetValue(2, im.GetTertiaryShare());

                series4.SetValue(2, im.GetOtherShare());
            }
        }

        if (selection != lastSelection)
        {
            //- مقدار برگ جاری را نگهدار
            nutrientGrid.Invalidate();

            lastSelection = selection;
        }
    }

    /// <summary>
    /// بازگشت برچسب برای قطاع
    /// </summary>
    private string GetTooltip(ChartDataSet dataSet, BarGroup group, int index)
    {
        // Formats the bar's group name together with the value of its segment at the given index.
        return string.Format(Resources2.ResolveString(475923421), group.GetName(), group.GetSegment(index).GetValue());
    }

    /// <summary>
    /// بازگشت برچسب محور
    /// </summary>
    private string FormatAxisLabel(ValueAxis axis, double value)
    {
        // The cast truncates, and only the ticks 0, 1 and 2 get labels; any other value gets an
        // empty string.
        switch ((int)value)
        {
            case 0:
                return Resources2.ResolveString(475923443);
            case 1:
                return Resources2.ResolveString(475928639);
            case 2:
                return Resources2.ResolveString(475923633);
        }

        return string.Empty;
    }

    /// <summary>
    /// The day picked on the calendar becomes the shown day.
    /// </summary>
    private void OnLegendDateChanged(object sender, EventArgs e)
    {
        // Only the date part of the calendar's date is passed on.
        DiaryDocumentManager.GetActiveDocument().SetDate(legendChart.GetDisplayedDate().Date);
    }

    /// <summary>
    /// روزآمدی محتوای کنترل
    /// </summary>
    public void RefreshCharts()
    {
        // Reads the account and the date from the active document on each call, so the view
        // follows the document's current state.
        Account iNutritionalFacts = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
        DateTime iBalanceOfNutrients = DiaryDocumentManager.GetActiveDocument().GetCurrentDate();
        DayRecord iMenu = iNutritionalFacts.Entries().Find(iBalanceOfNutrients);

        //- اطمینان از وجود مربع تراز
        if (iMenu == null)
        {
            // A day with no record gets an empty DayRecord added to the account, so showing a day
            // creates its record.
            iMenu = new DayRecord();
            iMenu.SetDate(iBalanceOfNutrients);
            iNutritionalFacts.Entries().Add(iMenu);
        }

        //- روزآمدسازی نمایش‌ها
        legendChart.SetDisplayedDate(iBalanceOfNutrients);
        legendChart.Invalidate();
        trendChart.Invalidate();

        //- روزآمدسازی نمودارها
        trendChart.SetDayTotals(iMenu.GetTotals().GetTotal());
        NutrientSummary iTotalNutritionalFacts = iMenu.GetTotals().GetTotal().GetSummary();
        series1.SetValue(1, iTotalNutritionalFacts.GetPrimaryShare());
        series2.SetValue(1, iTotalNutritionalFacts.GetSecondaryShare());
        series3.SetValue(1, iTotalNutritionalFacts.GetTertiaryShare());
        series4.SetValue(1, iTotalNutritionalFacts.GetOtherShare());

        // Slot 0 uses the account's rates only when ThirdRate, QuarterRate or HalfRate is
        // non-zero; WeeklyRate alone does not count, e.g. with only WeeklyRate set, all four slots
        // become 0.
        if (iNutritionalFacts.ThirdRate() != 0 || iNutritionalFacts.QuarterRate() != 0 || iNutritionalFacts.HalfRate() != 0)
        {
            series1.SetValue(0, iNutritionalFacts.ThirdRate());
            series2.SetValue(0, iNutritionalFacts.QuarterRate());
            series3.SetValue(0, iNutritionalFacts.HalfRate());
            series4.SetValue(0, iNutritionalFacts.WeeklyRate());
        }
        else
        {
            series1.SetValue(0, 0d);
            series2.SetValue(0, 0d);
            series3.SetValue(0, 0d);
            series4.SetValue(0, 0d);
        }

        nutrientGrid.Invalidate();
    }

    /// <summary>
    /// بازگشت ارتفاع بخش راهنما
    /// </summary>
    public int GetLegendHeight()
    {
        return legendChart.GetPreferredSize().Height;
    }

    private void Panel4_Resize(object sender, EventArgs e)
    {
        //- محاسبهٔ حداکثر عرض بخش نمودارهای درصد سرانگشت مواد مغذی

        int lpMax = trendChart.GetPlotOffset();

        // SplitPosition sizes the right-docked hostPanel. It gets the trend chart's full width
        // unless that leaves the grid less than 150 pixels, and never drops below 25: with
        // chartPanel 300 wide and an offset of 200, lpMax becomes 150; with a width of 100 it
        // becomes -50, so Math.Max gives 25.
        if (chartPanel.Width - lpMax < 150) lpMax = chartPanel.Width - 150;

        splitter.SplitPosition = Math.Max(25, lpMax);
    }
}
