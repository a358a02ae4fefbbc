/*
 * Checks three export paths. ExportJob sends mail, which lands as numbered .eml files in the
 * folder named by the MAPI_OUTBOX environment variable. ExportForm writes one delimited file per
 * table for every account in the active DiaryDocument. ExportOptionsForm stores its choices in the
 * profile and reads them back. The export checks share state through DiaryDocumentManager, which
 * holds the active document and the profile. Controls on ExportForm are found by names built by
 * Hidden, and the files it writes are found the same way.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

public class ExportTests
{
    [Fact]
    public void SentMessagesLandInTheOutboxWithBodyAndAttachment()
    {
        // A fresh folder keeps files from other runs out, so the files read back as message1 and
        // message2 can only come from the two sends below.
        string outbox = Path.Combine(Path.GetTempPath(), "outbox-" + Guid.NewGuid().ToString("N"));
        // Set before either Send, so both messages are written into the new folder.
        Environment.SetEnvironmentVariable("MAPI_OUTBOX", outbox);
        // The body starts empty and SetHtml supplies it, which is why the first message is
        // expected as text/html, while the second keeps a plain-text body.
        ExportJob report = new ExportJob("Daily Nutritional Report", "");
        report.SetHtml("<html><body>Day report</body></html>");
        report.Send();
        string chart = Path.Combine(Path.GetTempPath(), "chart-" + Guid.NewGuid().ToString("N") + ".png");
        // Any bytes will do here; the check is only that the file's exact content reaches the
        // message as base64.
        File.WriteAllBytes(chart, new byte[] { 137, 80, 78, 71, 1, 2, 3 });
        ExportJob mail = new ExportJob("Chart", "see the chart");
        // The attachment is named by path; the message must carry its bare file name in the header
        // and its bytes encoded.
        mail.GetAttachments().Add(chart);
        mail.Send();

        // The order of sends decides the names: the report goes out first and is message1, and the
        // chart mail is message2.
        string first = File.ReadAllText(Path.Combine(outbox, "message1.eml"));
        Assert.Contains("Subject: Daily Nutritional Report", first);
        Assert.Contains("Content-Type: text/html", first);
        Assert.Contains("<html><body>Day report</body></html>", first);
        string second = File.ReadAllText(Path.Combine(outbox, "message2.eml"));
        Assert.Contains("Content-Type: text/plain", second);
        Assert.Contains("filename=\"" + Path.GetFileName(chart) + "\"", second);
        // Seven bytes encode to twelve base64 characters, short enough to stay on one line, so a
        // plain substring match finds them.
        Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(chart)), second);
        Directory.Delete(outbox, true);
        File.Delete(chart);
    }

    /// <summary>
    /// The export range below runs from Day1 to two days later, so entries on Day1 plus five days
    /// must be left out.
    /// </summary>
    static readonly DateTime Day1 = new DateTime(2026, 5, 4);

    // What Resources2.ResolveString gives for a hidden string while the string table is absent.
    static string Hidden(int id)
    {
        return "S" + id.ToString("X");
    }

    /// <summary>
    /// Controls.Find with true searches nested controls; indexing [0] throws if no control has that
    /// name.
    /// </summary>
    static Control Find(Form form, int nameId)
    {
        return form.Controls.Find(Hidden(nameId), true)[0];
    }

    // Each person eats on days 1 and 2 (two foods on day 1) and runs on day 1; a day after the
    // range and an unselected food stay out of the files.
    static Account NewPerson(DiaryDocument doc, string name)
    {
        Account person = new Account();
        person.Name(name);
        // Three days per person; only the first two fall inside the exported range.
        foreach (DateTime date in new DateTime[] { Day1, Day1.AddDays(1), Day1.AddDays(5) })
        {
            DayRecord day = person.GetOrCreateEntry(date);
            ActivityEntry entry = new ActivityEntry();
            entry.SetNotes("Apple");
            entry.SetAmount(100f);
            entry.SetUnit("g");
            // Every entry gets the document's first category, so NewPerson needs a document whose
            // category list is not empty.
            entry.SetCategory((EntryCategory)doc.GetCategories()[0]);
            day.GetTransactions().AddItem(entry);
            // Only Day1 gets the second food and the exercise line, giving three food rows and one
            // exercise row per person in range.
            if (date != Day1) continue;
            // Cloned so that the day holds two separate entry objects rather than the same one
            // twice.
            day.GetTransactions().AddItem((ActivityEntry)entry.Clone());
            CellFormat line = new CellFormat();
            line.SetPrefix("Running");
            line.SetAmount(30f);
            day.GetTransfers().Add(line);
        }
        return person;
    }

    // The path is the folder text, a hidden joiner and the file name, as ExportForm builds it.
    static string[] Rows(string folder, int fileId)
    {
        string path = folder + Hidden(475953804) + Hidden(fileId);
        string[] rows = File.ReadAllLines(path);
        // Each file is deleted once read, so reading every file also empties the folder.
        File.Delete(path);
        return rows;
    }

    [Fact]
    public void ExportWritesBothPersonsFoodsExercisesAndDaysOfTheRangeWithTheChosenSeparator()
    {
        DiaryDocument doc = new DiaryDocument();
        // Made active before ExportForm is created, since the form exports the accounts and lists
        // of this document.
        DiaryDocumentManager.SetActiveDocument(doc);
        doc.GetAccounts().Add(NewPerson(doc, "Ann"));
        doc.GetAccounts().Add(NewPerson(doc, "Bob"));
        foreach (string name in new string[] { "Apple", "Pear", "Plum" })
        {
            FoodItem food = new FoodItem();
            food.SetId(doc.GetNewFoodId());
            food.SetName(name);
            // Plum is left unselected, so only Apple and Pear should reach the foods file.
            food.SetSelected(name != "Plum");
            doc.GetFoodItems().AddItem(food);
        }
        Serving run = new Serving();
        // The new exercise id is stored in the Quantity field.
        run.Quantity = doc.GetNewExerciseId();
        run.Label = "Running";
        run.Selected = true;
        doc.GetExercises().AddItem(run);
        string folder = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));

        ExportForm form = new ExportForm();
        form.Show();
        ((ComboBox)Find(form, 475954279)).SelectedItem = LookupItem.Sedentary;
        ((DateRangePicker)Find(form, 475954268)).SetRange(Day1, Day1.AddDays(2));
        ComboBox separators = (ComboBox)Find(form, 475954393);
        // The second separator is picked, and its value is read back from the item, so the asserts
        // compare against whatever that entry holds.
        separators.SelectedIndex = 1;
        string separator = (string)((NamedValue)separators.SelectedItem).GetValue();
        Find(form, 475954401).Text = folder;
        ((Button)form.AcceptButton).PerformClick();
        form.Close();

        // Every produced file is read, and so removed, including the two whose rows are not
        // checked.
        string[] foods = Rows(folder, 475954145), exercises = Rows(folder, 475954054);
        string[] days = Rows(folder, 475954095), entries = Rows(folder, 475953669), lines = Rows(folder, 475953701);
        foreach (int other in new int[] { 475953865, 475953900 })
            Rows(folder, other);
        // Each file has one header row. Foods: 2 selected. Exercises: 1. Days: 2 persons × 2 days
        // in range. Entries: 2 × (2 on Day1 + 1 on the next day). Exercise lines: 2 × 1.
        Assert.Equal(1 + 2, foods.Length);
        Assert.Equal(1 + 1, exercises.Length);
        Assert.Equal(1 + 2 * 2, days.Length);
        Assert.Equal(1 + 2 * 3, entries.Length);
        Assert.Equal(1 + 2 * 1, lines.Length);
        // Text fields are quoted with a hidden string, turned into a plain quote before matching;
        // rows list persons in the order added, two days each, so rows 1 and 3 start each person.
        Assert.StartsWith("\"Ann\"", days[1].Replace(Hidden(475925632), "\""));
        Assert.StartsWith("\"Bob\"", days[3].Replace(Hidden(475925632), "\""));
        // Pear, the second selected food, is row 2, and its name sits between separators, so it is
        // an inner column.
        Assert.Contains(separator + "\"Pear\"" + separator, foods[2]);
        // Every row, header included, must split into the same number of fields as the header.
        foreach (string row in entries)
            Assert.Equal(entries[0].Split(new string[] { separator }, StringSplitOptions.None).Length, row.Split(new string[] { separator }, StringSplitOptions.None).Length);
    }

    [Fact]
    public void ExportOptionsAreKeptForTheNextOpening()
    {
        // Fields are filled and accepted on one form, then a new form must show the same values,
        // read from the profile.
        ExportOptionsForm form = new ExportOptionsForm();
        form.Show();
        form.Controls.Find("folderTextBox", true)[0].Text = "/tmp/diary";
        form.Controls.Find("fileTextBox", true)[0].Text = "days.txt";
        ((RadioButton)form.Controls.Find("fromDateRadioButton", true)[0]).Checked = true;
        ((DateTimePicker)form.Controls.Find("dateTimePicker", true)[0]).Value = Day1;
        ((Button)form.AcceptButton).PerformClick();
        form.Close();

        ExportOptionsForm again = new ExportOptionsForm();
        foreach (string name in new string[] { "folderLabel", "fileLabel", "allRadioButton", "fromDateRadioButton" })
            Assert.NotEqual("", again.Controls.Find(name, true)[0].Text);
        Assert.Equal("/tmp/diary", again.Controls.Find("folderTextBox", true)[0].Text);
        Assert.Equal("days.txt", again.Controls.Find("fileTextBox", true)[0].Text);
        // The from-date option was chosen, so the all-days option must come back unchecked.
        Assert.False(((RadioButton)again.Controls.Find("allRadioButton", true)[0]).Checked);
        Assert.Equal(Day1, ((DateTimePicker)again.Controls.Find("dateTimePicker", true)[0]).Value.Date);
        // The profile keeps the chosen day as year-month-day text under ExportFromDate.
        Assert.Equal("2026-05-04", DiaryDocumentManager.GetProfile().GetString(ChangeKind.ExportFromDate));
    }
}
