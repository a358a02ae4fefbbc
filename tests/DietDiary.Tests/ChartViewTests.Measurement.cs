/*
 * Checks that picking the weight row in a day's entry view charts that measurement across a
 * sixty-day window, with every reading turned into the unit of the day on show. The test adds
 * readings in pounds and kilograms and selects the row. It then reads the values from the first
 * group of the chart's first label, keyed by the day each segment falls on.
 */
using System;
using System.Collections;
using Xunit;

public partial class ChartViewTests
{
    [Fact]
    public void MeasurementChartShowsTheSelectedMeasurementOverSixtyDays()
    {
        DiaryDocument doc = NewDiary();
        Account person = doc.GetCurrentAccount();
        person.GetOrCreateEntry(Today.AddDays(-2)).GetBalances().AddAllocation(new Allocation(Definition.Preset01, 143.3f, "lb"));
        // Sixty days back is one day before the window's first day, so this reading is not among
        // the three counted below.
        person.GetOrCreateEntry(Today.AddDays(-60)).GetBalances().AddAllocation(new Allocation(Definition.Preset01, 75f, "kg"));
        DayRecord today = person.GetOrCreateEntry(Today);
        today.GetBalances().AddAllocation(new Allocation(Definition.Preset01, 64.5f, "kg"));
        DiaryContainerPanel container = new DiaryContainerPanel();
        DailyEntryView entries = container.GetEntryView();
        entries.LoadDay(person, today);
        foreach (ItemListControl.ListItem item in entries.GetItemAccessor())
            if (((DailyEntryView.DayEntryRow)item.GetData()).Entry == Definition.Preset01)
                entries.SetCurrentItem(item, true);
        entries.OnSelectionChanged();

        // Day 0 of the chart is 59 days before the day on show; the values are in today's unit.
        ChartDataSet chart = GridOf(container).Table();
        BarGroup weight = chart.GetLabel(0).GetGroup(0);
        Hashtable shown = new Hashtable();
        // Only segments with a category of zero or more count as shown days; the category is the
        // day's place in the window.
        for (int i = 0; i < weight.GetSegmentCount(); i++)
            if (weight.GetSegment(i).GetCategory() >= 0)
                shown[weight.GetSegment(i).GetCategory()] = weight.GetSegment(i).GetValue();
        Assert.Equal(3, shown.Count);
        // The 70 kg reading comes from NewDiary, thirty days back, which lands on day 29.
        Assert.Equal(70d, (double)shown[29d], 3);
        // 143.3 lb is close to 65 kg, so only one decimal is compared.
        Assert.Equal(65d, (double)shown[57d], 1);
        Assert.Equal(64.5d, (double)shown[59d], 3);
        // The value axis starts at zero, not at the lowest reading.
        Assert.Equal(0d, chart.GetLabel(0).GetValueRange().GetLow());
    }
}
