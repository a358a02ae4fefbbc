using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The options of Edit › Options: the diary's own measurements (added and changed in
/// ItemEditDialog, removed here), the diary's autosave interval, and whether the program opens
/// the last diary at start. OK stores them; Cancel leaves everything as it was, except that a
/// measurement changed in place keeps its new name and unit.
/// </summary>
public sealed class OptionsForm : HelpEnabledForm
{
	private ListBox measurementList = new ListBox();
	private Button addButton = new Button();
	private Button editButton = new Button();
	private Button removeButton = new Button();
	private ComboBox autoSaveBox = new ComboBox();
	private CheckBox autoLoginBox = new CheckBox();

	public OptionsForm()
	{
		SuspendLayout();
		Label measurementLabel = new Label();
		measurementLabel.Text = "Measurements";
		measurementLabel.Location = new Point(10, 10);
		measurementLabel.Size = new Size(200, 16);
		measurementList.Location = new Point(10, 28);
		measurementList.Size = new Size(190, 134);
		AddButton(addButton, "&Add", 28, new EventHandler(AddButton_Click));
		AddButton(editButton, "&Edit", 58, new EventHandler(EditButton_Click));
		AddButton(removeButton, "&Remove", 88, new EventHandler(RemoveButton_Click));
		Label autoSaveLabel = new Label();
		autoSaveLabel.Text = "Autosave";
		autoSaveLabel.Location = new Point(10, 175);
		autoSaveLabel.Size = new Size(80, 16);
		autoSaveBox.DropDownStyle = ComboBoxStyle.DropDownList;
		autoSaveBox.Location = new Point(95, 172);
		autoSaveBox.Size = new Size(105, 20);
		autoSaveBox.FormattingEnabled = true;
		autoSaveBox.Format += new ListControlConvertEventHandler(AutoSaveBox_Format);
		foreach (IntervalOption interval in IntervalOption.registry)
			autoSaveBox.Items.Add(interval);
		autoLoginBox.Text = "Open the last diary at start";
		autoLoginBox.Location = new Point(10, 202);
		autoLoginBox.Size = new Size(280, 20);
		Controls.Add(measurementLabel);
		Controls.Add(measurementList);
		Controls.Add(autoSaveLabel);
		Controls.Add(autoSaveBox);
		Controls.Add(autoLoginBox);
		ClientSize = new Size(300, 272);
		Text = "Options";
		AddOkClickedHandler(new EventHandler(OkButton_Click));
		ResumeLayout(false);
	}

	private void AddButton(Button button, string text, int top, EventHandler handler)
	{
		button.Text = text;
		button.Location = new Point(210, top);
		button.Size = new Size(80, 23);
		button.Click += handler;
		Controls.Add(button);
	}

	/// <summary>
	/// Fills the dialog from the active diary and the profile.
	/// </summary>
	public void LoadSettings()
	{
		measurementList.Items.Clear();
		foreach (Definition definition in Definition.GetVisible())
			measurementList.Items.Add(definition);
		autoSaveBox.SelectedItem = DiaryDocumentManager.GetActiveDocument().GetAutoSaveInterval();
		autoLoginBox.Checked = DiaryDocumentManager.GetProfile().GetBool(ChangeKind.IsAutoLogin);
	}

	private void AutoSaveBox_Format(object sender, ListControlConvertEventArgs e)
	{
		int minutes = ((IntervalOption)e.ListItem).Minutes();
		e.Value = minutes == 0 ? "Off" : minutes + " min";
	}

	private void AddButton_Click(object sender, EventArgs e)
	{
		ItemEditDialog dialog = new ItemEditDialog(measurementList, true);
		dialog.ShowDialog(this);
		dialog.Dispose();
	}

	private void EditButton_Click(object sender, EventArgs e)
	{
		if (measurementList.SelectedItem == null)
			return;
		ItemEditDialog dialog = new ItemEditDialog(measurementList, false);
		if (dialog.ShowDialog(this) == DialogResult.OK)
			measurementList.Items[measurementList.SelectedIndex] = measurementList.SelectedItem;
		dialog.Dispose();
	}

	private void RemoveButton_Click(object sender, EventArgs e)
	{
		if (measurementList.SelectedItem != null)
			measurementList.Items.Remove(measurementList.SelectedItem);
	}

	/// <summary>
	/// The measurements and the interval belong to the diary, which is marked changed; the views
	/// are refreshed so that they show the measurements as they now are.
	/// </summary>
	private void OkButton_Click(object sender, EventArgs e)
	{
		Definition.LoadFrom(new ArrayList(measurementList.Items));
		DiaryDocumentManager.GetActiveDocument().SetAutoSaveInterval((IntervalOption)autoSaveBox.SelectedItem);
		DiaryDocumentManager.GetActiveDocument().SetModified(true);
		DiaryDocumentManager.GetProfile().SetValue(ChangeKind.IsAutoLogin, autoLoginBox.Checked);
		DiaryDocumentManager.RaiseRefreshed();
		DialogResult = DialogResult.OK;
	}
}
