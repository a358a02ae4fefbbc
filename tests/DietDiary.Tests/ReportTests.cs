using System;
using System.Collections;
using Xunit;

public class ReportTests
{
    static readonly DateTime Day1 = new DateTime(2026, 3, 2);

    // With no string table or template resource, a fragment comes out as its key's placeholder.
    static string Key(int id)
    {
        return "S" + id.ToString("X");
    }

    static int Count(string text, string part)
    {
        return text.Split(new string[] { part }, StringSplitOptions.None).Length - 1;
    }

    // A diary whose person has, on Day1, a food entry, an exercise line, a measurement and a note.
    static Account BuildDay(DiaryDocument doc)
    {
        DiaryDocumentManager.SetActiveDocument(doc);
        Account person = doc.GetCurrentAccount();
        person.Name("Ann");
        DayRecord day = person.GetOrCreateEntry(Day1);
        ActivityEntry entry = new ActivityEntry();
        entry.SetNotes("Apple");
        entry.SetAmount(150f);
        entry.SetUnit("g");
        entry.SetCategory((EntryCategory)doc.GetCategories()[1]);
        day.GetTransactions().AddItem(entry);
        CellFormat line = new CellFormat();
        line.SetPrefix("Running");
        line.SetAmount(30f);
        day.GetTransfers().Add(line);
        day.GetBalances().AddAllocation(new Allocation(Definition.Preset05, 80f, "cm"));
        day.SetNote("felt fine");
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
        string food = report.BuildReportHtml(person, Day1, Day1, true, exclude, true, true, false, false, false, true);
        Assert.Contains(Key(475938563), food);
        Assert.Contains(Key(475938131), food);
        Assert.Contains(Key(475938099), food);
        Assert.DoesNotContain(Key(475938227), food);
        Assert.DoesNotContain(Key(475937387), food);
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
}
