/*
 * Turns a ReportSettings object into an HTML table with one row per period and one column per
 * valid metric, inside a page styled from the profile's colors and font. The per-metric sums and
 * sample counts are shared fields: AccumulateValues adds to them, ApplyPercentages turns them into
 * a row of averages and zeroes them, and BuildReportHtml sizes them before the walk and renders
 * the collected rows after it. The arrays are indexed in metric-list order, so that list must stay
 * fixed during a walk.
 */
using System;
using System.Collections;
using System.Net;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Builds the periodic report as HTML. The day walk in Utils calls back into AccumulateValues for
/// each day and ApplyPercentages at each period boundary, and that builds one row per period.
/// </summary>
public sealed class ScheduleHtmlRenderer : HtmlReportBase, DayVisitor
{
    /// <summary>
    /// Running sum per metric for the current period, indexed like relatedStatistics.
    /// </summary>
    private float[] systems;
    /// <summary>
    /// Number of days per metric that gave a value; this is the divisor for the average.
    /// </summary>
    private int[] samplesCounts;
    private ArrayList statsData;
    private ArrayList relatedStatistics;
    private ReportSettings pkg;

    public ScheduleHtmlRenderer(ReportSettings pkg)
    {
        this.pkg = pkg;
    }

    public override void RenderToBrowser(WebBrowser viewer)
    {
        // Nothing is rendered when no document is active.
        if (DiaryDocumentManager.GetActiveDocument() != null)
        {
            Account c = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
            this.ReportHtml = this.BuildReportHtml(c, pkg.StartDate(), pkg.EndDate(), pkg.Period(), (IList)relatedStatistics);
            viewer.DocumentText = ReportHtml;
        }
    }

    public string BuildReportHtml(Account parentGraph, DateTime date1, DateTime date2, ItemType period, IList relatedStatistics)
    {
        // Columns come from the settings' keys, rebuilt on each call, with empty and invalid keys
        // left out.
        this.relatedStatistics = new ArrayList();
        foreach (string statGuid in pkg.MetricNames())
        {
            if (statGuid != string.Empty)
            {
                Metric statistic = new Metric(statGuid);
                if (statistic.IsValid())
                {
                    this.relatedStatistics.Add(statistic);
                }
            }
        }

        StringBuilder report = new StringBuilder();
        // Number format for the cells, built from the profile's number format setting placed
        // between two resource strings.
        string format1 = string.Concat(Resources2.ResolveString(475924672), DiaryDocumentManager.GetProfile().GetString(ChangeKind.NumberFormat), Resources2.ResolveString(475924685));
        this.SetReportTitle(Resources2.ResolveString(475936590));
        string styleTemplate = HtmlTemplates.GetTemplate(Resources2.ResolveString(475938663));
        object[] styleArgs = new object[7];
        styleArgs[0] = ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.BackgroundColor));
        styleArgs[1] = ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.TextColor));
        styleArgs[2] = ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.HeaderBackgroundColor));
        styleArgs[3] = ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.HeaderTextColor));
        styleArgs[4] = ColorToHtml(DiaryDocumentManager.GetProfile().GetColor(ChangeKind.BorderColor));
        styleArgs[5] = DiaryDocumentManager.GetProfile().GetFont(ChangeKind.ReportFont).SizeInPoints;
        styleArgs[6] = DiaryDocumentManager.GetProfile().GetFont(ChangeKind.ReportFont).Name;
        string format2 = string.Format(styleTemplate, styleArgs);
        // Brackets become braces only after formatting, so the style template can hold literal
        // braces that string.Format would otherwise read as placeholders.
        format2 = format2.Replace("[", "{");
        format2 = format2.Replace("]", "}");

        // With no valid metric, a single resource template replaces the whole table.
        if (this.relatedStatistics.Count == 0)
            report.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475937329)));
        else
        {
            // The dates are adjusted by reference before the header is formatted, so the header,
            // the walk and the row labels all use the adjusted range.
            Utils.AdjustWeekRange(ref date1, ref date2, period);
            string headerFormat = Resources2.ResolveString(475936613);
            report.Append(string.Format(
                HtmlTemplates.GetTemplate(Resources2.ResolveString(475922615)),
                string.Concat(
                    WebUtility.HtmlEncode(pkg.Title),
                    string.Format(headerFormat, WebUtility.HtmlEncode(parentGraph.Name()), date1, date2, period.GetDisplayName()))
            ));

            // New arrays are made for each build, one slot per metric, so sums from an earlier
            // report cannot carry over.
            this.systems = new float[this.relatedStatistics.Count];
            this.samplesCounts = new int[this.relatedStatistics.Count];
            report.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936984)));
            report.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936523)));
            foreach (Metric statistic in this.relatedStatistics)
            {
                report.Append(string.Format(
                    HtmlTemplates.GetTemplate(Resources2.ResolveString(475936569)),
                    string.Concat(statistic.GetLabel(), Resources2.ResolveString(475938787), statistic.GetUnit(), "]")
                ));
            }

            report.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936553)));
            // This must be reset before the walk, because ApplyPercentages appends to it. Row r
            // is labelled from date1 offset by r periods.
            this.statsData = new ArrayList();
            Utils.CountDaysWithRecords(parentGraph, date1, date2, period, this);
            for (int row = 0; row < this.statsData.Count; ++row)
            {
                object[] values = (object[])this.statsData[row];
                report.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936729)), FormatPeriodLabel(row, date1, date2, period)));
                int index = 0;
                foreach (Metric statistic in this.relatedStatistics)
                {
                    // A null cell shows a resource placeholder string instead of a number.
                    if (values[index] == null)
                        report.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936719)), Resources2.ResolveString(475938627)));
                    else
                        report.Append(string.Format(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936719)), string.Format(format1, (double)values[index])));
                    ++index;
                }

                report.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936767)));
            }

            report.Append(HtmlTemplates.GetTemplate(Resources2.ResolveString(475936997)));
        }

        return string.Format(
            DiaryDocumentManager.GetHelpManager().GetTemplate(Resources2.ResolveString(475937314)),
            Resources2.ResolveString(475928962),
            format2,
            report.ToString()
        );
    }

    /// <summary>
    /// Adds each metric's value for one day to its slot. A value of -1 is skipped and not counted,
    /// so a day without data does not pull the average down. The slot index advances for every
    /// metric, so it stays aligned with the columns.
    /// </summary>
    public void AccumulateValues(DateTime actualDate, DayRecord statData)
    {
        int del = 0;
        Account k = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
        foreach (Metric nutrientInfo in this.relatedStatistics)
        {
            float value = nutrientInfo.ComputeValue(k, statData);
            if (value != -1f)
            {
                this.systems[del] += value;
                ++this.samplesCounts[del];
            }
            ++del;
        }
    }

    /// <summary>
    /// Closes a period. Each cell is null when the flag is set, when no day gave a value, or when
    /// the sum is zero; otherwise it is the sum divided by the count. For values 2 and 4 on two
    /// days and -1 on a third, the sum is 6, the count is 2 and the cell is 3.0. The sums and
    /// counts are then zeroed for the next period.
    /// </summary>
    public void ApplyPercentages(DateTime dtr, bool _setToNull)
    {
        int i = 0;
        object[] row = new object[this.relatedStatistics.Count];
        foreach (Metric nutrientInfo in this.relatedStatistics)
        {
            if (_setToNull)
            {
                row[i] = null;
                ++i;
            }
            else if (this.samplesCounts[i] == 0 || (double)this.systems[i] == 0.0)
            {
                row[i] = null;
                ++i;
            }
            else
            {
                row[i] = (double)(this.systems[i] / this.samplesCounts[i]);
                ++i;
            }
        }

        this.statsData.Add((object)row);
        for (int index = 0; index < this.systems.Length; ++index)
        {
            this.systems[index] = 0.0f;
            this.samplesCounts[index] = 0;
        }
    }

    /// <summary>
    /// By period, row r starts r days, r times seven days, or r months after the first date.
    /// AddMonths clamps to the last day of a shorter month. Any other period yields an empty label.
    /// </summary>
    public string FormatPeriodLabel(int div_b, DateTime initDate, DateTime endDate, ItemType period)
    {
        string title = string.Empty;
        DateTime date = DateTime.Now;
        if (ItemType.Day == period)
        {
            date = initDate.AddDays((double)div_b);
            title = string.Format(Resources2.ResolveString(475928016), (object)date);
        }
        else if (ItemType.WeekRange == period)
        {
            date = initDate.AddDays((double)(div_b * 7));
            title = string.Format(Resources2.ResolveString(475936751), (object)date);
        }
        else if (ItemType.MonthRange == period)
        {
            date = initDate.AddMonths(div_b);
            title = string.Format(Resources2.ResolveString(475928028), (object)date);
        }

        return title;
    }
}
