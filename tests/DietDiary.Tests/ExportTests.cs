using System;
using System.IO;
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
}
