/*
 * Hosts three tab pages, each filled by one child control that is built with this panel as its
 * owner. The children are registered with the manager's plugin list, and the panel fans calls out
 * to them: SetFilter reaches all three, RefreshPanels reaches the schedule panel and the food
 * list, and SetReadOnly reaches the search box and the schedule panel. The panel starts read-only.
 */
using System.Drawing;
using System.Windows.Forms;

public sealed class ConfigTabPanel : Panel
{
	private TabControl tabControl;
	private SearchBox searchBox;
	private SchedulePanel schedulePanel;
	private FoodListView foodListView;
	private bool readOnly;

	public ConfigTabPanel()
	{
		tabControl = new TabControl();
		tabControl.Dock = DockStyle.Fill;
		this.Controls.Add(tabControl);

		searchBox = new SearchBox(this);
		schedulePanel = new SchedulePanel(this);
		foodListView = new FoodListView(this);

		TabPage page = new TabPage(Resources2.ResolveString(475925380));
		tabControl.TabPages.Add(page);
		page.Controls.Add(searchBox);
		searchBox.Dock = DockStyle.Fill;
		page.BackColor = Color.White;
		page.DockPadding.All = 5;

		page = new TabPage(Resources2.ResolveString(475925431));
		tabControl.TabPages.Add(page);
		// Index 1 is the page just added. This works only because pages are added in this order,
		// so reordering the Add calls moves controls onto the wrong tab.
		tabControl.TabPages[1].Controls.Add(schedulePanel);
		schedulePanel.Dock = DockStyle.Fill;
		page.BackColor = Color.White;
		page.DockPadding.All = 5;

		page = new TabPage(Resources2.ResolveString(475923936));
		tabControl.TabPages.Add(page);
		tabControl.TabPages[2].Controls.Add(foodListView);
		foodListView.Dock = DockStyle.Fill;
		page.BackColor = Color.White;
		page.DockPadding.All = 5;

		// The children are registered only after they have been placed on their pages.
		DiaryDocumentManager.GetPlugins().Add(searchBox);
		DiaryDocumentManager.GetPlugins().Add(schedulePanel);
		DiaryDocumentManager.GetPlugins().Add(foodListView);
		// Called last so the search box and schedule panel already exist when the flag is
		// forwarded to them.
		SetReadOnly(true);
	}

	/// <summary>
	/// Passes the same sink to all three children, in tab order.
	/// </summary>
	public void SetFilter(BatchSink sink)
	{
		searchBox.SetSelection(sink);
		schedulePanel.SetSelected(sink);
		foodListView.OnFoodListKeyDown(sink);
	}

	/// <summary>
	/// Refreshes only the schedule panel and the food list; the search box is not touched here.
	/// </summary>
	public void RefreshPanels()
	{
		schedulePanel.ApplyDate();
		foodListView.RefreshFoodList();
	}

	public bool IsReadOnly()
	{
		return readOnly;
	}

	/// <summary>
	/// Stores the flag and pushes it to the search box and the schedule panel only; the food list
	/// does not receive it.
	/// </summary>
	public void SetReadOnly(bool value)
	{
		readOnly = value;
		searchBox.SetOptionChecked(readOnly);
		schedulePanel.SetAutoCheck(readOnly);
	}
}
