using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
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

    [Fact]
    public void FoodTableHasARowPerSelectedFoodAndACellPerNutrient()
    {
        DiaryDocument doc = new DiaryDocument();
        Account person = BuildDay(doc);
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
        Assert.Equal(2, Count(html, Key(475936729)));
        Assert.Equal(2 * 4, Count(html, Key(475936719)));
        Assert.Equal(4, Count(html, Key(475936569)));
    }

    static Control FindEditor(Form host)
    {
        foreach (Control control in host.Controls)
            if (!(control is WebBrowser))
                return control;
        return null;
    }

    [Fact]
    public void FoodTableEditedInItsHostIsSavedInTheDiaryAndReadBack()
    {
        DiaryDocument doc = new DiaryDocument();
        BuildDay(doc);
        ReportProfile profile = new ReportProfile();
        doc.GetObjectives().Add(profile);
        ReportHost host = new ReportHost(profile);
        SeriesEditor editor = (SeriesEditor)FindEditor(host);
        ((TextBox)editor.Controls[0]).Text = "Minerals";
        CheckedListBox metrics = (CheckedListBox)editor.Controls[1];
        metrics.SetItemChecked(0, false);
        editor.RefreshData();
        Assert.Equal("Minerals", host.Text);
        Assert.Same(profile, doc.GetObjectives().GetByKey("Minerals"));
        Assert.Null(doc.GetObjectives().GetByKey("Property"));

        string path = Path.Combine(Path.GetTempPath(), "report-test-" + Guid.NewGuid().ToString("N") + ".dbx");
        doc.Save(path, true);
        DiaryDocument back = new DiaryDocument();
        DiaryDocumentManager.SetActiveDocument(back);
        back.Load(path);
        File.Delete(path);
        ReportProfile read = (ReportProfile)back.GetObjectives().GetByKey("Minerals");
        Assert.Equal(new object[] { Metric2.Metric205.GetKey(), Metric2.Metric203.GetKey(), Metric2.Metric204.GetKey() }, read.GetSourceList().ToArray());
    }
}
