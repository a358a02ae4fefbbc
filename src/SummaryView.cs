using System;
using System.Windows.Forms;

// The summary and notes views. Nothing in the program says what they show beyond their names,
// so each is an empty page: showing one puts back the frame's own menu and tool bar.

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

/// <summary>
/// The host of the document's chart and report definitions: a tab for each, named after it, with
/// its editor and what its renderer makes. The Edit menu adds a definition of each kind and
/// deletes the selected one.
/// </summary>
public sealed class GoalsView : DiaryView, IActionHandler
{
	private static readonly Type[] kinds = { typeof(AreaChartDefinition), typeof(BarChartDefinition), typeof(LineChartDefinition), typeof(Profile), typeof(ComparisonChartDefinition), typeof(ReportSettings), typeof(ReportProfile) };
	private static readonly string[] kindLabels = { "&Area Chart", "&Bar Chart", "&Line Chart", "&Timeline Chart", "&Comparison Chart", "&Schedule Report", "Ta&ble Report" };
	private TabControl tabs;

	public GoalsView()
	{
		label = "Goals";
		tabs = new TabControl();
		control = tabs;
	}

	public override void Activate()
	{
		RefreshView();
		DiaryDocumentManager.GetMainFrame().SetPanels(CreateMenu(), new ToolBar(), null);
	}

	public override void RefreshView()
	{
		tabs.TabPages.Clear();
		foreach (RecordBase definition in DiaryDocumentManager.GetActiveDocument().GetObjectives())
			tabs.TabPages.Add(CreateHost(definition));
	}

	private static TabPage CreateHost(RecordBase definition)
	{
		return definition is IReportSettings ? (TabPage)new ReportHost((IReportSettings)definition) : new ProfileHost(definition);
	}

	/// <summary>
	/// Merged into the frame's Edit menu: an item per kind, and Delete.
	/// </summary>
	private MainMenu CreateMenu()
	{
		MainMenu menu = new MainMenu();
		MenuItem edit = new PopupMenuItem("&Edit");
		edit.MergeOrder = 5;
		edit.MergeType = MenuMerge.MergeItems;
		menu.MenuItems.Add(edit);
		MenuItem separator = new MenuItem("-");
		separator.MergeOrder = 150;
		edit.MenuItems.Add(separator);
		for (int index = 0; index < kinds.Length; index++)
		{
			MenuItem item = MenuFactory.CreateMenuItem(ActionId.Add, this, kinds[index]);
			item.Text = kindLabels[index];
			edit.MenuItems.Add(item);
		}
		edit.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Delete, this));
		return menu;
	}

	/// <summary>
	/// The list is keyed by name: while a new definition of a kind keeps its first name, adding
	/// another of that kind shows the first again.
	/// </summary>
	public void DoAction(object sender, ActionId action, object argument)
	{
		DiaryDocument document = DiaryDocumentManager.GetActiveDocument();
		if (action == ActionId.Add)
		{
			RecordBase definition = (RecordBase)Activator.CreateInstance((Type)argument);
			if (document.GetObjectives().GetByKey(definition.Name()) == null)
			{
				document.GetObjectives().Add(definition);
				tabs.TabPages.Add(CreateHost(definition));
				document.SetModified(true);
			}
			foreach (TabPage page in tabs.TabPages)
				if (page.Text == definition.Name())
					tabs.SelectedTab = page;
		}
		else if (action == ActionId.Delete)
		{
			document.GetObjectives().RemoveByKey(tabs.SelectedTab.Text);
			tabs.TabPages.Remove(tabs.SelectedTab);
			document.SetModified(true);
		}
	}

	public bool IsActionEnabled(object sender, ActionId action, object argument)
	{
		return action == ActionId.Add || tabs.SelectedTab != null;
	}

	public bool IsActionChecked(object sender, ActionId action, object argument)
	{
		return false;
	}
}
