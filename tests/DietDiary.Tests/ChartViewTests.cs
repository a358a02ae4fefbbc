/*
 * Tests the chart view and the chart panel against a diary built by NewDiary. NewDiary also makes
 * that diary the active document through DiaryDocumentManager, so every test starts by calling it.
 * Each test adds lines with the helpers, refreshes the control, and reads the numbers from the
 * table of the first PrintableGridControl that GridOf finds. One test paints a grid row into a
 * bitmap instead, and one sends the chart by mail into a temporary outbox.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

public partial class ChartViewTests
{
    /// <summary>
    /// A fixed day keeps the day offsets in the tests, and so the fourteen- and sixty-day windows,
    /// the same on every run.
    /// </summary>
    static readonly DateTime Today = new DateTime(2026, 5, 20);

    // A diary on show at Today for a person of 70 kg, with running (600 kcal per 60 min at 150 lb)
    // and a food of 200 kcal with 10 g fat, 20 g carbohydrate and 5 g protein per 100 g.
    static DiaryDocument NewDiary()
    {
        DiaryDocument doc = new DiaryDocument();
        DiaryDocumentManager.SetActiveDocument(doc);
        doc.SetDate(Today);
        // This weighing thirty days back gives the person a weight before the day on show.
        doc.GetCurrentAccount().GetOrCreateEntry(Today.AddDays(-30)).GetBalances().AddAllocation(new Allocation(Definition.Preset01, 70f, "kg"));
        Serving run = new Serving();
        // The numbers follow the comment above: 600 goes in Weight, 60 in BaseWeight and 150 in
        // Factor.
        run.Quantity = doc.GetNewExerciseId();
        run.Label = "Running";
        run.Weight = 600f;
        run.BaseWeight = 60f;
        run.Factor = 150f;
        doc.GetExercises().AddItem(run);
        FoodItem food = new FoodItem();
        food.SetId(doc.GetNewFoodId());
        food.SetName("Muesli");
        SetNutrients(food.GetNutrients(), 200f, 10f, 20f, 5f);
        doc.GetFoodItems().AddItem(food);
        return doc;
    }

    static void SetNutrients(Aggregator values, float energy, float fat, float carbohydrate, float protein)
    {
        values.SetValue(Metric2.Metric208, energy);
        values.SetValue(Metric2.Metric204, fat);
        values.SetValue(Metric2.Metric205, carbohydrate);
        values.SetValue(Metric2.Metric203, protein);
    }

    static CellFormat Exercise(DiaryDocument doc, DateTime date, float minutes)
    {
        Account person = doc.GetCurrentAccount();
        DayRecord day = person.GetOrCreateEntry(date);
        // The line points at the one exercise by style id 1 and by the prefix "Running".
        CellFormat line = new CellFormat();
        line.SetStyleId(1);
        line.SetPrefix("Running");
        line.SetAmount(minutes);
        // UpdateAmount fills the line's computed amount for the person on that date before the
        // line joins the day; Recalculate then brings the day's totals up to date.
        line.UpdateAmount(person, date);
        day.GetTransfers().Add(line);
        day.Recalculate();
        return line;
    }

    static PrintableGridControl GridOf(Control parent)
    {
        // Searches depth first in Controls order and returns the first grid met, or null when the
        // tree holds none.
        foreach (Control child in parent.Controls)
        {
            PrintableGridControl grid = child as PrintableGridControl ?? GridOf(child);
            if (grid != null) return grid;
        }
        return null;
    }

    static T Find<T>(Control parent) where T : Control
    {
        foreach (Control child in parent.Controls)
        {
            // A matching child wins before anything below it.
            T found = child as T ?? Find<T>(child);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>
    /// Offers a fixed item as the selection; the nutrient test adds it to the plugins so that the
    /// idle pass shows this item in the selection slot.
    /// </summary>
    sealed class Selection : IActionSource
    {
        public object Item;
        public object GetSelectedItem() { return Item; }
    }

    [Fact]
    public void ExerciseChartShowsEachOfTheLastFourteenDays()
    {
        DiaryDocument doc = NewDiary();
        // Two lines on the day on show must add up into one bar.
        CellFormat first = Exercise(doc, Today, 30f), second = Exercise(doc, Today, 15f);
        Exercise(doc, Today.AddDays(-13), 45f);
        // Fourteen days back is just outside the window, so this hour of running shows nowhere.
        Exercise(doc, Today.AddDays(-14), 60f);
        ChartPanel panel = new ChartPanel();
        panel.RefreshData();

        ChartDataSet chart = GridOf(panel).Table();
        BarGroup energy = chart.GetLabel(0).GetGroup(0), minutes = chart.GetLabel(1).GetGroup(0);
        // Segment 0 is thirteen days back and segment 13 is the day on show.
        Assert.Equal(14, energy.GetSegmentCount());
        Assert.True(second.GetComputedAmount() > 0f);
        // The energy bar is the rounded sum of both lines' computed amounts, and the minutes bar
        // is 30 plus 15.
        Assert.Equal(Math.Round(first.GetComputedAmount() + second.GetComputedAmount()), energy.GetSegment(13).GetValue());
        Assert.Equal(45d, minutes.GetSegment(13).GetValue());
        Assert.Equal(45d, minutes.GetSegment(0).GetValue());
        // Days without lines give zero in both rows.
        Assert.Equal(0d, minutes.GetSegment(1).GetValue());
        Assert.Equal(0d, energy.GetSegment(1).GetValue());
    }

    [Fact]
    public void TheBottomCalendarsFollowTheShownDayAndShowTheDayPickedOnThem()
    {
        DiaryDocument doc = NewDiary();
        ChartView view = new ChartView();
        ChartPanel panel = new ChartPanel();
        // The shown day is moved first, so the calendars have to follow the document and not the
        // fixed day.
        doc.SetDate(Today.AddDays(-3));
        view.RefreshCharts();
        panel.RefreshData();
        foreach (Control chart in new Control[] { view, panel })
        {
            CalendarControl calendar = null;
            // The calendar is taken from the chart's direct children.
            foreach (Control child in chart.Controls) if (child is CalendarControl) calendar = (CalendarControl)child;
            Assert.Equal(Today.AddDays(-3), calendar.GetDisplayedDate());
            foreach (Control child in calendar.Controls)
            {
                // Picking a day on the month grid and pressing Return sets the document's current
                // date.
                if (!(child is MonthGrid)) continue;
                ((MonthGrid)child).SetSelectedDate(Today.AddDays(-9));
                ((MonthGrid)child).ProcessKeyDown(new KeyEventArgs(Keys.Return));
            }
            Assert.Equal(Today.AddDays(-9), doc.GetCurrentDate());
            // The shown day is put back so that the second control starts from the same state.
            doc.SetDate(Today.AddDays(-3));
        }
    }

    [Fact]
    public void NutrientChartShowsTargetDayAndSelectionShares()
    {
        DiaryDocument doc = NewDiary();
        Account person = doc.GetCurrentAccount();
        // The targets show only with a fat, carbohydrate or protein target.
        person.WeeklyRate(20f);
        ChartView view = new ChartView();
        view.RefreshCharts();
        Assert.Equal(0d, GridOf(view).Table().GetLabel(0).GetGroup(3).GetSegment(0).GetValue());
        // These three give the targets 30 for fat, 55 for carbohydrate and 15 for protein, as in
        // the expected table below.
        person.ThirdRate(30f);
        person.QuarterRate(55f);
        person.HalfRate(15f);
        ActivityEntry breakfast = new ActivityEntry();
        breakfast.SetDayId(1);
        breakfast.SetAmount(150f);
        breakfast.SetUnit("g");
        breakfast.SetCategory((EntryCategory)doc.GetCategories()[1]);
        breakfast.Recalculate();
        DayRecord day = person.GetOrCreateEntry(Today);
        day.GetTransactions().AddItem(breakfast);
        day.Recalculate();
        view.RefreshCharts();
        FoodItem selected = new FoodItem();
        SetNutrients(selected.GetNutrients(), 100f, 0f, 25f, 0f);
        Selection source = new Selection();
        source.Item = selected;
        DiaryDocumentManager.GetPlugins().Add(source);
        // The selection is read during the idle pass, so the source sits in the plugin list only
        // around that call; removing it leaves the shared list as it was.
        Application.RaiseIdle(EventArgs.Empty);
        DiaryDocumentManager.GetPlugins().Remove(source);

        // The layer's series: carbohydrate, protein, fat, alcohol; slots target, day, selection.
        ChartLabel shares = GridOf(view).Table().GetLabel(0);
        // The day's shares match 150 g of the food NewDiary adds, 300 kcal: 30 g carbohydrate at 4
        // kcal is 40%, 7.5 g protein at 4 kcal is 10%, 15 g fat at 9 kcal is 45%. The selection
        // has 25 g carbohydrate in 100 kcal, so 100%.
        double[,] expected = { { 55, 40, 100 }, { 15, 10, 0 }, { 30, 45, 0 }, { 20, 0, 0 } };
        for (int series = 0; series < 4; series++)
            for (int slot = 0; slot < 3; slot++)
                Assert.Equal(expected[series, slot], shares.GetGroup(series).GetSegment(slot).GetValue(), 3);
    }

    /// <summary>How many dark pixels the summary grid's row of energy writes into its total's cell.</summary>
    static int InkInEnergyTotal(TrendChart grid)
    {
        ItemListControl.ListItem energy = grid.GetItemAccessor().GetAt(0);
        // Cell 1 of the first row is the total; its bounds are relative to the item, so they are
        // moved by the item's position.
        Rectangle cell = ((TimelineGrid.Row)grid.GetRows()[0]).GetCells().GetAt(1).GetBounds();
        cell.Offset(energy.GetBounds().X, energy.GetBounds().Y);
        // Shrinking by 2 on each side keeps lines drawn on the cell's edges out of the count.
        cell.Inflate(-2, -2);
        // The bitmap just reaches the item's bottom right corner, so the item can be painted at
        // its own coordinates.
        Bitmap image = new Bitmap(energy.GetBounds().Right + 1, energy.GetBounds().Bottom + 1);
        // PaintItem is not public, so it is called through reflection.
        using (Graphics graphics = Graphics.FromImage(image))
            typeof(TrendChart).GetMethod("PaintItem", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(grid, new object[] { graphics, energy });
        // A pixel below half brightness counts as ink.
        int ink = 0;
        for (int x = cell.Left; x < cell.Right; x++)
            for (int y = cell.Top; y < cell.Bottom; y++)
                if (image.GetPixel(x, y).GetBrightness() < 0.5f) ink++;
        return ink;
    }

    [Fact]
    public void NutrientSummaryWritesTheShownDaysTotals()
    {
        DiaryDocument doc = NewDiary();
        ActivityEntry breakfast = new ActivityEntry();
        breakfast.SetDayId(1);
        breakfast.SetAmount(150f);
        breakfast.Recalculate();
        DayRecord day = doc.GetCurrentAccount().GetOrCreateEntry(Today);
        day.GetTransactions().AddItem(breakfast);
        day.Recalculate();
        ChartView view = new ChartView();
        // The same grid instance is read before and after the date change.
        TrendChart grid = Find<TrendChart>(view);
        view.RefreshCharts();
        Assert.True(InkInEnergyTotal(grid) > 0);
        // The next day has no lines, so its total cell must stay blank.
        doc.SetDate(Today.AddDays(1));
        view.RefreshCharts();
        Assert.Equal(0, InkInEnergyTotal(grid));
    }

    [Fact]
    public void ChartSentByMailCarriesTheChartImage()
    {
        DiaryDocument doc = NewDiary();
        Exercise(doc, Today, 30f);
        ChartPanel panel = new ChartPanel();
        panel.RefreshData();
        // A fresh folder on each run keeps earlier messages out, and the variable points the mail
        // sending at it.
        string outbox = Path.Combine(Path.GetTempPath(), "chart-outbox-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("MAPI_OUTBOX", outbox);

        // Sending goes through the grid's action handler, with no source and no argument.
        GridOf(panel).DoAction(null, ActionId.SendByMail, null);

        string message = File.ReadAllText(Path.Combine(outbox, "message1.eml"));
        // The attachment is the chart as a PNG image at the profile's print size.
        int start = message.IndexOf("iVBORw0KGgo");
        string base64 = message.Substring(start, message.IndexOf("--", start) - start).Replace("\r\n", "");
        Bitmap image = new Bitmap(new MemoryStream(Convert.FromBase64String(base64)));
        Assert.Equal(new Size(600, 400), image.Size);
        // Removes the outbox together with the message in it.
        Directory.Delete(outbox, true);
    }
}
