/*
 * Tests the diary model without any view. BuildDiary assembles a document with one food, one
 * exercise, a menu, a routine and two persons. The tests save and reload it as a .dbx file and
 * check which measurement definitions stay visible after an open. They also trace food totals,
 * exercise energy, BMI and daily targets through their numbers, and a last test covers the date
 * order of day records and unit lookup by name.
 */
using System;
using System.IO;
using Xunit;

public class ModelTests
{
    static readonly DateTime Day1 = new DateTime(2026, 3, 2);

    // A diary with one food (apple, per 100 g), one exercise (running: 600 kcal per 60 min at
    // 150 lb), a menu, a routine and two persons with a day each.
    static DiaryDocument BuildDiary()
    {
        DiaryDocument doc = new DiaryDocument();
        DiaryDocumentManager.SetActiveDocument(doc);
        FoodItem apple = new FoodItem();
        apple.SetId(doc.GetNewFoodId());
        apple.SetName("Apple");
        // Values are given per 100 g of apple: 52 for Metric208 and 14 for Metric205, which the
        // later tests treat as energy in kcal and carbohydrate in grams.
        apple.GetNutrients().SetValue(Metric2.Metric208, 52f);
        apple.GetNutrients().SetValue(Metric2.Metric205, 14f);
        doc.GetFoodItems().AddItem(apple);
        Serving run = new Serving();
        run.Quantity = doc.GetNewExerciseId();
        run.Label = "Running";
        run.Weight = 600f;
        run.BaseWeight = 60f;
        run.Factor = 150f;
        // Takes the document's current setting, which the reload test expects back as true.
        run.Selected = doc.GetServingSelected();
        doc.GetExercises().AddItem(run);

        doc.GetAccounts().Remove(doc.GetCurrentAccount());
        Account ann = NewPerson("Ann", 60f, 165f);
        Account bob = NewPerson("Bob", 75f, 180f);
        doc.GetAccounts().Add(ann);
        doc.GetAccounts().Add(bob);
        // Bob is the current person while Ann holds the food day, so the reload checks both the
        // current person and another one.
        doc.SetCurrentAccount(bob);

        DayRecord day = ann.GetOrCreateEntry(Day1);
        day.GetTransactions().AddItem(NewEntry(doc, 1, 150f, "g"));
        day.GetTransactions().AddItem(NewEntry(doc, 2, 1f, "serving"));
        CellFormat line = new CellFormat();
        line.SetStyleId(run.Quantity);
        line.SetPrefix(run.Label);
        line.SetAmount(30f);
        // Computes the line's energy from Ann's weight on Day1, the 60 kg dated a week earlier.
        line.UpdateAmount(ann, Day1);
        day.GetTransfers().Add(line);
        day.GetBalances().AddAllocation(new Allocation(Definition.Preset05, 80f, "cm"));
        day.SetNote("felt fine");
        // Runs after every line is in, so the totals and accrued income reflect all of them.
        day.Recalculate();
        bob.GetOrCreateEntry(Day1.AddDays(1)).SetNote("rest day");

        ItemGroup menu = new ItemGroup();
        menu.SetLabel("Snack box");
        menu.GetItems().AddItem(NewEntry(doc, 3, 200f, "g"));
        doc.GetItemGroups().AddItem(menu);
        MealPlan routine = new MealPlan();
        routine.SetName("Morning");
        routine.Portions().Add((CellFormat)line.Clone());
        doc.GetRoutines().Add(routine);
        return doc;
    }

    static Account NewPerson(string name, float kilograms, float centimeters)
    {
        Account person = new Account();
        person.Name(name);
        person.Quantity(30);
        person.Rate(centimeters);
        person.Unit(Amount.Centimeters);
        person.GetOrCreateEntry(Day1.AddDays(-7)).GetBalances().AddAllocation(new Allocation(Definition.Preset01, kilograms, "kg"));
        return person;
    }

    static ActivityEntry NewEntry(DiaryDocument doc, int category, float amount, string unit)
    {
        ActivityEntry entry = new ActivityEntry();
        entry.SetDayId(1);
        entry.SetNotes("Apple");
        entry.SetAmount(amount);
        entry.SetUnit(unit);
        // The index picks one of the document's preset categories; the totals test relies on 0, 1
        // and 2 being different categories.
        entry.SetCategory((EntryCategory)doc.GetCategories()[category]);
        entry.Recalculate();
        return entry;
    }

    [Fact]
    public void DiarySavedToDbxOpensBackWithTheSameContent()
    {
        string path = Path.Combine(Path.GetTempPath(), "model-test-" + Guid.NewGuid().ToString("N") + ".dbx");
        BuildDiary().Save(path, true);

        DiaryDocument back = new DiaryDocument();
        DiaryDocumentManager.SetActiveDocument(back);
        back.Load(path);
        File.Delete(path);

        Assert.False(back.IsNew());
        Assert.Equal(path, back.GetFilePath());
        Assert.Equal(2, back.GetAccounts().Count());
        Assert.Equal("Bob", back.GetCurrentAccount().Name());
        // Looked up as "ann", so name lookup ignores case; the food and exercise lookups below
        // also ignore case, and " apple " ignores surrounding spaces.
        Account ann = back.GetAccounts().GetByName("ann");
        Assert.Equal(165f, ann.Rate());
        Assert.Same(Amount.Centimeters, ann.Unit());
        DayRecord day = ann.Entries().Find(Day1);
        Assert.Equal(2, day.GetTransactions().Count());
        ActivityEntry entry = day.GetTransactions().GetItem(0);
        Assert.Equal("Apple", entry.GetNotes());
        Assert.Equal(150f, entry.GetAmount());
        Assert.Equal("g", entry.GetUnit());
        Assert.Same(back.GetCategories()[1], entry.GetCategory());
        // 78 from 150 g at 52 per 100 g, plus 52 from the one-serving entry.
        Assert.Equal(78f + 52f, day.GetTotals().GetTotal().GetValue(Metric2.Metric208), 3);
        Assert.Equal("Running", day.GetTransfers().GetAt(0).GetPrefix());
        Assert.Equal(day.GetTransfers().GetAt(0).GetComputedAmount(), day.GetAccruedIncome());
        Assert.Equal(80f, day.GetBalances().GetAllocation(Definition.Preset05).GetValue());
        Assert.Equal("felt fine", day.GetNote());
        Assert.Equal(60f, ann.FindValue(Definition.Preset01, Day1).GetValue());
        Assert.Equal("rest day", back.GetCurrentAccount().Entries().Find(Day1.AddDays(1)).GetNote());

        Assert.Equal(14f, back.GetFoodItems().FindByName(" apple ").GetNutrients().GetValue(Metric2.Metric205), 3);
        // The apple took id 1, so the next new id read back is 2.
        Assert.Equal(2, back.GetNewFoodId());
        // The count is two, for the entries on Ann's day; the menu's entry also names id 1 but is
        // not included.
        Assert.Equal(2, back.GetUsageCounter().GetCount(1));
        Assert.Equal(600f, back.GetExercises().GetItemByName("RUNNING").Weight);
        Assert.True(back.GetExercises().GetItemByName("RUNNING").Selected);
        // The day's line counts once; the routine's clone of it does not.
        Assert.Equal(1, back.GetExerciseUsage().GetUsageCount(1));
        Assert.Equal(200f, back.GetItemGroups().GetByKey("Snack box").GetItems().GetItem(0).GetAmount());
        Assert.Equal(30f, back.GetRoutines().GetByName("Morning").Portions().GetAt(0).GetAmount());
    }

    [Fact]
    public void ADiaryOpenedOrMadeNewDoesNotListThePreviousDiarysMeasurements()
    {
        string path = Path.Combine(Path.GetTempPath(), "model-test-" + Guid.NewGuid().ToString("N") + ".dbx");
        BuildDiary().Save(path, true);
        // A custom measurement is made visible before the open, so the test can see whether the
        // open clears it.
        Definition waist = new Definition("Waist", "Waist", "Waist", new Amount[] { Amount.Centimeters }, EntryTypeKind.IsEqualTo, false);
        Definition.LoadFrom(new System.Collections.ArrayList(new Definition[] { waist }));
        DiaryDocumentManager.OpenDocument(path);
        File.Delete(path);
        // Opening a file replaces the visible definitions with the file's, which here are none.
        Assert.Empty(Definition.GetVisible());
        Definition.LoadFrom(new System.Collections.ArrayList(new Definition[] { waist }));
        // A diary that can't be read leaves the open one its measurements.
        StartTests.WhenShown(delegate(System.Windows.Forms.Form f) { return f.GetType().Name == "MessageBoxForm"; }, delegate(System.Windows.Forms.Form f) { StartTests.Press(f, "OK"); });
        Assert.False(DiaryDocumentManager.OpenDocument(path));
        Assert.Same(waist, Definition.GetVisible()[0]);
        DiaryDocumentManager.OpenDocument(null);
        Assert.Empty(Definition.GetVisible());
    }

    [Fact]
    public void FoodEntryFollowsFoodAmountAndUnitAndDayTotalsSumPerCategory()
    {
        DiaryDocument doc = BuildDiary();
        DayRecord day = doc.GetAccounts().GetByName("Ann").Entries().Find(Day1);

        // 150 g of a food given per 100 g, and one serving.
        Assert.Equal(78f, day.GetTransactions().GetItem(0).GetDetails().GetValue(Metric2.Metric208), 3);
        Assert.Equal(52f, day.GetTransactions().GetItem(1).GetDetails().GetValue(Metric2.Metric208), 3);
        Assert.Equal(78f, day.GetTotals().GetCategoryTotal((EntryCategory)doc.GetCategories()[1]).GetValue(Metric2.Metric208), 3);
        Assert.Equal(52f, day.GetTotals().GetCategoryTotal((EntryCategory)doc.GetCategories()[2]).GetValue(Metric2.Metric208), 3);
        Assert.True(day.GetTotals().GetCategoryTotal((EntryCategory)doc.GetCategories()[0]).IsEmpty());
        Assert.Equal(130f, day.GetTotals().GetTotal().GetValue(Metric2.Metric208), 3);
        // Carbohydrate: 21 g + 14 g at 4 kcal/g of 130 kcal.
        Assert.Equal(35f * 4f * 100f / 130f, day.GetTotals().GetTotal().GetSummary().GetSecondaryShare(), 2);
    }

    [Fact]
    public void ExerciseEnergyFollowsExerciseAndBodyWeightOnDaysWithFood()
    {
        DiaryDocument doc = BuildDiary();
        Account bob = doc.GetAccounts().GetByName("Bob");
        DayRecord day = bob.GetOrCreateEntry(Day1);
        day.GetTransactions().AddItem(NewEntry(doc, 0, 100f, "g"));
        CellFormat line = new CellFormat();
        line.SetStyleId(1);
        line.SetAmount(30f);
        line.UpdateAmount(bob, Day1);
        day.GetTransfers().Add(line);
        day.Recalculate();

        // 600 kcal per 60 min at 150 lb, for 30 min at 75 kg.
        Assert.Equal((float)Math.Round(300.0 * 75000 / (150 * 453.59237)), line.GetComputedAmount());
        // This metric reads the day's exercise energy, which matches the line's computed amount.
        Metric energy = new Metric(DataSource.FieldKindTwo, null, Amount.Kilocalories, StatKind.Default);
        Assert.Equal(line.GetComputedAmount(), energy.ComputeValue(bob, day));
        // Day five has neither food nor exercise, and the metric gives -1 there.
        Assert.Equal(-1f, energy.ComputeValue(bob, bob.GetOrCreateEntry(Day1.AddDays(5))));
    }

    [Fact]
    public void ProfileGivesBmiAndTheDaysTargets()
    {
        Account ann = BuildDiary().GetAccounts().GetByName("Ann");
        // 60 kg over 1.65 m squared is about 22.04.
        Assert.Equal(60 / (1.65 * 1.65), ann.ComputeInterest(Day1, false), 2);

        // A weekly loss of 1 lb takes 500 kcal a day off the energy need measured for the day.
        ann.Duration(1f);
        // With the 1500 kcal target, Metric205 comes to 188, matching 50 percent of 1500 kcal at 4
        // kcal/g (187.5) rounded.
        ann.QuarterRate(50f);
        ann.Entries().Find(Day1).GetBalances().AddAllocation(new Allocation(Definition.Preset02, 2000f, "kcal"));
        Aggregator targets = ann.GetBreakdownAt(Day1);
        Assert.Equal(1500f, targets.GetValue(Metric2.Metric208));
        Assert.Equal(188f, targets.GetValue(Metric2.Metric205));
    }

    [Fact]
    public void DaysStayInDateOrderAndTheLatestEarlierValueCounts()
    {
        Account person = new Account();
        DayRecord later = person.GetOrCreateEntry(Day1.AddDays(3));
        DayRecord earlier = person.GetOrCreateEntry(Day1);
        // Records are kept in date order, so Day1, created second, sits at index 0.
        Assert.Same(earlier, person.Entries().ItemAt(0));
        // The time of day is ignored: five hours later on the same date returns the existing
        // record.
        Assert.Same(later, person.GetOrCreateEntry(Day1.AddDays(3).AddHours(5)));
        Assert.Equal(-1, person.Entries().IndexOf(Day1.AddDays(1)));
        earlier.GetBalances().AddAllocation(new Allocation(Definition.Preset01, 70f, "kg"));
        // FindEntry returns the latest record on or before the date that holds the definition, and
        // null when no record is that early.
        Assert.Same(earlier, person.FindEntry(Definition.Preset01, Day1.AddDays(2)));
        Assert.Null(person.FindEntry(Definition.Preset01, Day1.AddDays(-1)));
        Assert.Same(Amount.Pounds, Amount.FromName("lb"));
        Assert.Null(Amount.FromName("stone"));
    }
}
