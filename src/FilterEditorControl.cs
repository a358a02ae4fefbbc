/*
 * Edits one profile's name, kind, date range, unit and a flag through a small form. The unit's
 * display name is stored in the profile's Note and the check box state in IsEnabled. The
 * constructor lays out the controls and then fills the status and unit lists. LoadItem and
 * SaveItem copy between the profile and the controls. ApplyChanges, run by the Go On button,
 * refuses a changed name that already exists in the active document's objectives; otherwise it
 * saves and passes the previous name and the profile to the host.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class FilterEditorControl : System.Windows.Forms.UserControl, IProfileEditor {
  private EventHandler changed;
  private System.Windows.Forms.Label label1;
  private System.Windows.Forms.ComboBox statusComboBox;
  private System.Windows.Forms.Button objectiveButton;
  private System.Windows.Forms.Label label2;
  private DateRangePicker dateControl;
  private System.Windows.Forms.ComboBox cbPeriod;
  private System.Windows.Forms.Label label5;
  private System.Windows.Forms.Label label4;
  private System.Windows.Forms.TextBox tbName;
  private System.Windows.Forms.Label label3;
  private System.ComponentModel.Container components = null;

  private Profile objective;
  private ProfileHost objectives;
  private System.Windows.Forms.CheckBox cbIgnoreFoodsWithoutData;

  public FilterEditorControl(ProfileHost objectives, Profile objective) {
    this.objectives = objectives;
    this.objective = objective;

    InitializeComponent();
    InitializeControls();
  }

  public void AddChanged(EventHandler value) {
    changed += value;
  }

  public void RemoveChanged(EventHandler value) {
    changed -= value;
  }
  
  #region Component Designer generated code
  protected override void Dispose(bool disposing) {
    if (disposing) {
      if (components != null) {
        components.Dispose();
      }
    }
    base.Dispose(disposing);
  }
  private void InitializeComponent() {
    this.label1 = new System.Windows.Forms.Label();
    this.statusComboBox = new System.Windows.Forms.ComboBox();
    this.objectiveButton = new System.Windows.Forms.Button();
    this.dateControl = new DateRangePicker();
    this.label2 = new System.Windows.Forms.Label();
    this.cbPeriod = new System.Windows.Forms.ComboBox();
    this.label5 = new System.Windows.Forms.Label();
    this.cbIgnoreFoodsWithoutData = new System.Windows.Forms.CheckBox();
    this.label4 = new System.Windows.Forms.Label();
    this.tbName = new System.Windows.Forms.TextBox();
    this.label3 = new System.Windows.Forms.Label();
    this.SuspendLayout();
    // 
    // label1
    // 
    this.label1.AutoSize = true;
    this.label1.Location = new System.Drawing.Point(8, 32);
    this.label1.Name = "label1";
    this.label1.Size = new System.Drawing.Size(37, 16);
    this.label1.TabIndex = 18;
    this.label1.Text = "Status";
    // 
    // statusComboBox
    // 
    this.statusComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.statusComboBox.Location = new System.Drawing.Point(56, 28);
    this.statusComboBox.Name = "statusComboBox";
    this.statusComboBox.Size = new System.Drawing.Size(120, 21);
    this.statusComboBox.TabIndex = 19;
    this.statusComboBox.SelectedIndexChanged += new System.EventHandler(this.Status_SelectedIndexChanged);
    // 
    // objectiveButton
    // 
    this.objectiveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.objectiveButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.objectiveButton.Location = new System.Drawing.Point(577, 77);
    this.objectiveButton.Name = "objectiveButton";
    this.objectiveButton.Size = new System.Drawing.Size(80, 24);
    this.objectiveButton.TabIndex = 23;
    this.objectiveButton.Text = "Go On";
    this.objectiveButton.Click += new System.EventHandler(this.GoOn_Click);
    // 
    // dateControl
    // 
    this.dateControl.Location = new System.Drawing.Point(56, 53);
    this.dateControl.Name = "dateControl";
    this.dateControl.Size = new System.Drawing.Size(120, 44);
    this.dateControl.TabIndex = 24;
    // 
    // label2
    // 
    this.label2.AutoSize = true;
    this.label2.Location = new System.Drawing.Point(8, 57);
    this.label2.Name = "label2";
    this.label2.Size = new System.Drawing.Size(34, 16);
    this.label2.TabIndex = 25;
    this.label2.Text = "Dates";
    // 
    // cbPeriod
    // 
    this.cbPeriod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.cbPeriod.ItemHeight = 13;
    this.cbPeriod.Location = new System.Drawing.Point(225, 28);
    this.cbPeriod.Name = "cbPeriod";
    this.cbPeriod.Size = new System.Drawing.Size(120, 21);
    this.cbPeriod.TabIndex = 21;
    // 
    // label5
    // 
    this.label5.AutoSize = true;
    this.label5.Location = new System.Drawing.Point(189, 30);
    this.label5.Name = "label5";
    this.label5.Size = new System.Drawing.Size(33, 16);
    this.label5.TabIndex = 20;
    this.label5.Text = "Period";
    // 
    // cbIgnoreFoodsWithoutData
    // 
    this.cbIgnoreFoodsWithoutData.Checked = true;
    this.cbIgnoreFoodsWithoutData.CheckState = System.Windows.Forms.CheckState.Checked;
    this.cbIgnoreFoodsWithoutData.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.cbIgnoreFoodsWithoutData.Location = new System.Drawing.Point(225, 56);
    this.cbIgnoreFoodsWithoutData.Name = "cbIgnoreFoodsWithoutData";
    this.cbIgnoreFoodsWithoutData.Size = new System.Drawing.Size(120, 16);
    this.cbIgnoreFoodsWithoutData.TabIndex = 26;
    this.cbIgnoreFoodsWithoutData.Text = "Ignore foods without ingredients";
    // 
    // label4
    // 
    this.label4.AutoSize = true;
    this.label4.Location = new System.Drawing.Point(8, 79);
    this.label4.Name = "label4";
    this.label4.Size = new System.Drawing.Size(21, 16);
    this.label4.TabIndex = 27;
    this.label4.Text = "For";
    // 
    // tbName
    // 
    this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
    this.tbName.Location = new System.Drawing.Point(56, 4);
    this.tbName.Name = "nameTextBox";
    this.tbName.Size = new System.Drawing.Size(600, 20);
    this.tbName.TabIndex = 32;
    this.tbName.Text = "";
    // 
    // label3
    // 
    this.label3.AutoSize = true;
    this.label3.Location = new System.Drawing.Point(8, 6);
    this.label3.Name = "label3";
    this.label3.Size = new System.Drawing.Size(38, 16);
    this.label3.TabIndex = 31;
    this.label3.Text = "Name";
    // 
    // FilterEditorControl
    // 
    this.Controls.Add(this.tbName);
    this.Controls.Add(this.label3);
    this.Controls.Add(this.label4);
    this.Controls.Add(this.cbIgnoreFoodsWithoutData);
    this.Controls.Add(this.objectiveButton);
    this.Controls.Add(this.label2);
    this.Controls.Add(this.dateControl);
    this.Controls.Add(this.cbPeriod);
    this.Controls.Add(this.label5);
    this.Controls.Add(this.statusComboBox);
    this.Controls.Add(this.label1);
    this.Name = "NutrientsObjectiveControl";
    this.Size = new System.Drawing.Size(664, 104);
    this.ResumeLayout(false);

  }
  #endregion

  private void InitializeControls() {
    LookupItem.FillComboBox(statusComboBox);
    statusComboBox.SelectedItem = LookupItem.Moderate;

    // The unit list holds display-name strings, not Amount objects. GetSelectedUnit turns the
    // chosen name back into an Amount with Amount.FromName, and SaveItem stores the same string in
    // Note.
    Definition definition = Definition.Preset01;
    foreach (Amount unit in definition.GetTags()) {
      cbPeriod.Items.Add(unit.GetDisplayName());
    }
    // Setting SelectedIndex to 0 throws ArgumentOutOfRangeException if the preset yields no tags.
    cbPeriod.SelectedIndex = 0;
  }

  private void Status_SelectedIndexChanged(object sender, System.EventArgs e) {
    dateControl.ApplyMode((LookupItem)this.statusComboBox.SelectedItem);
  }

  public DateTime GetStart() {
    return dateControl.GetRangeStart();
  }

  public DateTime GetEnd() {
    return dateControl.GetRangeEnd();
  }

  public Amount GetSelectedUnit() {
    return Amount.FromName((string)cbPeriod.SelectedItem);
  }

  public bool GetIncludeFlag() {
    return cbIgnoreFoodsWithoutData.Checked;
  }

  #region IProfileEditor Members
  public void LoadItem(RecordBase obj) {
    Profile objective = (Profile)obj;
    tbName.Text = objective.Name();
    statusComboBox.SelectedItem = objective.Kind();
    // The range the picker reports after applying the kind is written back, so loading can change
    // the profile's dates.
    dateControl.ApplyModeWithRange(objective.Kind(), objective.StartDate(), objective.EndDate());
    objective.StartDate(dateControl.GetRangeStart());
    objective.EndDate(dateControl.GetRangeEnd());
    cbPeriod.SelectedItem = objective.Note();
    cbIgnoreFoodsWithoutData.Checked = objective.IsEnabled();
  }

  public void SaveItem(RecordBase obj) {
    Profile objective = (Profile)obj;

    objective.Name(this.tbName.Text);
    objective.Kind((LookupItem)this.statusComboBox.SelectedItem);
    objective.StartDate(this.dateControl.GetRangeStart());
    objective.EndDate(this.dateControl.GetRangeEnd());
    objective.Note((string)this.cbPeriod.SelectedItem);
    objective.IsEnabled(this.cbIgnoreFoodsWithoutData.Checked);
  }
  #endregion

  #region IProfileEditor Members

  private void GoOn_Click(object sender, System.EventArgs e) {
    ApplyChanges();
  }

  /// <summary>
  /// This follows the same rules as the chart editor. The uniqueness check runs only when the name
  /// has changed, and the old name is read before SaveItem renames the profile.
  /// </summary>
  public void ApplyChanges() {
    if (tbName.Text != objective.Name()) {
      if (DiaryDocumentManager.GetActiveDocument().GetObjectives().GetByKey(tbName.Text) != null) {
        MessageBox.Show(this, "Another objective named '" + tbName.Text + "' yet exists!", "Goal Name", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        tbName.Focus();
        return;
      }
    }

    String oldName = objective.Name();
    SaveItem(objective);
    objectives.UpdateObject(oldName, objective);
  }
  #endregion
}
