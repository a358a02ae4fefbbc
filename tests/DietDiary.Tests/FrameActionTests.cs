using System.Collections;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class FrameActionTests
{
    [Fact]
    public void TheWorkerHandsTheMatchesSortedByTheirKeysToTheSink()
    {
        WorkerThread worker = new WorkerThread();
        SortedList found = null;
        ManualResetEvent done = new ManualResetEvent(false);
        IProgressSink matcher = delegate(object item, object pattern)
        {
            string name = (string)item;
            return name.StartsWith((string)pattern) ? name : null;
        };
        IResultSink sink = delegate(object pattern, SortedList matches) { found = matches; done.Set(); };

        worker.Run(new string[] { "plum", "apple", "pear" }.GetEnumerator(), "p", sink, matcher, null);

        Assert.True(done.WaitOne(5000));
        Assert.Equal(new object[] { "pear", "plum" }, new ArrayList(found.GetValueList()).ToArray());
    }

    [Fact]
    public void DialogOkClosesWithOkUnlessAHandlerTakesIt()
    {
        HelpEnabledForm plain = new HelpEnabledForm();
        HelpEnabledForm handled = new HelpEnabledForm();
        int clicks = 0;
        handled.AddOkClickedHandler(delegate { clicks++; });
        plain.Show();
        handled.Show();

        ((Button)plain.AcceptButton).PerformClick();
        ((Button)handled.AcceptButton).PerformClick();

        Assert.Equal(DialogResult.OK, plain.DialogResult);
        Assert.Equal(1, clicks);
        Assert.Equal(DialogResult.None, handled.DialogResult);
        Assert.False(handled.GetDeleteButton().Visible);
        plain.Close();
        handled.Close();
    }
}
