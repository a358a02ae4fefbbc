using System.Windows.Forms;

/// <summary>
/// The Goals view's tab of a report definition: its editor at the top and the report it builds
/// in a browser below. The editor calls updateContainerTabName after it saved the settings, and
/// the tab takes the title and the report is built again.
/// </summary>
public sealed class ReportHost : TabPage
{
	private IReportSettings settings;
	private WebBrowser browser;
	private HtmlReportBase renderer;

	public ReportHost(IReportSettings settings)
	{
		this.settings = settings;
		browser = new WebBrowser();
		browser.Dock = DockStyle.Fill;
		Controls.Add(browser);
		Control editor = settings.CreateEditor(this);
		// The editor is laid out at the page's size as it is docked: the window's size until the
		// tab control sizes the page.
		Width = 680;
		Height = 480;
		editor.Dock = DockStyle.Top;
		Controls.Add(editor);
		RefreshReport();
	}

	/// <summary>
	/// The settings were saved under a new or the same title: the tab takes the title and
	/// shows the report again.
	/// </summary>
	public void updateContainerTabName(string oldTitle, IReportSettings settings)
	{
		NamedItemCollection2 list = DiaryDocumentManager.GetActiveDocument().GetObjectives();
		if (list.GetByKey(oldTitle) == settings)
		{
			list.RemoveByKey(oldTitle);
			list.Add((RecordBase)settings);
		}
		DiaryDocumentManager.GetActiveDocument().SetModified(true);
		this.settings = settings;
		RefreshReport();
	}

	private void RefreshReport()
	{
		Text = settings.ToString();
		renderer = settings.CreateRenderer();
		renderer.RenderToBrowser(browser);
	}
}
