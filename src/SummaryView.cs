using System.Windows.Forms;

// The summary, notes and goals views. Nothing in the program says what they show beyond their
// names, so each is an empty page: showing one puts back the frame's own menu and tool bar.

public sealed class SummaryView : DiaryView
{
	public SummaryView()
	{
		label = "Summary";
		control = new Panel();
	}

	public override void Activate()
	{
		DiaryDocumentManager.GetMainFrame().SetPanels(new MainMenu(), new ToolBar(), null);
	}
}

public sealed class NotesView : DiaryView
{
	public NotesView()
	{
		label = "Notes";
		control = new Panel();
	}

	public override void Activate()
	{
		DiaryDocumentManager.GetMainFrame().SetPanels(new MainMenu(), new ToolBar(), null);
	}
}

public sealed class GoalsView : DiaryView
{
	public GoalsView()
	{
		label = "Goals";
		control = new Panel();
	}

	public override void Activate()
	{
		DiaryDocumentManager.GetMainFrame().SetPanels(new MainMenu(), new ToolBar(), null);
	}
}
