/*
 * Edits one comparison chart definition through a form with a name, a status, a date range, a
 * period and a reorderable, checkable list of metrics. The constructor builds the layout and then
 * fills the status and period lists, so LoadItem runs on a form that is already populated.
 * LoadItem copies a definition into the controls and SaveItem copies the controls back.
 * ApplyChanges, run by the Go On button, checks a changed name and then saves and hands the
 * definition to the host.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class EventEditorControl : System.Windows.Forms.UserControl, IProfileEditor {
  private System.Windows.Forms.Label label1;
  private System.Windows.Forms.ComboBox statusComboBox;
  private System.Windows.Forms.Button objectiveButton;
  private System.Windows.Forms.Label label2;
  private DateRangePicker dateControl;
	private System.Windows.Forms.CheckedListBox foodTypes;
	private System.Windows.Forms.Label label7;
	private System.Windows.Forms.ComboBox typeComboBox;
  private System.Windows.Forms.Label label4;
  private System.Windows.Forms.ImageList imageList;
  private System.Windows.Forms.Button searchButton;
  private System.Windows.Forms.Button showButton;
  private System.Windows.Forms.TextBox nameTextBox;
  private System.Windows.Forms.Label label3;
  private System.ComponentModel.IContainer components;

  /// <summary>
  /// This is the definition that ApplyChanges saves into. LoadItem and SaveItem work on whatever
  /// record they are given instead.
  /// </summary>
  private ComparisonChartDefinition objective;
  private ProfileHost objectives;

  public EventEditorControl(ProfileHost objectives, ComparisonChartDefinition objective) {
    this.objectives = objectives;
    this.objective = objective;

    InitializeComponent();
    InitializeControls();
  }

  #region Component Designer generated code
  protected override void Dispose( bool disposing ) {
    if( disposing ) {
      if (components != null) {
        components.Dispose();
      }
    }
    base.Dispose( disposing );
  }
	private void InitializeComponent() {
    this.components = new System.ComponentModel.Container();
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventEditorControl));
    this.label1 = new System.Windows.Forms.Label();
    this.statusComboBox = new System.Windows.Forms.ComboBox();
    this.objectiveButton = new System.Windows.Forms.Button();
    this.dateControl = new DateRangePicker();
    this.label2 = new System.Windows.Forms.Label();
    this.foodTypes = new System.Windows.Forms.CheckedListBox();
    this.label4 = new System.Windows.Forms.Label();
    this.typeComboBox = new System.Windows.Forms.ComboBox();
    this.label7 = new System.Windows.Forms.Label();
    this.imageList = new System.Windows.Forms.ImageList(this.components);
    this.searchButton = new System.Windows.Forms.Button();
    this.showButton = new System.Windows.Forms.Button();
    this.nameTextBox = new System.Windows.Forms.TextBox();
    this.label3 = new System.Windows.Forms.Label();
    this.SuspendLayout();
    // 
    // label1
    // 
    this.label1.AutoSize = true;
    this.label1.Location = new System.Drawing.Point(8, 32);
    this.label1.Name = "label1";
    this.label1.Size = new System.Drawing.Size(38, 13);
    this.label1.TabIndex = 18;
    this.label1.Text = "Status";
    // 
    // statusComboBox
    // 
    this.statusComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.statusComboBox.Location = new System.Drawing.Point(72, 30);
    this.statusComboBox.Name = "statusComboBox";
    this.statusComboBox.Size = new System.Drawing.Size(120, 21);
    this.statusComboBox.TabIndex = 19;
    this.statusComboBox.SelectedIndexChanged += new System.EventHandler(this.Status_SelectedIndexChanged);
    // 
    // objectiveButton
    // 
    this.objectiveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.objectiveButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.objectiveButton.Location = new System.Drawing.Point(577, 102);
    this.objectiveButton.Name = "objectiveButton";
    this.objectiveButton.Size = new System.Drawing.Size(80, 24);
    this.objectiveButton.TabIndex = 23;
    this.objectiveButton.Text = "Go On";
    this.objectiveButton.Click += new System.EventHandler(this.GoOn_Click);
    // 
    // dateControl
    // 
    this.dateControl.Location = new System.Drawing.Point(72, 54);
    this.dateControl.Name = "dateControl";
    this.dateControl.Size = new System.Drawing.Size(120, 48);
    this.dateControl.TabIndex = 24;
    // 
    // label2
    // 
    this.label2.AutoSize = true;
    this.label2.Location = new System.Drawing.Point(8, 54);
    this.label2.Name = "label2";
    this.label2.Size = new System.Drawing.Size(33, 13);
    this.label2.TabIndex = 25;
    this.label2.Text = "Dates";
    // 
    // foodTypes
    // 
    this.foodTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
    this.foodTypes.CheckOnClick = true;
    this.foodTypes.Location = new System.Drawing.Point(200, 31);
    this.foodTypes.Name = "foodTypes";
    this.foodTypes.Size = new System.Drawing.Size(368, 94);
    this.foodTypes.TabIndex = 26;
    // 
    // label4
    // 
    this.label4.AutoSize = true;
    this.label4.Location = new System.Drawing.Point(8, 78);
    this.label4.Name = "label4";
    this.label4.Size = new System.Drawing.Size(23, 13);
    this.label4.TabIndex = 27;
    this.label4.Text = "For";
    // 
    // typeComboBox
    // 
    this.typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.typeComboBox.Location = new System.Drawing.Point(72, 102);
    this.typeComboBox.Name = "typeComboBox";
    this.typeComboBox.Size = new System.Drawing.Size(120, 21);
    this.typeComboBox.TabIndex = 30;
    // 
    // label7
    // 
    this.label7.AutoSize = true;
    this.label7.Location = new System.Drawing.Point(8, 104);
    this.label7.Name = "label7";
    this.label7.Size = new System.Drawing.Size(61, 13);
    this.label7.TabIndex = 29;
    this.label7.Text = "Measure";
    // 
    // imageList
    // 
    this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
    this.imageList.TransparentColor = System.Drawing.Color.Silver;
    // 
    // searchButton
    // 
    this.searchButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
    this.searchButton.Image = ((System.Drawing.Image)(resources.GetObject("searchButton.Image")));
    this.searchButton.Location = new System.Drawing.Point(577, 58);
    this.searchButton.Name = "searchButton";
    this.searchButton.Size = new System.Drawing.Size(24, 24);
    this.searchButton.TabIndex = 34;
    this.searchButton.Click += new System.EventHandler(this.FindFoods_Click);
    // 
    // showButton
    // 
    this.showButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
    this.showButton.Image = ((System.Drawing.Image)(resources.GetObject("showButton.Image")));
    this.showButton.Location = new System.Drawing.Point(577, 30);
    this.showButton.Name = "showButton";
    this.showButton.Size = new System.Drawing.Size(24, 24);
    this.showButton.TabIndex = 33;
    this.showButton.Click += new System.EventHandler(this.ShowFoods_Click);
    // 
    // nameTextBox
    // 
    this.nameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
    this.nameTextBox.Location = new System.Drawing.Point(72, 4);
    this.nameTextBox.Name = "nameTextBox";
    this.nameTextBox.Size = new System.Drawing.Size(584, 20);
    this.nameTextBox.TabIndex = 36;
    // 
    // label3
    // 
    this.label3.AutoSize = true;
    this.label3.Location = new System.Drawing.Point(8, 6);
    this.label3.Name = "label3";
    this.label3.Size = new System.Drawing.Size(38, 13);
    this.label3.TabIndex = 35;
    this.label3.Text = "Name";
    // 
    // EventEditorControl
    // 
    this.Controls.Add(this.nameTextBox);
    this.Controls.Add(this.label3);
    this.Controls.Add(this.searchButton);
    this.Controls.Add(this.showButton);
    this.Controls.Add(this.typeComboBox);
    this.Controls.Add(this.label7);
    this.Controls.Add(this.label4);
    this.Controls.Add(this.foodTypes);
    this.Controls.Add(this.objectiveButton);
    this.Controls.Add(this.label2);
    this.Controls.Add(this.dateControl);
    this.Controls.Add(this.statusComboBox);
    this.Controls.Add(this.label1);
    this.Name = "ObjectiveControl";
    this.Size = new System.Drawing.Size(664, 129);
    this.ResumeLayout(false);
    this.PerformLayout();

  }
	#endregion

  private void InitializeControls() {
    LookupItem.FillComboBox(statusComboBox);
    statusComboBox.SelectedItem = LookupItem.Snack;
	
    typeComboBox.Items.Add(ItemType.Day);
    typeComboBox.Items.Add(ItemType.WeekRange);
    typeComboBox.Items.Add(ItemType.MonthRange);
    typeComboBox.SelectedItem = ItemType.Day;
  }

  #region IProfileEditor Members
  public void LoadItem(RecordBase obj) {
    ComparisonChartDefinition objective = (ComparisonChartDefinition) obj;
    nameTextBox.Text = objective.Name();
    statusComboBox.SelectedItem = objective.ChartKind;
    // Whatever range the picker reports after applying the kind is written back into the
    // definition, so loading changes StartDate and EndDate even if nothing is saved.
    dateControl.ApplyModeWithRange(objective.ChartKind, objective.StartDate, objective.EndDate);
    objective.StartDate = dateControl.GetRangeStart();
    objective.EndDate = dateControl.GetRangeEnd();
    typeComboBox.SelectedItem = objective.Period;

    ArrayList curFoodType = Metric.CreateAllMetrics();
    ArrayList objFoodTypes = objective.Items;
		
    foodTypes.Items.Clear();
    Hashtable selectedFTypes = new Hashtable();
		
    // Stored metrics come first, checked and in their saved order. Empty entries and invalid
    // metrics are dropped, and a repeated stored key makes Hashtable.Add throw ArgumentException.
    foreach (String objFT in objFoodTypes) {
      if (objFT != String.Empty) {
        Metric fType = new Metric(objFT);
        if (fType.IsValid()) {
          foodTypes.Items.Add(fType, true);
          selectedFTypes.Add(fType.GetSerializedKey(), fType);				
        }
      }
    }

    // Known metrics whose key is not already listed are appended unchecked after the stored ones.
    foreach (Metric fType in curFoodType) {
      if (!selectedFTypes.Contains(fType.GetSerializedKey())) {
        foodTypes.Items.Add(fType, false);
      }
    }
  }

  public void SaveItem(RecordBase obj) {
		ComparisonChartDefinition objective=(ComparisonChartDefinition)obj;
    IList checkedFoodTypes = this.foodTypes.CheckedItems;
		
		objective.Name(this.nameTextBox.Text);
		objective.ChartKind = (LookupItem)this.statusComboBox.SelectedItem;
		objective.StartDate = this.dateControl.GetRangeStart();
		objective.EndDate = this.dateControl.GetRangeEnd();
		objective.Period = (ItemType)this.typeComboBox.SelectedItem;

    // Items is rebuilt from the checked entries in their current list order, so moving entries
    // with the two side buttons changes the saved order.
    objective.Items.Clear();
		foreach(Metric fType in checkedFoodTypes) {
			objective.Items.Add(fType.GetSerializedKey());
    }
	}
  #endregion

  private void Status_SelectedIndexChanged(object sender, System.EventArgs e) {
    dateControl.ApplyMode((LookupItem) this.statusComboBox.SelectedItem);
  }

  /// <summary>
  /// Hands the list to Utils.MoveCheckedItemUp, and SaveItem stores whatever order results.
  /// </summary>
  private void ShowFoods_Click(object sender, System.EventArgs e) {
    Utils.MoveCheckedItemUp(foodTypes);			
  }
  
  private void FindFoods_Click(object sender, System.EventArgs e) {
	  Utils.MoveCheckedItemDown(foodTypes);
  }


  public DateTime GetStart() {
    return dateControl.GetRangeStart();
  }

  public DateTime GetEnd() {
    return dateControl.GetRangeEnd();
  }

  public IList GetCheckedItems() {
    return this.foodTypes.CheckedItems;
  }

  public ItemType GetSelectedResult() {
    return (ItemType) typeComboBox.SelectedItem;
  }

  #region IProfileEditor Members
  private void GoOn_Click(object sender, System.EventArgs e) {
    ApplyChanges();
  }
  #endregion

  public void ApplyChanges() {
    // The duplicate check runs only when the name has changed, and it looks in the active
    // document's objectives. On a clash nothing is saved and focus returns to the name box.
    if (nameTextBox.Text != objective.Name()) {
      if (DiaryDocumentManager.GetActiveDocument().GetObjectives().GetByKey(nameTextBox.Text) != null) {
        MessageBox.Show(this, "Another objective named '"+nameTextBox.Text+"' yet exists!", "Goal Name", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        nameTextBox.Focus();
        return;
      }
    }

    // The old name is read before SaveItem overwrites it, so the host receives both the previous
    // name and the updated definition.
    String oldName = objective.Name();
    SaveItem(objective);
    objectives.UpdateObject(oldName, objective);
  }
  
}
