/*
 * User control that shows items from the active diary account for one chosen day in an
 * ItemTreeView. It imports the selected group-2 rows into the Selection folder. A date change, or
 * a totals update for the shown day, calls UpdateAddButton, which refills the tree through
 * ShowDay. Document closing and refresh events run ResetDate to pick a new date for the date bar.
 * Enter, double-click, the import button and the Add action all end in importBtn_Click, and the
 * add-to-meal checkbox is mirrored into the host.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

	public sealed class FoodPanel : UserControl, IActionHandler, IActionSource {

  // components
    ConfigHost host;
    /// <summary>
    /// Multi-select, so importBtn_Click can act on several selected rows at once.
    /// </summary>
    ItemTreeView foodTree;
    /// <summary>
    /// Must be set before importing, since importBtn_Click passes it to PromptNewItem as the
    /// target.
    /// </summary>
    FolderItem selection;
    ScrollablePanel foodListView;
    Button importBtn;
    ToolTip toolTip1;
    DateBar dateNavigator;
    /// <summary>
    /// Its state is passed to each PromptNewItem call and pushed to the host whenever it changes.
    /// </summary>
    CheckBox addToMealCheckBox;
    IContainer components;

  public FoodPanel( ConfigHost parent ){
  	host = parent;
		InitializeComponent();
    // Must follow InitializeComponent, which creates foodListView and dateNavigator for
    // SetupBindings.
    SetupBindings();
  }

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose(bool disposing) {
    if( disposing ) {
      if (components != null){
        components.Dispose();
      }
    }
    base.Dispose( disposing );
  }

  #region Windows Forms Designer generated code
  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.foodListView = new ScrollablePanel();
      this.importBtn = new System.Windows.Forms.Button();
      this.addToMealCheckBox = new System.Windows.Forms.CheckBox();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.dateNavigator = new DateBar();
      this.SuspendLayout();
      // 
      // foodListView
      // 
      this.foodListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.foodListView.BackColor = System.Drawing.Color.White;
      this.foodListView.SetBorder(null);
      this.foodListView.Location = new System.Drawing.Point(0, 40);
      this.foodListView.Name = "foodListView";
      this.foodListView.Size = new System.Drawing.Size(264, 408);
      this.foodListView.TabIndex = 1;
      this.foodListView.TabStop = false;
      this.foodListView.Text = "areaListView";
      // 
      // importBtn
      // 
      this.importBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.importBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.importBtn.Location = new System.Drawing.Point(223, 450);
      this.importBtn.Name = "importBtn";
      this.importBtn.Size = new System.Drawing.Size(41, 24);
      this.importBtn.TabIndex = 5;
      this.importBtn.TabStop = false;
      this.importBtn.Text = "Import to New Diary";
      this.toolTip1.SetToolTip(this.importBtn, "Add selected nutrient into Diary");
      this.importBtn.Click += new System.EventHandler(this.importBtn_Click);
      // 
      // addToMealCheckBox
      // 
      this.addToMealCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.addToMealCheckBox.BackColor = System.Drawing.Color.White;
      this.addToMealCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.addToMealCheckBox.Location = new System.Drawing.Point(0, 454);
      this.addToMealCheckBox.Name = "addToMealCheckBox";
      this.addToMealCheckBox.Size = new System.Drawing.Size(143, 16);
      this.addToMealCheckBox.TabIndex = 7;
      this.addToMealCheckBox.TabStop = false;
      this.addToMealCheckBox.Text = "Add to existing meal(                                               ";
      this.toolTip1.SetToolTip(this.addToMealCheckBox, "Add nutrient into a meal of the day");
      this.addToMealCheckBox.CheckedChanged += new System.EventHandler(this.addToMealCheckBox_CheckedChanged);
      // 
      // dateNavigator
      // 
      this.dateNavigator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.dateNavigator.BackColor = System.Drawing.SystemColors.ActiveCaption;
      this.dateNavigator.SetBorder(null);
      this.dateNavigator.SetDate(new System.DateTime(2002, 10, 24, 22, 51, 0, 692));
      this.dateNavigator.ForeColor = System.Drawing.SystemColors.ControlLightLight;
      this.dateNavigator.Location = new System.Drawing.Point(2, 5);
      this.dateNavigator.Name = "dateNavigator";
      this.dateNavigator.Size = new System.Drawing.Size(260, 26);
      this.dateNavigator.TabIndex = 8;
      this.dateNavigator.TabStop = false;
      this.dateNavigator.Text = "dateNavigator";
      // 
      // FoodPanel
      // 
      this.Controls.Add(this.foodListView);
      this.Controls.Add(this.dateNavigator);
      this.Controls.Add(this.importBtn);
      this.Controls.Add(this.addToMealCheckBox);
      this.Name = "FoodListImporterControl";
      this.Size = new System.Drawing.Size(264, 476);
      this.ResumeLayout(false);

  }
  #endregion

  public void SetupBindings() {
    foodTree = new ItemTreeView();
    foodTree.SetMultiSelect(true);
    foodListView.SetContent(foodTree, null, null);
    foodTree.SetScroller(foodListView);
    foodTree.BackColor = Color.White;
    OutlineDecorator border = new OutlineDecorator();
    foodListView.SetBorder(border);

    foodTree.DoubleClick += new EventHandler(foodTree_DoubleClick);
    foodTree.AddSelectionChanged(new EventHandler(foodTree_SelectionChanged));
    foodTree.MouseUp += new MouseEventHandler(foodTree_MouseUp);
    foodTree.KeyDown += new KeyEventHandler(foodTree_KeyDown);
    dateNavigator.AddDateChanged(new EventHandler(dateNavigator_DateChanged));

    // Closing and refreshing the document both reset the date the same way.
    DiaryDocumentManager.AddClosingHandler(new ActionHandler(ResetDate));
    DiaryDocumentManager.AddRefreshedHandler(new ActionHandler(ResetDate));
    DiaryDocumentManager.AddTotalsUpdatedHandler(new TotalsUpdatedHandler(OnTotalsUpdated));
  }

	public void UpdateAddButton(){
		// Disabled first and enabled again only if ShowDay leaves rows in the tree. Any row counts
		// here, unlike the group-2 filter in foodTree_SelectionChanged.
		importBtn.Enabled = false;

		DateTime date = dateNavigator.GetDate();
		Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
		foodTree.ShowDay(account, date);

		if(foodTree.GetItemAccessor().Count() > 0){
			importBtn.Enabled = true;
		}
	}

  public FolderItem Selection {
    get {
      return selection;
    }
    set {
      selection = value;
    }
  }

  private void ResetDate() {
    DateTime lastDate = DiaryDocumentManager.GetActiveDocument().GetCurrentDate();
    Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
    // Falls back to the current time when no entry passes the test below.
    DateTime date = DateTime.Now;

    // Each passing entry overwrites date, so the result is the last passing entry in Entries()
    // order. For entries A, B, C where A and B pass, date ends as B's date.
    foreach (DayRecord day in account.Entries()) {
      if (Utils.CompareDates(day.GetDate(), lastDate) == -1 && day.GetTransfers().GetCount() > 0) {
        date = day.GetDate();
      }
    }

    dateNavigator.SetDate(date);
  }

  private void OnTotalsUpdated(Account account, DayRecord day) {
    // Refreshes only when the updated day is the one currently shown.
    if (Utils.CompareDates(day.GetDate(), dateNavigator.GetDate()) == 0) {
      UpdateAddButton();
    }
  }

  private void dateNavigator_DateChanged(object sender, EventArgs e) {
    UpdateAddButton();
  }

  private void foodTree_SelectionChanged(object sender, EventArgs e) {
    int count = 0;
    foreach (ItemListControl.ListItem item in foodTree.GetItemAccessor()) {
      // Only selected rows whose group is 2 count. importBtn_Click and the context menu use the
      // same filter.
      if (item.IsSelected() && item.GetGroup() == 2) {
        count++;
      }
    }

    if (count > 0) {
      importBtn.Enabled = true;
    }
    else {
      importBtn.Enabled = false;
    }
  }

  private void foodTree_KeyDown(object sender, KeyEventArgs e) {
    if (e.KeyCode != Keys.Return) {
      return;
    }
    importBtn_Click(this, EventArgs.Empty);
  }

  private void foodTree_DoubleClick(object sender, EventArgs e) {
    importBtn_Click(this, EventArgs.Empty);
  }

  private void foodTree_MouseUp(object sender, MouseEventArgs e) {
    if (e.Button != MouseButtons.Right) {
      return;
    }

    ItemListControl.ListItem item = foodTree.GetCurrentItem();
    // The menu opens only for a current group-2 row, so the cast to CellFormat below applies to
    // those rows only.
    if (item == null || item.GetGroup() != 2) {
      return;
    }

    CellFormat format = (CellFormat)item.GetData();
    ActionContextMenu menu = new ActionContextMenu();
    menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Add, this, null));
    // Edit is left out when the row's style id equals DiaryDocumentManager.MinimumWidth.
    if (format.GetStyleId() != DiaryDocumentManager.MinimumWidth) {
      menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Edit, this, null));
    }
    menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Delete, this, null));
    menu.Show(foodTree, new Point(e.X, e.Y));
  }

  #region Do Import
  private void importBtn_Click(object sender, EventArgs e) {
    // Formats are collected first, so the tree's items are not being enumerated while
    // PromptNewItem runs.
    ArrayList formats = new ArrayList();

    foreach (ItemListControl.ListItem item in foodTree.GetItemAccessor()) {
      if (item.IsSelected() && item.GetGroup() == 2) {
        formats.Add((CellFormat)item.GetData());
      }
    }

    foreach (CellFormat format in formats) {
      bool added = foodTree.PromptNewItem(format.GetPrefix(), format.GetStyleDefinition(), selection, addToMealCheckBox.Checked, string.Empty);
      // Stops at the first prompt that returns false. Formats added before it stay added.
      if (!added) {
        break;
      }
    }
	}
  #endregion

  public void SetAddToMeal(bool value) {
    // Setting Checked raises CheckedChanged only when the value differs, which then updates the
    // host.
    addToMealCheckBox.Checked = value;
  }

  private void addToMealCheckBox_CheckedChanged(object sender, EventArgs e) {
    host.SetAddToExistingMeal(addToMealCheckBox.Checked);
  }

  public void DoAction(object sender, ActionId action, object parameter) {
    switch (action) {
      case ActionId.Add:
        importBtn_Click(this, EventArgs.Empty);
        break;
      case ActionId.Edit:
        foodTree.EditSelectedItem();
        break;
      case ActionId.Delete:
        foodTree.FindSelectedItem();
        break;
    }
  }

  public bool IsActionEnabled(object sender, ActionId action, object parameter) {
    return true;
  }

  public bool IsActionChecked(object sender, ActionId action, object parameter) {
    return false;
  }

  public object GetSelectedItem() {
    // Delegated to the tree, with no focus check, unlike ExercisePanel.
    return foodTree.GetSelectedItem();
  }
}
