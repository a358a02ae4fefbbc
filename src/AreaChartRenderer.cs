/*
 * Turns each reporting period of the active diary document into a percentage chart in which every
 * entry category is one series showing its share of that period's overall total. Render builds a
 * single 0–105 value axis and one ChartSeries per category, then resolves the date range. It then
 * passes itself to Utils.CountDaysWithRecords as the DayVisitor. AccumulateValues adds up
 * per-category and overall totals for a period, and ApplyPercentages turns them into one value or
 * empty point per category and clears them. The series and totals arrays are indexed by each
 * category's GetIndex and are created in Render, before the period walk.
 */
using System;


/// <summary>
/// 饼状图绘图器
/// </summary>
public sealed class AreaChartRenderer : ReportFormatter, DayVisitor
{
    // 对应的参数
    private AreaChartDefinition graphParam = null;
    // 的起止时间
    private DateTime startTime = DateTime.Now;
    private DateTime stopTime = DateTime.Now;
    // 每一栏的颜色索引及信息
    protected ChartSeries[] series = null;
    // 累计的各科目的金额
    private float[] totalAmount = null;
    // 累计的收入与开支总金额
    private float ioTotalAmount = 0.0f;

    /// <summary>
    /// 与指定的绘图格式相对应
    /// </summary>
    /// <param name="param">绘图格式</param>
    public AreaChartRenderer(AreaChartDefinition param)
    {
        graphParam = param;
    }

    /// <summary>
    /// 根据日记帐绘制图表
    /// </summary>
    /// <param name="graphObject">指定的绘图对象</param>
    public override void Render(ChartDataSet graphObject)
    {
        // Without an active document there are no categories or ledger, so the chart object is
        // left exactly as it was rather than cleared.
        if (DiaryDocumentManager.GetActiveDocument() == null)
            return;
        // 开启账簿
        Account ledger = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
        // 绘制方式，在绘制图时供参考
        BarRendererBase currency = graphParam.GetDisplayMode().Handler();

        // 纵坐标，即百分比
        AxisOptions valueAxis = new AxisOptions(AxisPosition.Left);
        valueAxis.Minimum = 0.0;
        // Shares run from 0 to 100, so a maximum of 105 leaves a little room above a full 100%
        // value.
        valueAxis.Maximum = 105.0;
        valueAxis.SetTickSpacing(10);
        valueAxis.SetGridVisible(true);
        valueAxis.SetTitle("Label");
        valueAxis.SetSampleText("");
        ChartModel valueField = new ChartModel(valueAxis, currency);

        // 设置每一栏的颜色及目标
        series = new ChartSeries[DiaryDocumentManager.GetActiveDocument().GetCategories().Count];
        totalAmount = new float[DiaryDocumentManager.GetActiveDocument().GetCategories().Count];
        // Reset here so a second Render on the same renderer does not start with totals left over
        // from an earlier walk.
        ioTotalAmount = 0.0f;
        foreach (EntryCategory iem in DiaryDocumentManager.GetActiveDocument().GetCategories())
        {
            series[iem.GetIndex()] = new ChartSeries(iem.GetDisplayName());
            // Colours cycle through the profile palette by index modulo its length; with 8
            // colours, category 9 reuses the colour at position 1.
            series[iem.GetIndex()].SetStyle(DiaryDocumentManager.GetProfile().GetColors()[iem.GetIndex() % DiaryDocumentManager.GetProfile().GetColors().Length]);
            valueField.AddSeries(series[iem.GetIndex()]);
            totalAmount[iem.GetIndex()] = 0.0f;
        }

        // 开始绘图
        startTime = graphParam.GetStartDate();
        stopTime = graphParam.GetEndDate();
        // Start and stop are adjusted in place for the period; FormatTick and GetRowText later
        // read these adjusted fields, not the definition's dates.
        Utils.AdjustWeekRange(ref startTime, ref stopTime, graphParam.GetPeriod());
        // 累计银行账户余额和各科目的金额，绘制最后一天，即截至日期
        int stopDrawingDay = Utils.CountDaysWithRecords(ledger, startTime, stopTime, graphParam.GetPeriod(), this);

        // 横坐标
        AxisOptions indexAxis = new AxisOptions(AxisPosition.Bottom);
        indexAxis.Minimum = -0.5;
        // With 4 positions the axis runs from −0.5 to 3.5, so positions 0 to 3 each sit centred in
        // their own slot.
        indexAxis.Maximum = (double)(stopDrawingDay - 1) + 0.5;
        indexAxis.SetTickSpacing(1);
        indexAxis.SetTitle("Date");
        indexAxis.SetLabelFormatter(new AxisFormatter(FormatTick));
        indexAxis.SetSampleText(DateTime.Now + " Label");
        indexAxis.SetGridVisible(true);

        graphObject.Clear();
        graphObject.SetIndexAxis(indexAxis);
        graphObject.AddModel(valueField);
        graphObject.SetMargins(new Insets(10, 10, 10, 10));
        graphObject.SetTitle(string.Format("REM Multi Range Piechart Comparator: {0} from {1} between {2} and {3} at {4}", graphParam.Name(), ledger.Name(), startTime, stopTime, graphParam.GetPeriod().GetDisplayName()));
        graphObject.SetLegendVisible(true);
    }

    // <<IDrawDocumentCirculator>>
    /// <summary>
    /// 在指定的期间中，累计各栏的金额
    /// </summary>
    /// <param name="atDate">经过的时间</param>
    /// <param name="cycledDocuments">本期间的日记帐</param>
    public void AccumulateValues(DateTime atDate, DayRecord cycledDocuments)
    {
        foreach (EntryCategory iem in DiaryDocumentManager.GetActiveDocument().GetCategories())
        {
            // A category total exactly equal to DiaryDocumentManager.ScaleFactor is not added; any
            // other value, including negative ones, is summed.
            if (cycledDocuments.GetTotals().GetCategoryTotal(iem).GetValue(Metric2.Metric208) != DiaryDocumentManager.ScaleFactor)
                totalAmount[iem.GetIndex()] += cycledDocuments.GetTotals().GetCategoryTotal(iem).GetValue(Metric2.Metric208);
        }

        // The overall total follows the same rule, so it is the denominator for every category in
        // ApplyPercentages.
        if (cycledDocuments.GetTotals().GetTotal().GetValue(Metric2.Metric208) != DiaryDocumentManager.ScaleFactor)
            ioTotalAmount += cycledDocuments.GetTotals().GetTotal().GetValue(Metric2.Metric208);
    }

    /// <summary>
    /// 做完一次周期性的统计后，整理本次结果
    /// </summary>
    /// <param name="atDate">经历的日期</param>
    /// <param name="isEmpty">本期间没有日记帐</param>
    public void ApplyPercentages(DateTime atDate, bool isEmpty)
    {
        foreach (EntryCategory iem in DiaryDocumentManager.GetActiveDocument().GetCategories())
        {
            // An empty period, or an overall total of zero, adds an empty point instead of
            // dividing by zero; the series still gains one entry per period either way.
            if (isEmpty)
                // 这个日期没有有效的数据，柱子应该消失
                series[iem.GetIndex()].AddEmpty();
            else if (ioTotalAmount == 0.0f)
                // 总金额为零
                series[iem.GetIndex()].AddEmpty();
            else
                series[iem.GetIndex()].AddValue(totalAmount[iem.GetIndex()] * 100 / ioTotalAmount);
            // Totals are cleared per period, so each point covers only the records of its own
            // period.
            totalAmount[iem.GetIndex()] = 0.0f;
        }
        ioTotalAmount = 0.0f;
    }

    /// <summary>
    /// 横坐标每个刻度的标记
    /// </summary>
    /// <param name="graphObject">描绘对象</param>
    /// <param name="time">刻度</param>
    /// <returns>指定刻度的标记</returns>
    public override string GetRowText(BarGroup graphObject, int time)
    {
        string timeDesc = FormatPeriodRange(time, startTime, stopTime, graphParam.GetPeriod());
        // The label has three lines: the series name, the value rounded to a whole number followed
        // by %, and the period description.
        return string.Format("{0}\n{1:f0}%\n{2}", graphObject.GetName(), graphObject.GetSegment(time).GetValue(), timeDesc);
    }

    /// <summary>
    /// 显示日期刻度时，特殊的显示方法
    /// </summary>
    /// <param name="currentPositionCalc">坐标轴</param>
    /// <param name="tickValue">刻度值</param>
    /// <returns>该刻度的标记方式</returns>
    private string FormatTick(ValueAxis currentPositionCalc, double tickValue)
    {
        // The tick value is truncated to an int position before it is turned into a period label.
        return FormatPeriodLabel((int)tickValue, startTime, graphParam.GetPeriod());
    }
}
