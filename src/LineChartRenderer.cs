/*
 * Builds a percentage chart in which each UnitCategory is a series. Each series shows how much of
 * a period's positive transaction amounts went to that category, relative to the period's overall
 * total. Render sets up a 0–105 axis and one series per entry of UnitCategory.All, resolves the
 * dates and passes itself to Utils.CountDaysWithRecords as the DayVisitor. AccumulateValues sorts
 * each positive transaction amount into totalAmount and adds the day total to bankTotalAmount, and
 * ApplyPercentages turns them into one value per category and resets them. The arrays are indexed
 * by UnitCategory.GetIndex.
 */
using System;

/// <summary>
/// 饼状图绘图器
/// </summary>
public sealed class LineChartRenderer : ReportFormatter, DayVisitor
{
    // 对应的参数
    private LineChartDefinition graphParam = null;
    // 的起止时间
    private DateTime startTime = DateTime.Now;
    private DateTime stopTime = DateTime.Now;
    // 每一栏的颜色索引及信息
    private ChartSeries[] columnStyle = null;
    // 累计的各科目的金额
    private float[] totalAmount = null;
    // 累计的银行账户总金额
    private float bankTotalAmount = 0.0f;

    /// <summary>
    /// 与指定的绘图格式相对应
    /// </summary>
    /// <param name="param">绘图格式</param>
    public LineChartRenderer(LineChartDefinition param)
    {
        graphParam = param;
    }

    /// <summary>
    /// 根据日记帐绘制图表
    /// </summary>
    /// <param name="graphObject">指定的绘图对象</param>
    public override void Render(ChartDataSet graphObject)
    {
        if (DiaryDocumentManager.GetActiveDocument() == null)
            return;
        // 开启账簿
        Account ledger = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
        // 绘制方式，在绘制图时供参考
        BarRendererBase currency = graphParam.GetDisplayMode().Handler();

        // 纵坐标，即百分比
        AxisOptions valueAxis = new AxisOptions(AxisPosition.Left);
        valueAxis.Minimum = 0.0;
        valueAxis.Maximum = 105.0;
        valueAxis.SetTickSpacing(10);
        valueAxis.SetGridVisible(true);
        valueAxis.SetTitle("Label");
        valueAxis.SetSampleText("");
        ChartModel valueField = new ChartModel(valueAxis, currency);

        // 设置每一栏的颜色及目标
        columnStyle = new ChartSeries[UnitCategory.All.GetCount()];
        totalAmount = new float[UnitCategory.All.GetCount()];
        foreach (UnitCategory outFlag in UnitCategory.All)
        {
            columnStyle[outFlag.GetIndex()] = new ChartSeries(outFlag.GetDisplayName());
            // Colours cycle through the profile palette by index modulo its length, so with more
            // categories than colours some colours repeat.
            columnStyle[outFlag.GetIndex()].SetStyle(DiaryDocumentManager.GetProfile().GetColors()[outFlag.GetIndex() % (DiaryDocumentManager.GetProfile().GetColors().Length)]);
            valueField.AddSeries(columnStyle[outFlag.GetIndex()]);
            totalAmount[outFlag.GetIndex()] = 0.0f;
        }
        // Reset so a repeated Render does not start with a total left from an earlier walk.
        bankTotalAmount = 0.0f;

        // 开始绘图
        startTime = graphParam.GetStartDate();
        stopTime = graphParam.GetEndDate();
        // Start and stop are adjusted in place; tick and row labels later read these adjusted
        // values.
        Utils.AdjustWeekRange(ref startTime, ref stopTime, graphParam.GetPeriod());
        // 累计银行账户余额和各科目的金额，绘制最后一天，即截至日期
        int stopDrawingDay = Utils.CountDaysWithRecords(ledger, startTime, stopTime, graphParam.GetPeriod(), this);

        // 横坐标
        AxisOptions indexAxis = new AxisOptions(AxisPosition.Bottom);
        indexAxis.Minimum = -0.5;
        // With 4 positions the axis spans −0.5 to 3.5, so positions 0 to 3 are centred.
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
    /// 在指定的期间中，银行账户中的钱会增加
    /// </summary>
    /// <param name="atDate">经过的时间</param>
    /// <param name="cycledDocuments">本期间的日记帐</param>
    public void AccumulateValues(DateTime atDate, DayRecord cycledDocuments)
    {
        foreach (ActivityEntry item in cycledDocuments.GetTransactions())
        {
            // Only amounts above zero are spread over categories; zero and negative amounts are
            // left out of totalAmount.
            if (item.GetDetails().GetValue(Metric2.Metric208) > 0)
            {
                FoodItem toAccount = item.GetDay();
                // An amount goes wholly to the Default category when the entry's FoodItem is None
                // or the amount equals ScaleFactor. Otherwise Distribute receives the array by ref
                // and adds the amount into it.
                if ((toAccount == FoodItem.None) || (item.GetDetails().GetValue(Metric2.Metric208) == DiaryDocumentManager.ScaleFactor))
                    // 这是一笔现金交易，来自于银行账户
                    totalAmount[UnitCategory.Default.GetIndex()] += item.GetDetails().GetValue(Metric2.Metric208);
                else
                    toAccount.Distribute(ref totalAmount, (item.GetDetails().GetValue(Metric2.Metric208)));
            }
        }

        // The day total is the denominator for every category; a total equal to ScaleFactor is
        // left out.
        if (cycledDocuments.GetTotals().GetTotal().GetValue(Metric2.Metric208) != DiaryDocumentManager.ScaleFactor)
            bankTotalAmount += cycledDocuments.GetTotals().GetTotal().GetValue(Metric2.Metric208);
    }

    /// <summary>
    /// 做完一次周期性的统计后，整理本次结果
    /// </summary>
    /// <param name="atDate">经历的日期</param>
    /// <param name="isEmpty">本期间没有日记帐</param>
    public void ApplyPercentages(DateTime atDate, bool isEmpty)
    {
        foreach (UnitCategory outFlag in UnitCategory.All)
        {
            // An empty period, or a zero overall total, gives an empty point rather than a
            // division by zero.
            if (isEmpty)
                // 这个日期没有有效的数据，柱子应该消失
                columnStyle[outFlag.GetIndex()].AddEmpty();
            else if (bankTotalAmount == 0.0f)
                // 银行账户上没有钱
                columnStyle[outFlag.GetIndex()].AddEmpty();
            else
                columnStyle[outFlag.GetIndex()].AddValue(totalAmount[outFlag.GetIndex()]*100/bankTotalAmount);
            // Per-category and overall totals are both cleared, so each point reflects only its
            // own period.
            totalAmount[outFlag.GetIndex()] = 0.0f;
        }
        bankTotalAmount = 0.0f;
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
        // The label has three lines: the category name, the value rounded to a whole percent, and
        // the period description.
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
        return FormatPeriodLabel((int)tickValue, startTime, graphParam.GetPeriod());
    }
}
