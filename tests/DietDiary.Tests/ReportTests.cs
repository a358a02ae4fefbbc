/*
 * Exercises the diary's report and chart renderers against small diaries built in code. It also
 * checks that report and chart definitions edited through their host controls survive a save and
 * reload. BuildDay and BuildWeeks make their document the active one before filling it, so each
 * test builds its own diary first. Rendered HTML is checked by counting the placeholder keys that
 * Key produces, and chart data by reading series values through Values. The last test drives the
 * goals view through the main frame's menu, then saves the diary and reopens it in the same frame.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using DietDiary;
using Xunit;

public class ReportTests
{
    /// <summary>
    /// Fixed day for the single-day reports: BuildDay files everything under it, and the report
    /// calls ask for the range Day1 to Day1.
    /// </summary>
    static readonly DateTime Day1 = new DateTime(2026, 3, 2);

    // With no string table or template resource, a fragment comes out as its key's placeholder.
    static string Key(int id)
    {
        // Formats the id as upper-case hex after an S, so 255 gives "SFF"; assertions can then
        // look for the exact placeholder text.
        return "S" + id.ToString("X");
    }

    static int Count(string text, string part)
    {
        // Counts non-overlapping occurrences: splitting on the part yields one more piece than
        // there are matches, so "abab" split on "ab" gives three empty pieces and a count of 2. An
        // empty text gives 0.
        return text.Split(new string[] { part }, StringSplitOptions.None).Length - 1;
    }

    // A diary whose person has, on Day1, a food entry, an exercise line, a measurement and a note.
    static Account BuildDay(DiaryDocument doc)
    {
        // Made the active document before anything is added, so later lookups through
        // DiaryDocumentManager see this diary and not one left by an earlier test.
        DiaryDocumentManager.SetActiveDocument(doc);
        Account person = doc.GetCurrentAccount();
        person.Name("Ann");
        DayRecord day = person.GetOrCreateEntry(Day1);
        ActivityEntry entry = new ActivityEntry();
        entry.SetNotes("Apple");
        entry.SetAmount(150f);
        entry.SetUnit("g");
        // The entry is filed under the category at index 1; Eat uses index 0 for the first meal
        // and 1 for the second.
        entry.SetCategory((EntryCategory)doc.GetCategories()[1]);
        day.GetTransactions().AddItem(entry);
        CellFormat line = new CellFormat();
        line.SetPrefix("Running");
        line.SetAmount(30f);
        day.GetTransfers().Add(line);
        day.GetBalances().AddAllocation(new Allocation(Definition.Preset05, 80f, "cm"));
        day.SetNote("felt fine");
        // Recalculate runs after all four parts are added, so the day's totals include them before
        // any report reads the day.
        day.Recalculate();
        return person;
    }

    [Fact]
    public void DayReportHoldsTheSectionsOfTheView()
    {
        DiaryDocument doc = new DiaryDocument();
        Account person = BuildDay(doc);
        DiaryReportRenderer report = new DiaryReportRenderer(new ReportOptions());
        // The food view: meals, energy and nutrients, leaving out the four nutrients MainFrame names.
        ArrayList exclude = new ArrayList();
        exclude.Add(Metric2.Metric208);
        exclude.Add(Metric2.Metric204);
        exclude.Add(Metric2.Metric205);
        exclude.Add(Metric2.Metric203);
        // The boolean flags choose which sections are rendered. This combination turns on the food
        // sections and passes the exclusion list, and the assertions below show which placeholders
        // it yields.
        string food = report.BuildReportHtml(person, Day1, Day1, true, exclude, true, true, false, false, false, true);
        Assert.Contains(Key(475938563), food);
        Assert.Contains(Key(475938131), food);
        Assert.Contains(Key(475938099), food);
        Assert.DoesNotContain(Key(475938227), food);
        Assert.DoesNotContain(Key(475937387), food);
        // One placeholder per nutrient left after exclusion, plus one more. With, say, 10 metrics
        // and 4 excluded, the count must be 1 + 10 - 4 = 7.
        Assert.Equal(1 + Metric2.Metrics.GetCount() - exclude.Count, Count(food, Key(475938756)));
        // The exercise, measurements and note views each give their own section only.
        string water = report.BuildReportHtml(person, Day1, Day1, false, null, false, false, true, false, false, true);
        string measures = report.BuildReportHtml(person, Day1, Day1, false, null, false, false, false, true, false, true);
        string note = report.BuildReportHtml(person, Day1, Day1, false, null, false, false, false, false, true, true);
        Assert.Contains(Key(475938227), water);
        Assert.DoesNotContain(Key(475938563), water);
        Assert.Contains(Key(475937733), measures);
        Assert.Contains(Key(475937387), note);
        Assert.DoesNotContain(Key(475937733), note);
    }

    [Fact]
    public void FoodTableHasARowPerSelectedFoodAndACellPerNutrient()
    {
        DiaryDocument doc = new DiaryDocument();
        Account person = BuildDay(doc);
        // Three foods with ids 1 to 3, the second left unselected, so the table should list two of
        // them.
        for (int id = 1; id <= 3; id++)
        {
            FoodItem food = new FoodItem();
            food.SetId(id);
            food.SetName("Food " + id);
            food.SetSelected(id != 2);
            doc.GetFoodItems().AddItem(food);
        }
        ReportProfile profile = new ReportProfile();
        string html = ((TableHtmlRenderer)profile.CreateRenderer()).BuildTableHtml(person, null);
        // Two row placeholders for the two selected foods, each row with four cells, one per
        // source of a new ReportProfile. The save test later unchecks one source and reads three
        // back.
        Assert.Equal(2, Count(html, Key(475936729)));
        Assert.Equal(2 * 4, Count(html, Key(475936719)));
        Assert.Equal(4, Count(html, Key(475936569)));
    }

    static Control FindEditor(Control host)
    {
        // The editor a host shows is taken to be its first direct UserControl child. A null result
        // only fails when the caller uses it.
        return Child<UserControl>(host);
    }

    static T Child<T>(Control parent) where T : Control
    {
        // Looks at direct children only, not nested ones, and returns the first control of type T,
        // or null.
        foreach (Control control in parent.Controls)
            if (control is T)
                return (T)control;
        return null;
    }

    /// <summary>
    /// Sunday that starts the first of the three weeks BuildWeeks fills. Weekly sets ranges from
    /// here to 20 days later, 21 days in all.
    /// </summary>
    static readonly DateTime Week1 = new DateTime(2026, 3, 1);

    // Three weeks from Sunday 1 March: the first and the third have a day each of 100 g of apple
    // (100 kcal, fruit) at the first meal and 100 g of beef (300 kcal, meat) at the second, and
    // the weight; the second week is empty.
    static DiaryDocument BuildWeeks()
    {
        DiaryDocument doc = new DiaryDocument();
        DiaryDocumentManager.SetActiveDocument(doc);
        doc.GetCurrentAccount().Name("Ann");
        AddFood(doc, 1, "Apple", "Fruit", 100f);
        AddFood(doc, 2, "Beef", "Meat", 300f);
        for (int offset = 0; offset < 21; offset++)
        {
            // Offsets 7 to 13 are skipped, leaving days 0-6 and 14-20: fourteen recorded days,
            // which the timeline check counts.
            if (offset >= 7 && offset < 14)
                continue;
            DayRecord day = doc.GetCurrentAccount().GetOrCreateEntry(Week1.AddDays(offset));
            day.GetTransactions().AddItem(Eat(doc, 1, 0));
            day.GetTransactions().AddItem(Eat(doc, 2, 1));
            // Weight grows by one per offset, so the day at offset 14 holds 84, the value the
            // timeline test reads back.
            day.GetBalances().AddAllocation(new Allocation(Definition.Preset01, 70f + offset, "kg"));
            day.Recalculate();
        }
        return doc;
    }

    static void AddFood(DiaryDocument doc, int id, string name, string group, float energy)
    {
        FoodItem food = new FoodItem();
        food.SetId(id);
        food.SetName(name);
        food.SetCategory(UnitCategory.FromName(group));
        // Only this metric is set on each food, so every energy total in the charts comes from
        // these two values.
        food.GetNutrients().SetValue(Metric2.Metric208, energy);
        doc.GetFoodItems().AddItem(food);
    }

    static ActivityEntry Eat(DiaryDocument doc, int food, int category)
    {
        ActivityEntry entry = new ActivityEntry();
        // SetDayId receives the food's id, linking the entry to the food AddFood stored under that
        // id. With 100 g of each food, a day totals 100 + 300 = 400.
        entry.SetDayId(food);
        entry.SetAmount(100f);
        entry.SetUnit("g");
        // The category index selects the meal: 0 for the first, 1 for the second.
        entry.SetCategory((EntryCategory)doc.GetCategories()[category]);
        entry.Recalculate();
        return entry;
    }

    // The values of a series, an empty period given as null.
    static object[] Values(ChartDataSet chart, int label, int group)
    {
        BarGroup series = chart.GetLabel(label).GetGroup(group);
        object[] values = new object[series.GetSegmentCount()];
        for (int index = 0; index < values.Length; index++)
            values[index] = series.GetSegment(index).IsEmpty() ? null : (object)Math.Round(series.GetSegment(index).GetValue(), 2);
        return values;
    }

    static ChartDataSet Render(ReportFormatter renderer)
    {
        ChartDataSet chart = new ChartDataSet();
        renderer.Render(chart);
        return chart;
    }

    static T Weekly<T>(T definition) where T : ProfileData
    {
        // Gives any chart definition the three-week range in weekly periods and returns it, so the
        // call can be chained into CreateRenderer.
        definition.SetStartDate(Week1);
        definition.SetEndDate(Week1.AddDays(20));
        definition.SetPeriod(ItemType.WeekRange);
        return definition;
    }

    [Fact]
    public void ChartsShowTheValuesOfEachWeekAndLeaveTheEmptyWeekBlank()
    {
        BuildWeeks();
        // Area: each meal's share of the energy.
        ChartDataSet area = Render(Weekly(new AreaChartDefinition()).CreateRenderer());
        // A day's energy is 400, so the first meal's 100 is 25% and the second meal's 300 is 75%.
        // The empty middle week yields null.
        Assert.Equal(new object[] { 25.0, null, 25.0 }, Values(area, 0, 0));
        Assert.Equal(new object[] { 75.0, null, 75.0 }, Values(area, 0, 1));
        // Line: each food group's share of the energy.
        ChartDataSet line = Render(Weekly(new LineChartDefinition()).CreateRenderer());
        // The fruit series is looked up by the category's own index; the apple's 100 of 400 gives
        // 25%.
        Assert.Equal(new object[] { 25.0, null, 25.0 }, Values(line, 0, UnitCategory.FromName("Fruit").GetIndex()));
        // Bar: each meal's energy over the week.
        ChartDataSet bar = Render(Weekly(new BarChartDefinition()).CreateRenderer());
        // Series 1 is the second meal: 300 a day over seven days is 2100.
        Assert.Equal(new object[] { 2100.0, null, 2100.0 }, Values(bar, 0, 1));
        // Compact, the meals stand on each other: the axis reaches a week's 2800 kcal.
        Assert.Equal(2800 * 1.05 + 1.0, ((ChartModel)bar.GetLabel(0)).GetAxis().Maximum, 3);
        Assert.Equal(500.0, ((ChartModel)bar.GetLabel(0)).GetAxis().GetTickSpacing());
    }

    [Fact]
    public void ComparisonAndTimelineChartsShowDailyAndMonthlyValues()
    {
        BuildWeeks();
        ComparisonChartDefinition comparison = new ComparisonChartDefinition();
        comparison.StartDate = Week1;
        comparison.EndDate = Week1.AddDays(20);
        comparison.Period = ItemType.MonthRange;
        // The item list holds the metric's serialized key, not the metric itself; the save test
        // compares these keys after reloading.
        comparison.Items.Add(new Metric(DataSource.FieldKindOne, Metric2.Metric208, Metric2.Metric208.GetTrait(), StatKind.Default).GetSerializedKey());
        // A month's average day: 400 kcal.
        Assert.Equal(new object[] { 400.0 }, Values(Render(comparison.CreateRenderer()), 0, 0));
        Profile weight = new Profile();
        weight.StartDate(Week1);
        weight.EndDate(Week1.AddDays(20));
        weight.Note("kg");
        weight.IsEnabled(false);
        ChartDataSet timeline = Render(weight.CreateRenderer());
        BarGroup values = timeline.GetLabel(0).GetGroup(0);
        // Fourteen segments, one per recorded day. Index 7 is the first day of the third week,
        // offset 14, so its category is 14 and its weight 70 + 14 = 84.
        Assert.Equal(14, values.GetSegmentCount());
        Assert.Equal(14.0, values.GetSegment(7).GetCategory());
        Assert.Equal(84.0, values.GetSegment(7).GetValue(), 3);
    }

    [Fact]
    public void ScheduleReportHasARowPerWeekAndTheRankingOnePerFood()
    {
        DiaryDocument doc = BuildWeeks();
        ReportSettings weekly = new ReportSettings();
        // Weekly periods over 21 days give three rows, the empty middle week included, each row
        // with four cells.
        string html = ((ScheduleHtmlRenderer)weekly.CreateRenderer()).BuildReportHtml(doc.GetCurrentAccount(), Week1, Week1.AddDays(20), ItemType.WeekRange, null);
        Assert.Equal(3, Count(html, Key(475936729)));
        Assert.Equal(3 * 4, Count(html, Key(475936719)));
        HtmlReport ranking = new HtmlReport(new Options("Energy", Week1, Week1.AddDays(20), Metric2.Metric208));
        // Two ranking rows, one for each food eaten in the range.
        Assert.Equal(2, Count(ranking.BuildHtml(doc.GetCurrentAccount(), Week1, Week1.AddDays(20), Metric2.Metric208), Key(475936975)));
    }

    [Fact]
    public void DefinitionsEditedInTheirHostsAreSavedInTheDiaryAndReadBack()
    {
        DiaryDocument doc = BuildWeeks();
        AreaChartDefinition area = new AreaChartDefinition();
        // Each definition joins the diary's objectives before its host is built, so the save below
        // writes all four.
        doc.GetObjectives().Add(area);
        ProfileHost areaHost = new ProfileHost(area);
        ProfileEditor areaEditor = (ProfileEditor)FindEditor(areaHost);
        // The editor's first TextBox and ComboBox are the name and period fields. Save copies them
        // into the definition and the host's caption, after which the definition is found under
        // its new name.
        Child<TextBox>(areaEditor).Text = "Meals by week";
        Child<ComboBox>(areaEditor).SelectedItem = ItemType.WeekRange;
        areaEditor.Save();
        Assert.Equal("Meals by week", areaHost.Text);
        Assert.Same(area, doc.GetObjectives().GetByKey("Meals by week"));

        ComparisonChartDefinition comparison = new ComparisonChartDefinition();
        comparison.Name("Energy");
        doc.GetObjectives().Add(comparison);
        EventEditorControl comparisonEditor = (EventEditorControl)FindEditor(new ProfileHost(comparison));
        // Checking list item 1 is applied by ApplyChanges; the reload check compares the resulting
        // comparison.Items.
        Child<CheckedListBox>(comparisonEditor).SetItemChecked(1, true);
        comparisonEditor.ApplyChanges();

        ReportSettings schedule = new ReportSettings();
        doc.GetObjectives().Add(schedule);
        ReportSettingsEditor scheduleEditor = (ReportSettingsEditor)FindEditor(new ReportHost(schedule));
        Child<TextBox>(scheduleEditor).Text = "Weekly";
        Child<ComboBox>(scheduleEditor).SelectedItem = ItemType.MonthRange;
        // After RefreshData the schedule is expected under the name typed here and with the month
        // period when read back.
        scheduleEditor.RefreshData();

        ReportProfile table = new ReportProfile();
        doc.GetObjectives().Add(table);
        ReportHost tableHost = new ReportHost(table);
        SeriesEditor tableEditor = (SeriesEditor)FindEditor(tableHost);
        ((TextBox)tableEditor.Controls[0]).Text = "Minerals";
        ((CheckedListBox)tableEditor.Controls[1]).SetItemChecked(0, false);
        // Unchecking the first of the four default sources leaves three, which the reload check
        // expects as the keys of Metric205, Metric203 and Metric204 in that order.
        tableEditor.RefreshData();
        Assert.Equal("Minerals", tableHost.Text);
        // After the renames, no definition is left under the key "Property".
        Assert.Null(doc.GetObjectives().GetByKey("Property"));

        string path = Path.Combine(Path.GetTempPath(), "report-test-" + Guid.NewGuid().ToString("N") + ".dbx");
        // Saved where the calendar counts another era, the dates still read back as they were.
        System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        // The culture is switched only around Save and restored in finally, so Load and the
        // remaining tests run under the original culture.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
        try { doc.Save(path, true); }
        finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        DiaryDocument back = new DiaryDocument();
        DiaryDocumentManager.SetActiveDocument(back);
        // The reloaded diary is made active before Load, as the builders do before filling a
        // diary.
        back.Load(path);
        // The temporary file is removed as soon as it has been read, before any assertion can
        // fail.
        File.Delete(path);
        // The saved current date comes back with its time of day dropped, hence the comparison
        // with .Date.
        Assert.Equal(doc.GetCurrentDate().Date, back.GetCurrentDate());
        // Four objectives: the area, comparison, schedule and table definitions added above.
        Assert.Equal(4, back.GetObjectives().Count());
        AreaChartDefinition readArea = (AreaChartDefinition)back.GetObjectives().GetByKey("Meals by week");
        // Assert.Same expects the period to read back as the same ItemType instance, not an equal
        // copy.
        Assert.Same(ItemType.WeekRange, readArea.GetPeriod());
        Assert.Equal(area.GetStartDate().Date, readArea.GetStartDate());
        ComparisonChartDefinition readComparison = (ComparisonChartDefinition)back.GetObjectives().GetByKey("Energy");
        Assert.Equal(comparison.Items.ToArray(), readComparison.Items.ToArray());
        Assert.Equal(comparison.StartDate, readComparison.StartDate);
        ReportSettings readSchedule = (ReportSettings)back.GetObjectives().GetByKey("Weekly");
        Assert.Same(ItemType.MonthRange, readSchedule.Period());
        Assert.Equal(schedule.MetricNames().ToArray(), readSchedule.MetricNames().ToArray());
        ReportProfile readTable = (ReportProfile)back.GetObjectives().GetByKey("Minerals");
        Assert.Equal(new object[] { Metric2.Metric205.GetKey(), Metric2.Metric203.GetKey(), Metric2.Metric204.GetKey() }, readTable.GetSourceList().ToArray());
    }

    [Fact]
    public void GoalsViewHostsADefinitionOfEachKindThatTheDiaryShowsAgainOnReopen()
    {
        MainFrame frame = DiaryDocumentManager.GetMainFrame();
        // The main frame is shared across tests; Init runs only if no earlier test built its
        // views.
        if (frame.Views == null) frame.Init();
        DiaryDocument doc = BuildWeeks();
        // Index 6 of the frame's views is the goals view. Showing it lets its menu actions act on
        // its tab control.
        GoalsView goals = (GoalsView)frame.Views[6];
        frame.ShowView(goals);
        TabControl tabs = (TabControl)goals.GetControl();
        MenuItem delete = null;
        // Every GoalsView action in the submenus is clicked except Delete, which is kept for
        // later. The clicks must leave seven tabs and the diary modified.
        foreach (MenuItem edit in frame.Menu.MenuItems)
            foreach (MenuItem item in edit.MenuItems)
                if (item is ActionMenuItem && ((ActionMenuItem)item).GetHandler() is GoalsView)
                {
                    if (((ActionMenuItem)item).GetAction() == ActionId.Delete)
                        delete = item;
                    else
                        item.PerformClick();
                }
        Assert.Equal(7, tabs.TabCount);
        Assert.True(doc.IsModified());
        ProfileHost area = (ProfileHost)tabs.TabPages[0];
        // The first tab's picture box must hold an image once its definition exists.
        Assert.NotNull(Child<PictureBox>(area).Image);
        ProfileEditor editor = (ProfileEditor)FindEditor(area);
        Child<TextBox>(editor).Text = "Meals by week";
        editor.Save();
        Assert.Equal("Meals by week", area.Text);
        // Tab 3 is selected before Delete is clicked; the definition shown there is a Profile, and
        // the count drops from seven to six.
        tabs.SelectedIndex = 3;
        Assert.IsType<Profile>(doc.GetObjectives().GetByKey(tabs.SelectedTab.Text));
        delete.PerformClick();
        Assert.Equal(6, doc.GetObjectives().Count());

        string path = Path.Combine(Path.GetTempPath(), "goals-test-" + Guid.NewGuid().ToString("N") + ".dbx");
        doc.Save(path, true);
        // OpenDocument reopens the saved file in the same frame. The tabs control read below is
        // the one taken earlier, so the view must refill that very control.
        Assert.True(DiaryDocumentManager.OpenDocument(path));
        File.Delete(path);
        string names = "";
        foreach (TabPage page in tabs.TabPages)
            names += page.Text + "|";
        // Six names, the first one empty, in the order the reopened diary lists them. They include
        // the renamed area chart and the default name of a new ReportSettings.
        Assert.Equal("|Meals by week|Multiple-Range Piechart Comparator|Property|" + new ReportSettings().Name() + "|Single-Range Piechart|", names);
    }
}
