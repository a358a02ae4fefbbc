/*
 * Builds a chart of one account's daily values over a profile's date range, in the unit named by
 * the profile's Note, plus an optional two-point target line. Render widens the date span and
 * value range, converts each value through ConvertToUnit and refills the data set. It then stores
 * the first day in startDate. GetRowText and FormatDate add day offsets to that date, so they give
 * meaningful dates only after Render has run.
 */
using System;

public sealed class TimelineChartRenderer : ReportFormatter {
  private Profile profile;
  private ChartSeries targetSeries;
  private ChartSeries valueSeries;
  private DateTime startDate;
  private Amount unit;

  public TimelineChartRenderer(Profile profile) {
    this.profile = profile;
  }

  public override string GetRowText(BarGroup group, int index) {
    DateTime date = startDate.AddDays((int)group.GetSegment(index).GetCategory());
    return string.Format("{0}: {1} ({2:d})", group.GetName(), group.GetSegment(index).GetValue(), date);
  }

  public override void Render(ChartDataSet data) {
    if (DiaryDocumentManager.GetActiveDocument() == null) {
      return;
    }
    Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
    DateTime start = profile.StartDate().Date;
    DateTime end = profile.EndDate().Date;
    unit = Amount.FromName(profile.Note());
    // The running range starts with min at 1000 and max at 0. After padding, the value axis
    // therefore never starts above 999 and never ends below 1.
    float min = 1000f;
    float max = 0f;
    float target = 0f;

    // Only when the flag is set and the duration is nonzero does the range take in the total and
    // either the paid amount or the target. The span is also widened back to the base date and
    // forward to the due date.
    if (profile.IsEnabled() && account.Duration() != 0f) {
      target = (float)account.ComputeValue(end, unit);
      max = Math.Max(max, ConvertToUnit(account.Total(), account.TotalUnit()));
      min = Math.Min(min, ConvertToUnit(account.Total(), account.TotalUnit()));
      if (account.BaseDate().Date < start) {
        start = account.BaseDate().Date;
      }
      if (account.Paid() != 0f) {
        max = Math.Max(max, ConvertToUnit(account.Paid(), account.PaidUnit()));
        min = Math.Min(min, ConvertToUnit(account.Paid(), account.PaidUnit()));
      } else {
        max = Math.Max(max, target);
        min = Math.Min(min, target);
      }
      // DateTime.MinValue means there is no due date, so the end is left unchanged.
      if (account.ComputeDueDate() != DateTime.MinValue) {
        if (account.ComputeDueDate() > end) {
          end = account.ComputeDueDate().Date;
        }
      }
    }

    AxisOptions valueAxis = new AxisOptions(AxisPosition.Left);
    valueAxis.SetTickSpacing(1d);
    valueAxis.SetGridVisible(true);
    valueAxis.SetTitle("Value (" + unit.GetDisplayName() + ")");
    valueAxis.SetSampleText("0000.0");
    ChartModel model = new ChartModel(valueAxis, new DetailedHandler());

    valueSeries = new ChartSeries("Value");
    valueSeries.SetStyle(ChangeKind.Actual);
    valueSeries.SetMarkersVisible(true);
    // The day counter advances for every date, including dates with no record, so each point's x
    // value is its offset in days from start.
    int day = 0;
    for (DateTime date = start; date.Date <= end; date = date.AddDays(1d)) {
      DayRecord record = account.Entries().Find(date);
      if (record != null) {
        Allocation allocation = record.GetBalances().GetAllocation(Definition.Preset01);
        if (allocation != null) {
          float value = ConvertToUnit(allocation.GetValue(), Amount.FromName(allocation.GetUnitName()));
          min = Math.Min(value, min);
          max = Math.Max(value, max);
          valueSeries.AddPoint(day, value);
        }
      }
      day++;
    }
    // Pads the range by one each way and keeps the lower bound at zero or above. For example,
    // values 3 to 8 give an axis from 2 to 9.
    max++;
    min = Math.Max(0f, min - 1f);
    valueAxis.Minimum = min;
    valueAxis.Maximum = max;
    model.AddSeries(valueSeries);

    if (profile.IsEnabled() && account.Duration() != 0f) {
      targetSeries = new ChartSeries("Target");
      targetSeries.SetStyle(ChangeKind.Planned);
      // The target line starts at the total on the base date. It ends at the computed target on
      // the end date if nothing is paid, or otherwise at the paid amount on the due date.
      targetSeries.AddPoint((account.BaseDate().Date - start.Date).Days, ConvertToUnit(account.Total(), account.TotalUnit()));
      if (account.Paid() == 0f) {
        targetSeries.AddPoint((end - start.Date).Days, target);
      } else {
        targetSeries.AddPoint((account.ComputeDueDate().Date - start.Date).Days, ConvertToUnit(account.Paid(), account.PaidUnit()));
      }
      model.AddSeries(targetSeries);
    }

    AxisOptions dateAxis = new AxisOptions(AxisPosition.Bottom);
    // Adds half a day of margin on each side. A span of 6 days gives an axis from -0.5 to 6.5, so
    // the first and last points sit off the edges.
    dateAxis.Minimum = -0.5;
    dateAxis.Maximum = (end.Date - start.Date).Days + 0.5;
    dateAxis.SetTickSpacing(1d);
    dateAxis.SetTitle("Date");
    dateAxis.SetLabelFormatter(new AxisFormatter(FormatDate));
    dateAxis.SetSampleText(string.Format("{0:d}", DateTime.Now) + " ");
    dateAxis.SetGridVisible(true);

    data.Clear();
    data.SetIndexAxis(dateAxis);
    data.AddModel(model);
    data.SetMargins(new Insets(10, 10, 10, 10));
    data.SetTitle(string.Format("{0} - {1}: {2:d} - {3:d}", profile.Name(), account.Name(), start, end));
    data.SetLegendVisible(true);
    startDate = start;
  }

  private float ConvertToUnit(float value, Amount valueUnit) {
    // Scales through the base unit. A value of 2 in a unit with factor 1000, shown in a unit with
    // factor 1, becomes 2000.
    return value * valueUnit.ToBaseFactor() / unit.ToBaseFactor();
  }

  private string FormatDate(ValueAxis axis, double value) {
    // The cast truncates toward zero, so the -0.5 axis edge is labelled with the start date.
    int days = (int)value;
    DateTime date = startDate.AddDays(days);
    return string.Format("{0:d}", date);
  }
}
