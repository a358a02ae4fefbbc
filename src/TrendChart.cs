using System.Collections;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Trend grid showing one balance row across five fixed columns.
/// </summary>
public sealed class TrendChart : TimelineGrid
{
    private Aggregator dayTotals;

    /// <summary>
    /// ایجاد یک مربع برای نمایش تراز روز فعلی
    /// </summary>
    public TrendChart()
    {
        DiaryDocumentManager.AddResetHandler(new ActionHandler(HandleReset));
    }

    /// <summary>
    /// On a document reset the columns and row are rebuilt from scratch.
    /// </summary>
    private void HandleReset()
    {
        RebuildChart();
        Invalidate();
    }

    public void RebuildChart()
    {
        // Clears the existing columns before adding, so repeated calls do not duplicate them.
        timeScale.GetColumns().Clear();

        ChartTitle iTitleField = new ChartTitle(Resources2.ResolveString(475923448));
        iTitleField.HorizontalAlign = Alignment.Near;
        timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(iTitleField, 80, true));

        timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475924725), 50, true));

        timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475926356), 40, true));

        timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475923433), 100, true));

        timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475923349), 50, true));

        this.GetRows().Clear();
        // A single row of five cells. The first is of a different kind from the four that follow,
        // so the order matches the columns above.
        TimelineGrid.Row iBalanceList = new TimelineGrid.Row(0, 20);
        iBalanceList.AddCell(1, ChangeKind.Caption, (DropDownListControl.SubItem)null);
        iBalanceList.AddCell(1, ChangeKind.Plain, (DropDownListControl.SubItem)null);
        iBalanceList.AddCell(1, ChangeKind.Plain, (DropDownListControl.SubItem)null);
        iBalanceList.AddCell(1, ChangeKind.Plain, (DropDownListControl.SubItem)null);
        iBalanceList.AddCell(1, ChangeKind.Plain, (DropDownListControl.SubItem)null);
        this.GetRows().Add(iBalanceList);
        ((BorderedControl)this).RefreshLayout();
    }

    public void LoadSeries()
    {
        RebuildChart();

        ArrayList iVolume = new ArrayList();

        foreach (Metric2 iMetabolism in Metric2.Metrics)
        {
            iVolume.Add(new ItemListControl.ListItem(new DataItem(iMetabolism)));
        }

        GetItemAccessor().SetItems(iVolume);
    }

    /// <summary>The shown day's totals, which the rows write; ChartView hands them over on each refresh.</summary>
    public void SetDayTotals(Aggregator totals)
    {
        dayTotals = totals;
    }

    /// <summary>
    /// TimelineGrid paints the cells' backgrounds; each row writes its nutrient's name and the shown
    /// day's total in the nutrient's unit. The last two columns stay blank: nothing in the code
    /// gives their values.
    /// </summary>
    protected override void PaintItem(Graphics graphics, ItemListControl.ListItem item)
    {
        base.PaintItem(graphics, item);
        Metric2 metric = ((DataItem)item.GetData()).Source;
        float total = dayTotals == null ? DiaryDocumentManager.ScaleFactor : dayTotals.GetValue(metric);
        PaintCellTexts(graphics, item, new string[] { metric.GetDisplayName(),
            total == DiaryDocumentManager.ScaleFactor ? string.Empty : total.ToString(DiaryDocumentManager.GetProfile().GetString(ChangeKind.NumberFormat)),
            metric.GetTrait().GetDisplayName(), string.Empty, string.Empty });
    }

    /// <summary>
    /// The width the trend grid needs, counted as layout width plus the vertical scrollbar plus the
    /// time scale's extra. ChartView uses it as the splitter position.
    /// </summary>
    public int GetPlotOffset()
    {
        return ((BorderedControl)scroller).GetPadding().VerticalInset() + SystemInformation.VerticalScrollBarWidth + timeScale.GetTotalWidth();
    }

    /// <summary>
    /// گزینه‌ای که در یک قلم روزانهٔ تراز قابل نمایش می‌باشد
    /// </summary>
    public sealed class DataItem
    {
        public Metric2 Source;

        public DataItem(Metric2 source)
        {
            Source = source;
        }
    }
}
