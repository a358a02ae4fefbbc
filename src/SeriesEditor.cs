using System;
using System.Collections;
using System.Windows.Forms;

/// <summary>
/// Panel for editing a ReportProfile: its name and the nutrients that make the table's columns.
/// Checked nutrients are kept, in their list order; Refresh saves them and tells the host.
/// </summary>
public sealed class SeriesEditor : UserControl, ISettingsEditor
{
	private TextBox nameBox;
	private CheckedListBox metricList;
	private Button refreshButton;
	private ReportHost host;
	private ReportProfile profile;

	public SeriesEditor(ReportHost host, ReportProfile profile)
	{
		this.host = host;
		this.profile = profile;
		nameBox = new TextBox();
		nameBox.SetBounds(8, 8, 300, 20);
		metricList = new CheckedListBox();
		metricList.SetBounds(8, 32, 300, 90);
		refreshButton = new Button();
		refreshButton.SetBounds(316, 8, 75, 23);
		refreshButton.Text = "OK";
		refreshButton.Click += new EventHandler(RefreshClicked);
		Controls.Add(nameBox);
		Controls.Add(metricList);
		Controls.Add(refreshButton);
		Height = 128;
	}

	/// <summary>
	/// The profile's nutrients come first, checked and in their order; every other one follows
	/// unchecked.
	/// </summary>
	public void loadData(IReportSettings settings)
	{
		ReportProfile report = (ReportProfile)settings;
		nameBox.Text = report.Name();
		metricList.Items.Clear();
		Hashtable listed = new Hashtable();
		foreach (string key in report.GetSourceList())
		{
			Metric2 metric = Metric2.FindByName(key);
			if (metric != null && !listed.Contains(metric))
			{
				metricList.Items.Add(metric, true);
				listed.Add(metric, metric);
			}
		}
		foreach (Metric2 metric in Metric2.Metrics)
		{
			if (!listed.Contains(metric))
				metricList.Items.Add(metric, false);
		}
	}

	public void SaveData(IReportSettings settings)
	{
		ReportProfile report = (ReportProfile)settings;
		report.Name(nameBox.Text);
		report.GetSourceList().Clear();
		foreach (Metric2 metric in metricList.CheckedItems)
			report.GetSourceList().Add(metric.GetKey());
	}

	private void RefreshClicked(object sender, EventArgs e)
	{
		RefreshData();
	}

	/// <summary>
	/// A new name that another definition of the diary holds is refused, and nothing is saved.
	/// </summary>
	public void RefreshData()
	{
		if (nameBox.Text != profile.Name() && DiaryDocumentManager.GetActiveDocument().GetObjectives().GetByKey(nameBox.Text) != null)
		{
			MessageBox.Show(this, Resources2.ResolveString(475926581) + nameBox.Text + Resources2.ResolveString(475926560),
				Resources2.ResolveString(475928962), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			nameBox.Focus();
			return;
		}
		string oldName = profile.Name();
		SaveData(profile);
		host.updateContainerTabName(oldName, profile);
	}
}
