using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The exercise view's side panel: three tabs (search exercises, copy lines from a past day,
/// routines), the exercise twin of ConfigTabPanel. Each panel is also registered as a document
/// plugin and is handed the day grid it adds to.
/// </summary>
public sealed class ConfigHost : Panel
{
	private TabControl tabControl;
	private SearchPanel searchPanel;
	private FoodPanel foodPanel;
	private ExercisePanel exercisePanel;

	public ConfigHost()
	{
		tabControl = new TabControl();
		tabControl.Dock = DockStyle.Fill;
		this.Controls.Add(tabControl);

		searchPanel = new SearchPanel(this);
		foodPanel = new FoodPanel(this);
		exercisePanel = new ExercisePanel(this);
		AddPage("Search", searchPanel);
		AddPage("Past days", foodPanel);
		AddPage("Routines", exercisePanel);

		DiaryDocumentManager.GetPlugins().Add(searchPanel);
		DiaryDocumentManager.GetPlugins().Add(foodPanel);
		DiaryDocumentManager.GetPlugins().Add(exercisePanel);
	}

	private void AddPage(string title, Control panel)
	{
		TabPage page = new TabPage(title);
		tabControl.TabPages.Add(page);
		page.Controls.Add(panel);
		panel.Dock = DockStyle.Fill;
		page.BackColor = Color.White;
		page.DockPadding.All = 5;
	}

	/// <summary>
	/// The grid that the panels add lines to.
	/// </summary>
	public void SetFolder(FolderItem folder)
	{
		searchPanel.SetCurrentFolder(folder);
		foodPanel.Selection = folder;
		exercisePanel.Selection = folder;
	}

	public void ResetDisplay()
	{
		foodPanel.UpdateAddButton();
		exercisePanel.RefreshRoutines();
	}

	/// <summary>
	/// One option shared by the search and past-day panels (whether lines are added through the
	/// line dialog); setting it on one panel sets it on the other.
	/// </summary>
	public void SetAddToExistingMeal(bool value)
	{
		searchPanel.SetIncludeChecked(value);
		foodPanel.SetAddToMeal(value);
	}
}
