/*
 * Draws the comparison chart. Each non-empty range string from the definition that forms a valid
 * Metric becomes its own series, and metrics whose units share a display name share one value
 * axis. Render builds the metrics, series and axes, then resolves the date range and passes itself
 * to Utils.CountDaysWithRecords as the DayVisitor. AccumulateValues adds each metric's value for a
 * period and widens its axis, and ApplyPercentages plots the per-period average and clears the
 * sums. All three walk cmpRanges in the same order, so position i matches pieStyle, totalCount and
 * totalCount2.
 */
using System;
using System.Collections;

/// <summary>
/// 饼状图绘图器
/// </summary>
public sealed class ComparisonChartRenderer : ReportFormatter, DayVisitor
{
    // 对应的参数
    private ComparisonChartDefinition graphParam = null;
    /// <summary>
    /// One series per metric, in the same order as cmpRanges.
    /// </summary>
    private ChartSeries[] pieStyle = null;
    /// <summary>
    /// Maps a unit's display name to its ChartModel, so every metric with that unit adds its series
    /// to the same axis.
    /// </summary>
    private Hashtable rangeStyle = null;
    /// <summary>
    /// Holds the same models in creation order, which is the order they are added to the chart,
    /// since Hashtable enumeration order is not defined.
    /// </summary>
    private ArrayList addedRanges = null;
    /// <summary>
    /// totalCount sums each metric's counted values for the current period, and totalCount2 counts
    /// how many values went into that sum.
    /// </summary>
    private float[] totalCount = null;
    private int[] totalCount2 = null;
    // 的起止时间
    private DateTime startTime = DateTime.Now;
    private DateTime stopTime = DateTime.Now;
    // 比较时的范围取值
    private ArrayList cmpRanges = null;

    /// <summary>
    /// 与指定的绘图格式相对应
    /// </summary>
    /// <param name="param">绘图格式</param>
    public ComparisonChartRenderer(ComparisonChartDefinition param)
    {
        graphParam = param;
    }

    /// <summary>
    /// 根据日记帐绘制饼状图
    /// </summary>
    /// <param name="graphObject">指定的绘图对象</param>
    public override void Render(ChartDataSet graphObject)
    {
        if (DiaryDocumentManager.GetActiveDocument() == null)
            return;
        // Recreated on each Render, so models and axes from an earlier drawing are not reused.
        rangeStyle = new Hashtable();
        addedRanges = new ArrayList();
        // 开启账簿
        Account ledger = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
        // 自动在第一个线条的左端设置图标
        AxisPosition axisPosition = AxisPosition.Left;
        // 各区间集合
        cmpRanges = new ArrayList();
        foreach (string rangeString in graphParam.Items)
        {
            // Empty strings, such as the one produced by splitting an empty Accounts text, and
            // strings that do not form a valid Metric get no series.
            if (rangeString != string.Empty)
            {
                Metric one = new Metric(rangeString);
                if (one.IsValid())
                    cmpRanges.Add(one);
            }
        }
        int pieNo = 0;
        pieStyle = new ChartSeries[cmpRanges.Count];
        totalCount = new float[cmpRanges.Count];
        totalCount2 = new int[cmpRanges.Count];
        int temp = 0;
        // temp follows the order of cmpRanges. AccumulateValues and ApplyPercentages walk the same
        // list to index pieStyle and the totals.
        foreach (Metric iem in cmpRanges)
        {
            // 查找这个范围是否已经登记过
            ChartModel field = (ChartModel)rangeStyle[iem.GetUnit().GetDisplayName()];
            // The first metric of each unit creates its axis, and positions alternate between
            // sides; units A, B, A, C give A left, B right and C left.
            if (field == null)
            {
                // 如果没有登记过，就新建立一个纵坐标，这个坐标在左右交替显示
                AxisOptions axis = new AxisOptions(axisPosition);
                if (axisPosition == AxisPosition.Left)
                    axisPosition = AxisPosition.Right;
                else
                    axisPosition = AxisPosition.Left;
                axis.SetTickSpacing(1);
                axis.SetGridVisible(false);
                axis.SetTitle(iem.GetUnit().GetDisplayName());
                axis.SetSampleText("");
                field = new ChartModel(axis, new DetailedHandler());
                // 筹办成功，注册它
                rangeStyle.Add(iem.GetUnit().GetDisplayName(), field);
                addedRanges.Add(field);
            }

            // 设置饼状图的目标值，就是将多少成员添加到这个饼状图里
            pieStyle[temp] = new ChartSeries(iem.ToString());
            // 设置颜色
            pieStyle[temp].SetStyle(DiaryDocumentManager.GetProfile().GetColors()[pieNo % (DiaryDocumentManager.GetProfile().GetColors().Length)]);
            ++pieNo;
            // 类型，柱还是线
            if (iem.GetKind() == DataSource.FieldKindFour)
                pieStyle[temp].SetAsLine(true);
            field.AddSeries(pieStyle[temp]);
            ++temp;
        }
        // 横坐标的起止部位
        startTime = graphParam.StartDate;
        stopTime = graphParam.EndDate;
        Utils.AdjustWeekRange(ref startTime, ref stopTime, graphParam.Period);
        // 绘制饼状图，不检查截至时间
        int stopDrawingDay = Utils.CountDaysWithRecords(ledger, startTime, stopTime, graphParam.Period, this);

        // 横坐标
        AxisOptions timeIndexAxis = new AxisOptions(AxisPosition.Bottom);
        timeIndexAxis.Minimum = -0.5;
        // With 4 positions the axis spans −0.5 to 3.5, centring positions 0 to 3.
        timeIndexAxis.Maximum = (double)(stopDrawingDay - 1) + 0.5;
        timeIndexAxis.SetTickSpacing(1);
        timeIndexAxis.SetTitle("Date");
        timeIndexAxis.SetLabelFormatter(new AxisFormatter(FormatTick));
        timeIndexAxis.SetSampleText(DateTime.Now + " Label");
        timeIndexAxis.SetGridVisible(true);

        graphObject.Clear();
        graphObject.SetIndexAxis(timeIndexAxis);
        foreach (ChartModel item in addedRanges)
        {
            // 上下空 5%
            if (item.GetAxis().Minimum > 0.0)
                item.GetAxis().Minimum = Math.Max(0, item.GetAxis().Minimum * 0.95);
            item.GetAxis().Maximum = item.GetAxis().Maximum * 1.05;
            graphObject.AddModel(item);
        }
        graphObject.SetMargins(new Insets(10, 10, 10, 10));
        graphObject.SetTitle(string.Format("REM Multi Range Piechart Comparator: {0} from {1} between {2} and {3} at {4}", graphParam.Name(), ledger.Name(), startTime, stopTime, graphParam.Period.GetDisplayName()));
        graphObject.SetLegendVisible(true);
    }

    // <<IDrawDocumentCirculator>>
    /// <summary>
    /// 在指定的期间中，累计各区间的取值
    /// </summary>
    /// <param name="atDate">经过的时间</param>
    /// <param name="cycledDocuments">本期间的日记帐</param>
    public void AccumulateValues(DateTime atDate, DayRecord cycledDocuments)
    {
        int i = 0;
        Account ledger = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
        foreach (Metric iterater in cmpRanges)
        {
            ChartModel field = (ChartModel)rangeStyle[iterater.GetUnit().GetDisplayName()];
            bool draw = true;
            // A result of exactly −1 is not added, not counted and not used to widen the axis.
            float eig = iterater.ComputeValue(ledger, cycledDocuments);
            if (eig == -1.0f)
                draw = false;
            if (draw)
            {
                // The unit's axis grows to include every counted value of every metric that shares
                // it.
                field.GetAxis().Minimum = Math.Min(eig, field.GetAxis().Minimum);
                field.GetAxis().Maximum = Math.Max(eig, field.GetAxis().Maximum);
                totalCount[i] += eig;
                ++totalCount2[i];
            }
            ++i;
        }
    }

    /// <summary>
    /// 做完一次周期性的统计后，整理本次结果
    /// </summary>
    /// <param name="atDate">经历的日期</param>
    /// <param name="isEmpty">本期间没有日记帐</param>
    public void ApplyPercentages(DateTime atDate, bool isEmpty)
    {
        int i = 0;
        foreach (Metric iterater in cmpRanges)
        {
            if (isEmpty)
                // 这个日期没有有效的数据，柱子应该消失
                pieStyle[i].AddEmpty();
            else if ((totalCount2[i] == 0) || (totalCount[i] == 0))
                pieStyle[i].AddEmpty();
            else
                pieStyle[i].AddValue(totalCount[i] / totalCount2[i]);
            ++i;
        }
        // Sums and counts are cleared after each period, so each average covers only one period.
        for (int j = 0; j < totalCount.Length; ++j)
        {
            totalCount[j] = 0.0f;
            totalCount2[j] = 0;
        }
    }

    /// <summary>
    /// 横坐标每个刻度的标记
    /// </summary>
    /// <param name="graphObject">描绘对象</param>
    /// <param name="time">刻度</param>
    /// <returns>指定刻度的标记</returns>
    public override string GetRowText(BarGroup graphObject, int time)
    {
        string timeDesc = FormatPeriodRange(time, startTime, stopTime, graphParam.Period);
        // 右侧的刻度
        double value = graphObject.GetSegment(time).GetValue();
        // The first three lines are the series name, the value to two decimals and the period
        // description; a fourth fixed line depends on whether the value is at least 10 and, in
        // that case, on whether the period is Day.
        if (value >= 10)
        {
            if (graphParam.Period.Equals(ItemType.Day))
                return string.Format("{0}\n{1:f2}\n{2}\n10-10", graphObject.GetName(), graphObject.GetSegment(time).GetValue(), timeDesc);
            else
                return string.Format("{0}\n{1:f2}\n{2}\n15-30", graphObject.GetName(), graphObject.GetSegment(time).GetValue(), timeDesc);
        }
        else
        {
            if (graphParam.Period.Equals(ItemType.Day))
                return string.Format("{0}\n{1:f2}\n{2}\nyyyy-MM-dd", graphObject.GetName(), graphObject.GetSegment(time).GetValue(), timeDesc);
            else
                return string.Format("{0}\n{1:f2}\n{2}\nyyyy-MM-dd", graphObject.GetName(), graphObject.GetSegment(time).GetValue(), timeDesc);
        }
    }

    /// <summary>
    /// 显示日期刻度时，特殊的显示方法
    /// </summary>
    /// <param name="currentPositionCalc">坐标轴</param>
    /// <param name="tickValue">刻度值</param>
    /// <returns>该刻度的标记方式</returns>
    private string FormatTick(ValueAxis currentPositionCalc, double tickValue)
    {
        // The tick value is truncated to an int position before being turned into a period label.
        return FormatPeriodLabel((int)tickValue, startTime, graphParam.Period);
    }
}
