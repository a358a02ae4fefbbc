using Xunit;

public class FrameCloseTests
{
    [Fact]
    public void ClosingAnUnchangedDiaryAsksNothingAndMayGoAhead()
    {
        DietDiary.MainFrame frame = DiaryDocumentManager.GetMainFrame();
        if (frame.Views == null) frame.Init();
        Assert.True(DiaryDocumentManager.OpenDocument(null));
        frame.ShowView((DiaryView)frame.Views[1]);

        Assert.True(DiaryDocumentManager.ConfirmSaveChanges());
    }
}
