using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

public class ExportTests
{
    [Fact]
    public void SentMessagesLandInTheOutboxWithBodyAndAttachment()
    {
        string outbox = Path.Combine(Path.GetTempPath(), "outbox-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("MAPI_OUTBOX", outbox);
        ExportJob report = new ExportJob("Daily Nutritional Report", "");
        report.SetHtml("<html><body>Day report</body></html>");
        report.Send();
        string chart = Path.Combine(Path.GetTempPath(), "chart-" + Guid.NewGuid().ToString("N") + ".png");
        File.WriteAllBytes(chart, new byte[] { 137, 80, 78, 71, 1, 2, 3 });
        ExportJob mail = new ExportJob("Chart", "see the chart");
        mail.GetAttachments().Add(chart);
        mail.Send();

        string first = File.ReadAllText(Path.Combine(outbox, "message1.eml"));
        Assert.Contains("Subject: Daily Nutritional Report", first);
        Assert.Contains("Content-Type: text/html", first);
        Assert.Contains("<html><body>Day report</body></html>", first);
        string second = File.ReadAllText(Path.Combine(outbox, "message2.eml"));
        Assert.Contains("Content-Type: text/plain", second);
        Assert.Contains("filename=\"" + Path.GetFileName(chart) + "\"", second);
        Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(chart)), second);
        Directory.Delete(outbox, true);
        File.Delete(chart);
    }

    static readonly DateTime Day1 = new DateTime(2026, 5, 4);

    // What Resources2.ResolveString gives for a hidden string while the string table is absent.
    static string Hidden(int id)
    {
        return "S" + id.ToString("X");
    }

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
        foreach (DateTime date in new DateTime[] { Day1, Day1.AddDays(1), Day1.AddDays(5) })
        {
            DayRecord day = person.GetOrCreateEntry(date);
            ActivityEntry entry = new ActivityEntry();
            entry.SetNotes("Apple");
            entry.SetAmount(100f);
            entry.SetUnit("g");
            entry.SetCategory((EntryCategory)doc.GetCategories()[0]);
            day.GetTransactions().AddItem(entry);
            if (date != Day1) continue;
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
        File.Delete(path);
        return rows;
    }

    [Fact]
    public void ExportOptionsAreKeptForTheNextOpening()
    {
        ExportOptionsForm form = new ExportOptionsForm();
        form.Show();
        form.Controls.Find("folderTextBox", true)[0].Text = "/tmp/diary";
        form.Controls.Find("fileTextBox", true)[0].Text = "days.txt";
        ((RadioButton)form.Controls.Find("fromDateRadioButton", true)[0]).Checked = true;
        ((DateTimePicker)form.Controls.Find("dateTimePicker", true)[0]).Value = Day1;
        ((Button)form.AcceptButton).PerformClick();
        form.Close();

        ExportOptionsForm again = new ExportOptionsForm();
        Assert.Equal("/tmp/diary", again.Controls.Find("folderTextBox", true)[0].Text);
        Assert.Equal("days.txt", again.Controls.Find("fileTextBox", true)[0].Text);
        Assert.False(((RadioButton)again.Controls.Find("allRadioButton", true)[0]).Checked);
        Assert.Equal(Day1, ((DateTimePicker)again.Controls.Find("dateTimePicker", true)[0]).Value.Date);
        Assert.Equal("2026-05-04", DiaryDocumentManager.GetProfile().GetString(ChangeKind.ExportFromDate));
    }
}
