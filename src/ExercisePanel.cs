/*
 * User control that lists the active diary document's routines as MealPlan rows. The user can
 * insert the current routine into the Selection folder or open it in a dialog. The constructor
 * builds the designer controls, then SetupBindings places an ItemListControl in the scrolling
 * panel and wires its events. RefreshRoutines reloads the list whenever the document manager
 * raises its importing event. Enter, double-click, the apply button and the Add action all end in
 * applyBtn_Click, while Properties and New open ExerciseRoutineDialog.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DietDiary.Dialogs;

	public sealed class ExercisePanel : UserControl, IActionHandler, IActionSource {

  // components
    ConfigHost host;
    /// <summary>
    /// Created in SetupBindings, so it is null until the constructor has finished.
    /// </summary>
    ItemListControl routineList;
    /// <summary>
    /// Must be set through Selection before any apply path runs, because applyBtn_Click calls
    /// InsertRoutine on it.
    /// </summary>
    FolderItem selection;
    ScrollablePanel routineListView;
    Button applyBtn;
    ToolTip toolTip1;
    Button newBtn;
    IContainer components;

  public ExercisePanel( ConfigHost parent ){
  	host = parent;
		InitializeComponent();
    // Must follow InitializeComponent, which creates the routineListView that SetupBindings fills.
    SetupBindings();
  }

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose(bool disposing) {
    // Only an explicit Dispose call passes true. The container owns toolTip1 and disposes it.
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
      this.routineListView = new ScrollablePanel();
      this.applyBtn = new System.Windows.Forms.Button();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.newBtn = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // routineListView
      // 
      this.routineListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.routineListView.BackColor = System.Drawing.Color.White;
      this.routineListView.SetBorder(null);
      this.routineListView.Location = new System.Drawing.Point(0, 8);
      this.routineListView.Name = "foodListView";
      this.routineListView.Size = new System.Drawing.Size(264, 440);
      this.routineListView.TabIndex = 1;
      this.routineListView.TabStop = false;
      this.routineListView.Text = "areaListView";
      this.routineListView.Click += new System.EventHandler(this.routineListView_Click);
      // 
      // applyBtn
      // 
      this.applyBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.applyBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.applyBtn.Location = new System.Drawing.Point(223, 450);
      this.applyBtn.Name = "importBtn";
      this.applyBtn.Size = new System.Drawing.Size(41, 24);
      this.applyBtn.TabIndex = 5;
      this.applyBtn.TabStop = false;
      this.applyBtn.Text = "Import to New Diary";
      this.toolTip1.SetToolTip(this.applyBtn, "Add selected nutrient into Diary");
      this.applyBtn.Click += new System.EventHandler(this.applyBtn_Click);
      // 
      // newBtn
      // 
      this.newBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.newBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.newBtn.Location = new System.Drawing.Point(0, 450);
      this.newBtn.Name = "newBtn";
      this.newBtn.Size = new System.Drawing.Size(48, 24);
      this.newBtn.TabIndex = 7;
      this.newBtn.Text = "New";
      this.toolTip1.SetToolTip(this.newBtn, "Create a new exercise routine");
      this.newBtn.Click += new System.EventHandler(this.newBtn_Click);
      // 
      // ExercisePanel
      // 
      this.Controls.Add(this.newBtn);
      this.Controls.Add(this.routineListView);
      this.Controls.Add(this.applyBtn);
      this.Name = "ExercisePanel";
      this.Size = new System.Drawing.Size(264, 476);
      this.ResumeLayout(false);

  }
  #endregion

  public void SetupBindings() {
    routineList = new ItemListControl();
    routineList.SetMultiSelect(false);
    routineList.SetPageSize(500);
    routineList.BackColor = Color.White;
    // Places the list inside the scrolling panel. The next line tells the list which panel scrolls
    // it.
    routineListView.SetContent(routineList, null, null);
    routineList.SetScroller(routineListView);
    routineList.BackColor = Color.White;
    OutlineDecorator border = new OutlineDecorator();
    routineListView.SetBorder(border);

    routineList.DoubleClick += new EventHandler(routineList_DoubleClick);
    routineList.MouseUp += new MouseEventHandler(routineList_MouseUp);
    routineList.KeyDown += new KeyEventHandler(routineList_KeyDown);
    // Every row is drawn by PaintRoutine rather than by default item painting.
    routineList.AddItemPainter(new ItemChangedHandler(PaintRoutine));

    DiaryDocumentManager.AddImportingHandler(new ActionHandler(OnImporting));
  }

  public void RefreshRoutines() {
    // Disabled first so the button stays off when the document has no routines.
    applyBtn.Enabled = false;

    RoutineCollection routines = DiaryDocumentManager.GetActiveDocument().GetRoutines();
    // Cleared before adding, so repeated refreshes do not duplicate rows.
    routineList.GetItemAccessor().Clear();

    ArrayList items = new ArrayList();
    // Each element of the collection is cast to MealPlan by the foreach. Any other element type
    // throws InvalidCastException.
    foreach (MealPlan plan in routines) {
      items.Add(new ItemListControl.ListItem(plan));
    }
    routineList.GetItemAccessor().AddRange(items);

    if (routineList.GetItemAccessor().Count() > 0) {
      // Making the first row current gives applyBtn_Click an item to act on, which is why the
      // button is enabled only here.
      routineList.SetCurrentItem(routineList.GetItemAccessor().GetAt(0), true);
      applyBtn.Enabled = true;
    }
    else {
      applyBtn.Enabled = false;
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

  private void routineList_KeyDown(object sender, KeyEventArgs e) {
    if (e.KeyCode != Keys.Return) {
      return;
    }
    applyBtn_Click(this, EventArgs.Empty);
  }

  private void routineList_DoubleClick(object sender, EventArgs e) {
    applyBtn_Click(this, EventArgs.Empty);
  }

  private void routineList_MouseUp(object sender, MouseEventArgs e) {
    // Only a right click, and only with a current item, opens the menu.
    if (e.Button != MouseButtons.Right) {
      return;
    }

    ItemListControl.ListItem item = routineList.GetCurrentItem();
    if (item == null) {
      return;
    }

    ActionContextMenu menu = new ActionContextMenu();
    // Passing this routes the menu's choices back to DoAction.
    menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Add, this, null));
    menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Properties, this, null));
    menu.Show(routineList, new Point(e.X, e.Y));
  }

  private void applyBtn_Click(object sender, EventArgs e) {
    ItemListControl.ListItem item = routineList.GetCurrentItem();
    if (item == null) {
      return;
    }

    // Nothing is inserted when there is no current row or its data is null.
    MealPlan plan = (MealPlan)item.GetData();
    if (plan != null) {
      selection.InsertRoutine(plan);
    }
  }

  public void DoAction(object sender, ActionId action, object parameter) {
    // Reached from the context menu, which routineList_MouseUp only shows when a current item
    // exists.
    MealPlan plan = (MealPlan)routineList.GetCurrentItem().GetData();
    switch (action) {
      case ActionId.Add:
        applyBtn_Click(this, EventArgs.Empty);
        break;
      case ActionId.Properties:
        ExerciseRoutineDialog dialog = new ExerciseRoutineDialog();
        // Passes false for an existing plan; newBtn_Click passes true for a freshly created one.
        dialog.LoadRoutine(plan, false);
        Utils.CenterOnScreen(dialog);
        dialog.ShowDialog(this);
        // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
        dialog.Dispose();
        break;
    }
  }

  public bool IsActionEnabled(object sender, ActionId action, object parameter) {
    // Every action is reported as enabled and none as checked.
    return true;
  }

  public bool IsActionChecked(object sender, ActionId action, object parameter) {
    return false;
  }

  public object GetSelectedItem() {
    if (routineList.GetCurrentItem() != null) {
      MealPlan plan = (MealPlan)routineList.GetCurrentItem().GetData();
      // Returns the plan name only while this panel holds focus, so callers see null when focus is
      // elsewhere.
      if (this.ContainsFocus && plan != null) {
        return plan.Name();
      }
    }
    return null;
  }

  private void PaintRoutine(Graphics graphics, ItemListControl.ListItem item) {
    // The background is painted first so the text lands on top of any selection highlight.
    routineList.PaintItemBackground(graphics, item);

    Brush brush = SystemBrushes.ControlText;
    if (item.IsSelected()) {
      brush = SystemBrushes.HighlightText;
    }

    StringFormat format = new StringFormat(StringFormat.GenericTypographic);
    format.FormatFlags = StringFormatFlags.NoWrap;
    // NoWrap together with ellipsis trimming keeps long names on one line, ending in an ellipsis.
    format.Trimming = StringTrimming.EllipsisCharacter;
    format.Alignment = StringAlignment.Near;
    format.LineAlignment = StringAlignment.Center;

    Rectangle bounds = item.GetBounds();
    // Shrinks the box by 2 pixels per side horizontally and 1 per side vertically: 264x20 becomes
    // 260x16+2, i.e. 260x18.
    bounds.Inflate(-2, -1);

    MealPlan plan = (MealPlan)item.GetData();
    graphics.DrawString(plan.Name(), this.Font, brush, bounds, format);
  }

  private void OnImporting() {
    RefreshRoutines();
  }

  private void routineListView_Click(object sender, EventArgs e) {
  }

  private void newBtn_Click(object sender, EventArgs e) {
    ExerciseRoutineDialog dialog = new ExerciseRoutineDialog();
    // The dialog gets a new MealPlan. The list itself changes only when RefreshRoutines runs.
    MealPlan plan = new MealPlan();
    dialog.LoadRoutine(plan, true);
    Utils.CenterOnScreen(dialog);
    dialog.ShowDialog(this);
    dialog.Dispose();
  }
}
