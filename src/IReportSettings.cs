using System.Windows.Forms;
using System.Xml;

/// <summary>
/// A report definition the diary keeps (the schedule report, the food table): it is saved and
/// read back as XML, gives the editor a ReportHost shows, and builds its HTML renderer.
/// </summary>
public interface IReportSettings
{
	void ReadXml(XmlReader reader);

	void WriteXml(XmlWriter writer);

	Control CreateEditor(ReportHost host);

	HtmlReportBase CreateRenderer();
}

/// <summary>
/// The editor of a report definition: it fills its controls from the settings, stores them
/// back, and on RefreshData saves them and tells its ReportHost.
/// </summary>
public interface ISettingsEditor
{
	void loadData(IReportSettings settings);

	void SaveData(IReportSettings settings);

	void RefreshData();
}
