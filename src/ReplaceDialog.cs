/*
 * Runs a modeless search-and-replace window over the active diary document, with tabs for food
 * entries, exercise entries and day notes. A cursor made of findAccount, findDay and findIndex
 * walks accounts, then days, then items or note characters, through NextAccount, NextDay and
 * NextItem. SearchWithDirection filters each stop by the day, plan and direction options before
 * IsMatch tests it. Every edit to a find or replace field sets startOver, so the next search
 * rebuilds the cursor from one end of the document. Replacing and selecting are handed to the main
 * frame's Do methods, and closing only hides the form so its state survives.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary> A dialog for finding and navigating to items in a plan.  This
///  matches the find option of Word.  It also replaces. </summary>

public sealed class ReplaceDialog : Form
{
    private Button closeBtn;
    private TabControl findReplaceTabCtrl;
    private TabPage foodPg;
    private TabPage exercisePg;
    private TabPage textPg;
    private LookupBox findFoodCtrl;
    private LookupBox replaceFoodCtrl;
    private Label findFoodItem;
    private Label replaceFoodItem;
    private Button findNextBtn;
    private Button replaceBtn;
    private Button replaceAllBtn;
    private GroupBox dayBox;
    private DateTimePicker startDayPicker;
    private RadioButton fromDayRadio;
    private GroupBox directionBox;
    private RadioButton forwardRadio;
    private RadioButton backRadio;
    private Button helpBtn;
    private GroupBox findPlanBox;
    private RadioButton allDayRadio;
    private RadioButton planCurrentRadio;
    private RadioButton planAllRadio;
    /// <summary>
    /// Search cursor account; null before any search or once Replace All restarts, and otherwise
    /// the account of the last item visited.
    /// </summary>
    private Account findAccount;
    /// <summary>
    /// Date of the cursor's day inside findAccount; each step looks the day up again through
    /// Entries().Find or IndexOf.
    /// </summary>
    private DateTime findDay;
    /// <summary>
    /// Item index on the food and exercise tabs, or character offset into the note on the notes
    /// tab; just after a restart it sits one step outside the range so NextItem lands on the first
    /// candidate.
    /// </summary>
    private int findIndex;
    /// <summary>
    /// When true, the next search discards the cursor and starts at the first account going forward
    /// or the last going back; set at setup, by each field edit and by a failed search.
    /// </summary>
    private bool startOver;
    private Label replaceExerciseItem;
    private Label findExerciseItem;
    private AutoCompleteBox findDurationCtrl;
    private AutoCompleteBox replaceDurationCtrl;
    private Label replaceTextItem;
    private Label findTextItem;
    private TextBox findTextCtrl;
    private TextBox replaceTextCtrl;
    private CheckBox caseCheck;
    private HelpProvider help;
    /// <summary>
    /// Incremented by ReplaceCurrent, reset only by OnReplaceAll and reported in its closing
    /// message.
    /// </summary>
    private int totalReplaced;

    /// <summary> Creates the dialog. </summary>

    public ReplaceDialog()
    {
        InitializeComponent();
        SetupControls();
    }

    /// <summary> Asks the base class to clean-up. </summary>

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (designerPayload != null)
                designerPayload.Dispose();
        }

        base.Dispose(disposing);
    }

#region Generated code

    private Container designerPayload = null;

    private void InitializeComponent()
    {
        this.findReplaceTabCtrl = new System.Windows.Forms.TabControl();
        this.foodPg = new System.Windows.Forms.TabPage();
        this.replaceFoodItem = new System.Windows.Forms.Label();
        this.findFoodItem = new System.Windows.Forms.Label();
        this.replaceFoodCtrl = new LookupBox();
        this.findFoodCtrl = new LookupBox();
        this.exercisePg = new System.Windows.Forms.TabPage();
        this.replaceDurationCtrl = new AutoCompleteBox();
        this.findDurationCtrl = new AutoCompleteBox();
        this.replaceExerciseItem = new System.Windows.Forms.Label();
        this.findExerciseItem = new System.Windows.Forms.Label();
        this.textPg = new System.Windows.Forms.TabPage();
        this.caseCheck = new System.Windows.Forms.CheckBox();
        this.replaceTextCtrl = new System.Windows.Forms.TextBox();
        this.findTextCtrl = new System.Windows.Forms.TextBox();
        this.replaceTextItem = new System.Windows.Forms.Label();
        this.findTextItem = new System.Windows.Forms.Label();
        this.findNextBtn = new System.Windows.Forms.Button();
        this.replaceBtn = new System.Windows.Forms.Button();
        this.replaceAllBtn = new System.Windows.Forms.Button();
        this.closeBtn = new System.Windows.Forms.Button();
        this.dayBox = new System.Windows.Forms.GroupBox();
        this.startDayPicker = new System.Windows.Forms.DateTimePicker();
        this.fromDayRadio = new System.Windows.Forms.RadioButton();
        this.allDayRadio = new System.Windows.Forms.RadioButton();
        this.directionBox = new System.Windows.Forms.GroupBox();
        this.forwardRadio = new System.Windows.Forms.RadioButton();
        this.backRadio = new System.Windows.Forms.RadioButton();
        this.helpBtn = new System.Windows.Forms.Button();
        this.findPlanBox = new System.Windows.Forms.GroupBox();
        this.planAllRadio = new System.Windows.Forms.RadioButton();
        this.planCurrentRadio = new System.Windows.Forms.RadioButton();
        this.help = new System.Windows.Forms.HelpProvider();
        this.findReplaceTabCtrl.SuspendLayout();
        this.foodPg.SuspendLayout();
        this.exercisePg.SuspendLayout();
        this.textPg.SuspendLayout();
        this.dayBox.SuspendLayout();
        this.directionBox.SuspendLayout();
        this.findPlanBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // findReplaceTabCtrl
        // 
        this.findReplaceTabCtrl.Controls.Add(this.foodPg);
        this.findReplaceTabCtrl.Controls.Add(this.exercisePg);
        this.findReplaceTabCtrl.Controls.Add(this.textPg);
        this.findReplaceTabCtrl.Location = new System.Drawing.Point(8, 8);
        this.findReplaceTabCtrl.Name = "findReplaceTabCtrl";
        this.findReplaceTabCtrl.SelectedIndex = 0;
        this.findReplaceTabCtrl.Size = new System.Drawing.Size(344, 112);
        this.findReplaceTabCtrl.TabIndex = 0;
        this.findReplaceTabCtrl.TabStop = false;
        this.findReplaceTabCtrl.SelectedIndexChanged += new System.EventHandler(this.OnPageChange);
        // 
        // foodPg
        // 
        this.foodPg.Controls.Add(this.replaceFoodItem);
        this.foodPg.Controls.Add(this.findFoodItem);
        this.foodPg.Controls.Add(this.replaceFoodCtrl);
        this.foodPg.Controls.Add(this.findFoodCtrl);
        this.foodPg.Location = new System.Drawing.Point(4, 22);
        this.foodPg.Name = "foodPg";
        this.foodPg.Size = new System.Drawing.Size(336, 86);
        this.foodPg.TabIndex = 0;
        this.foodPg.Text = "Food";
        // 
        // replaceFoodItem
        // 
        this.replaceFoodItem.AutoSize = true;
        this.replaceFoodItem.Location = new System.Drawing.Point(8, 36);
        this.replaceFoodItem.Name = "replaceFoodItem";
        this.replaceFoodItem.Size = new System.Drawing.Size(75, 13);
        this.replaceFoodItem.TabIndex = 3;
        this.replaceFoodItem.Text = "Replace with:";
        // 
        // findFoodItem
        // 
        this.findFoodItem.AutoSize = true;
        this.findFoodItem.Location = new System.Drawing.Point(8, 11);
        this.findFoodItem.Name = "findFoodItem";
        this.findFoodItem.Size = new System.Drawing.Size(59, 13);
        this.findFoodItem.TabIndex = 2;
        this.findFoodItem.Text = "Find what:";
        // 
        // replaceFoodCtrl
        // 
        this.replaceFoodCtrl.SetSingleLine(true);
        this.replaceFoodCtrl.SetBorder(null);
        this.replaceFoodCtrl.Location = new System.Drawing.Point(96, 36);
        this.replaceFoodCtrl.Name = "replaceFoodCtrl";
        this.replaceFoodCtrl.Size = new System.Drawing.Size(232, 17);
        this.replaceFoodCtrl.TabIndex = 1;
        this.replaceFoodCtrl.TabStop = false;
        this.replaceFoodCtrl.AddValueChanged(new System.EventHandler(this.OnReplaceFoodEdit));
        // 
        // findFoodCtrl
        // 
        this.findFoodCtrl.SetSingleLine(true);
        this.findFoodCtrl.SetBorder(null);
        this.findFoodCtrl.Location = new System.Drawing.Point(96, 11);
        this.findFoodCtrl.Name = "findFoodCtrl";
        this.findFoodCtrl.Size = new System.Drawing.Size(232, 17);
        this.findFoodCtrl.TabIndex = 0;
        this.findFoodCtrl.TabStop = false;
        this.findFoodCtrl.AddValueChanged(new System.EventHandler(this.OnFindFoodEdit));
        // 
        // exercisePg
        // 
        this.exercisePg.Controls.Add(this.replaceDurationCtrl);
        this.exercisePg.Controls.Add(this.findDurationCtrl);
        this.exercisePg.Controls.Add(this.replaceExerciseItem);
        this.exercisePg.Controls.Add(this.findExerciseItem);
        this.exercisePg.Location = new System.Drawing.Point(4, 22);
        this.exercisePg.Name = "exercisePg";
        this.exercisePg.Size = new System.Drawing.Size(336, 86);
        this.exercisePg.TabIndex = 1;
        this.exercisePg.Text = "Exercise";
        // 
        // replaceDurationCtrl
        // 
        this.replaceDurationCtrl.SetSingleLine(true);
        this.replaceDurationCtrl.SetBorder(null);
        this.replaceDurationCtrl.Location = new System.Drawing.Point(96, 36);
        this.replaceDurationCtrl.Name = "replaceDurationCtrl";
        this.replaceDurationCtrl.Size = new System.Drawing.Size(232, 17);
        this.replaceDurationCtrl.TabIndex = 1;
        this.replaceDurationCtrl.TabStop = false;
        this.replaceDurationCtrl.AddValueChanged(new System.EventHandler(this.OnReplaceDurationEdit));
        // 
        // findDurationCtrl
        // 
        this.findDurationCtrl.SetSingleLine(true);
        this.findDurationCtrl.SetBorder(null);
        this.findDurationCtrl.Location = new System.Drawing.Point(96, 11);
        this.findDurationCtrl.Name = "findDurationCtrl";
        this.findDurationCtrl.Size = new System.Drawing.Size(232, 17);
        this.findDurationCtrl.TabIndex = 0;
        this.findDurationCtrl.TabStop = false;
        this.findDurationCtrl.AddValueChanged(new System.EventHandler(this.OnFindDurationEdit));
        // 
        // replaceExerciseItem
        // 
        this.replaceExerciseItem.AutoSize = true;
        this.replaceExerciseItem.Location = new System.Drawing.Point(8, 36);
        this.replaceExerciseItem.Name = "replaceExerciseItem";
        this.replaceExerciseItem.Size = new System.Drawing.Size(75, 13);
        this.replaceExerciseItem.TabIndex = 5;
        this.replaceExerciseItem.Text = "Replace with:";
        // 
        // findExerciseItem
        // 
        this.findExerciseItem.AutoSize = true;
        this.findExerciseItem.Location = new System.Drawing.Point(8, 11);
        this.findExerciseItem.Name = "findExerciseItem";
        this.findExerciseItem.Size = new System.Drawing.Size(59, 13);
        this.findExerciseItem.TabIndex = 4;
        this.findExerciseItem.Text = "Find what:";
        // 
        // textPg
        // 
        this.textPg.Controls.Add(this.caseCheck);
        this.textPg.Controls.Add(this.replaceTextCtrl);
        this.textPg.Controls.Add(this.findTextCtrl);
        this.textPg.Controls.Add(this.replaceTextItem);
        this.textPg.Controls.Add(this.findTextItem);
        this.textPg.Location = new System.Drawing.Point(4, 22);
        this.textPg.Name = "textPg";
        this.textPg.Size = new System.Drawing.Size(336, 86);
        this.textPg.TabIndex = 2;
        this.textPg.Text = "Notes";
        // 
        // caseCheck
        // 
        this.caseCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.caseCheck.Location = new System.Drawing.Point(96, 64);
        this.caseCheck.Name = "caseCheck";
        this.caseCheck.Size = new System.Drawing.Size(88, 16);
        this.caseCheck.TabIndex = 2;
        this.caseCheck.Text = "Match Case";
        // 
        // replaceTextCtrl
        // 
        this.replaceTextCtrl.Location = new System.Drawing.Point(96, 36);
        this.replaceTextCtrl.Name = "replaceTextCtrl";
        this.replaceTextCtrl.Size = new System.Drawing.Size(232, 20);
        this.replaceTextCtrl.TabIndex = 1;
        this.replaceTextCtrl.Text = "";
        this.replaceTextCtrl.TextChanged += new System.EventHandler(this.OnReplaceTextEdit);
        // 
        // findTextCtrl
        // 
        this.findTextCtrl.Location = new System.Drawing.Point(96, 11);
        this.findTextCtrl.Name = "findTextCtrl";
        this.findTextCtrl.Size = new System.Drawing.Size(232, 20);
        this.findTextCtrl.TabIndex = 0;
        this.findTextCtrl.Text = "";
        this.findTextCtrl.TextChanged += new System.EventHandler(this.OnFindTextEdit);
        // 
        // replaceTextItem
        // 
        this.replaceTextItem.AutoSize = true;
        this.replaceTextItem.Location = new System.Drawing.Point(8, 36);
        this.replaceTextItem.Name = "replaceTextItem";
        this.replaceTextItem.Size = new System.Drawing.Size(75, 13);
        this.replaceTextItem.TabIndex = 5;
        this.replaceTextItem.Text = "Replace with:";
        // 
        // findTextItem
        // 
        this.findTextItem.AutoSize = true;
        this.findTextItem.Location = new System.Drawing.Point(8, 11);
        this.findTextItem.Name = "findTextItem";
        this.findTextItem.Size = new System.Drawing.Size(59, 13);
        this.findTextItem.TabIndex = 4;
        this.findTextItem.Text = "Find what:";
        // 
        // findNextBtn
        // 
        this.findNextBtn.Enabled = false;
        this.findNextBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.findNextBtn.Location = new System.Drawing.Point(368, 8);
        this.findNextBtn.Name = "findNextBtn";
        this.findNextBtn.Size = new System.Drawing.Size(72, 24);
        this.findNextBtn.TabIndex = 1;
        this.findNextBtn.Text = "Find &Next";
        this.findNextBtn.Click += new System.EventHandler(this.OnFindNext);
        // 
        // replaceBtn
        // 
        this.replaceBtn.Enabled = false;
        this.replaceBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.replaceBtn.Location = new System.Drawing.Point(368, 40);
        this.replaceBtn.Name = "replaceBtn";
        this.replaceBtn.Size = new System.Drawing.Size(72, 24);
        this.replaceBtn.TabIndex = 2;
        this.replaceBtn.Text = "&Replace";
        this.replaceBtn.Click += new System.EventHandler(this.OnReplace);
        // 
        // replaceAllBtn
        // 
        this.replaceAllBtn.Enabled = false;
        this.replaceAllBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.replaceAllBtn.Location = new System.Drawing.Point(368, 72);
        this.replaceAllBtn.Name = "replaceAllBtn";
        this.replaceAllBtn.Size = new System.Drawing.Size(72, 24);
        this.replaceAllBtn.TabIndex = 3;
        this.replaceAllBtn.Text = "Replace &All";
        this.replaceAllBtn.Click += new System.EventHandler(this.OnReplaceAll);
        // 
        // closeBtn
        // 
        this.closeBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.closeBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.closeBtn.Location = new System.Drawing.Point(368, 152);
        this.closeBtn.Name = "closeBtn";
        this.closeBtn.Size = new System.Drawing.Size(72, 24);
        this.closeBtn.TabIndex = 7;
        this.closeBtn.Text = "Close";
        this.closeBtn.Click += new System.EventHandler(this.OnClose);
        // 
        // dayBox
        // 
        this.dayBox.Controls.Add(this.startDayPicker);
        this.dayBox.Controls.Add(this.fromDayRadio);
        this.dayBox.Controls.Add(this.allDayRadio);
        this.dayBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.dayBox.Location = new System.Drawing.Point(8, 128);
        this.dayBox.Name = "dayBox";
        this.dayBox.Size = new System.Drawing.Size(168, 80);
        this.dayBox.TabIndex = 4;
        this.dayBox.TabStop = false;
        this.dayBox.Text = "Find";
        // 
        // startDayPicker
        // 
        this.startDayPicker.Enabled = false;
        this.startDayPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
        this.startDayPicker.Location = new System.Drawing.Point(16, 50);
        this.startDayPicker.Name = "startDayPicker";
        this.startDayPicker.Size = new System.Drawing.Size(136, 20);
        this.startDayPicker.TabIndex = 2;
        // 
        // fromDayRadio
        // 
        this.fromDayRadio.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.fromDayRadio.Location = new System.Drawing.Point(72, 24);
        this.fromDayRadio.Name = "fromDayRadio";
        this.fromDayRadio.Size = new System.Drawing.Size(56, 16);
        this.fromDayRadio.TabIndex = 1;
        this.fromDayRadio.Text = "From:";
        this.fromDayRadio.CheckedChanged += new System.EventHandler(this.OnFromDay);
        // 
        // allDayRadio
        // 
        this.allDayRadio.Checked = true;
        this.allDayRadio.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.allDayRadio.Location = new System.Drawing.Point(16, 22);
        this.allDayRadio.Name = "allDayRadio";
        this.allDayRadio.Size = new System.Drawing.Size(40, 16);
        this.allDayRadio.TabIndex = 0;
        this.allDayRadio.TabStop = true;
        this.allDayRadio.Text = "All";
        this.allDayRadio.CheckedChanged += new System.EventHandler(this.OnAllDays);
        // 
        // directionBox
        // 
        this.directionBox.Controls.Add(this.forwardRadio);
        this.directionBox.Controls.Add(this.backRadio);
        this.directionBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.directionBox.Location = new System.Drawing.Point(184, 128);
        this.directionBox.Name = "directionBox";
        this.directionBox.Size = new System.Drawing.Size(80, 80);
        this.directionBox.TabIndex = 5;
        this.directionBox.TabStop = false;
        this.directionBox.Text = "Direction";
        // 
        // forwardRadio
        // 
        this.forwardRadio.Checked = true;
        this.forwardRadio.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.forwardRadio.Location = new System.Drawing.Point(10, 49);
        this.forwardRadio.Name = "forwardRadio";
        this.forwardRadio.Size = new System.Drawing.Size(56, 16);
        this.forwardRadio.TabIndex = 1;
        this.forwardRadio.TabStop = true;
        this.forwardRadio.Text = "Forward";
        // 
        // backRadio
        // 
        this.backRadio.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.backRadio.Location = new System.Drawing.Point(10, 22);
        this.backRadio.Name = "backRadio";
        this.backRadio.Size = new System.Drawing.Size(48, 16);
        this.backRadio.TabIndex = 0;
        this.backRadio.Text = "Back";
        // 
        // helpBtn
        // 
        this.helpBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.helpBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.help.SetHelpNavigator(this.helpBtn, System.Windows.Forms.HelpNavigator.TableOfContents);
        this.helpBtn.Location = new System.Drawing.Point(368, 184);
        this.helpBtn.Name = "helpBtn";
        this.help.SetShowHelp(this.helpBtn, true);
        this.helpBtn.Size = new System.Drawing.Size(72, 24);
        this.helpBtn.TabIndex = 8;
        this.helpBtn.Text = "Help";
        this.helpBtn.Click += new System.EventHandler(this.OnHelp);
        // 
        // findPlanBox
        // 
        this.findPlanBox.Controls.Add(this.planAllRadio);
        this.findPlanBox.Controls.Add(this.planCurrentRadio);
        this.findPlanBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.findPlanBox.Location = new System.Drawing.Point(272, 128);
        this.findPlanBox.Name = "findPlanBox";
        this.findPlanBox.Size = new System.Drawing.Size(80, 80);
        this.findPlanBox.TabIndex = 6;
        this.findPlanBox.TabStop = false;
        this.findPlanBox.Text = "Plans";
        // 
        // planAllRadio
        // 
        this.planAllRadio.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.planAllRadio.Location = new System.Drawing.Point(8, 49);
        this.planAllRadio.Name = "planAllRadio";
        this.planAllRadio.Size = new System.Drawing.Size(48, 16);
        this.planAllRadio.TabIndex = 1;
        this.planAllRadio.Text = "All";
        // 
        // planCurrentRadio
        // 
        this.planCurrentRadio.Checked = true;
        this.planCurrentRadio.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.planCurrentRadio.Location = new System.Drawing.Point(8, 22);
        this.planCurrentRadio.Name = "planCurrentRadio";
        this.planCurrentRadio.Size = new System.Drawing.Size(64, 16);
        this.planCurrentRadio.TabIndex = 0;
        this.planCurrentRadio.TabStop = true;
        this.planCurrentRadio.Text = "Current";
        // 
        // ReplaceDialog
        // 
        this.AcceptButton = this.findNextBtn;
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        this.CancelButton = this.closeBtn;
        this.ClientSize = new System.Drawing.Size(448, 213);
        this.Controls.Add(this.findPlanBox);
        this.Controls.Add(this.helpBtn);
        this.Controls.Add(this.dayBox);
        this.Controls.Add(this.directionBox);
        this.Controls.Add(this.closeBtn);
        this.Controls.Add(this.replaceAllBtn);
        this.Controls.Add(this.replaceBtn);
        this.Controls.Add(this.findNextBtn);
        this.Controls.Add(this.findReplaceTabCtrl);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        this.help.SetHelpKeyword(this, "Searching.htm");
        this.help.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ReplaceDialog";
        this.help.SetShowHelp(this, true);
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.Text = "Search & Replace";
        this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
        this.findReplaceTabCtrl.ResumeLayout(false);
        this.foodPg.ResumeLayout(false);
        this.exercisePg.ResumeLayout(false);
        this.textPg.ResumeLayout(false);
        this.dayBox.ResumeLayout(false);
        this.directionBox.ResumeLayout(false);
        this.findPlanBox.ResumeLayout(false);
        this.ResumeLayout(false);

    }
#endregion

    /// <summary> Gets the current find food (if any). </summary>

    public FoodItem GetFoodChoice()
    {
        return findFoodCtrl.GetState();
    }

    /// <summary> Sets the current find food. </summary>

    public void SetFoodChoice(FoodItem food)
    {
        findFoodCtrl.SetState(food);
    }

    /// <summary> Gets the current replace food (if any). </summary>

    public FoodItem GetPortionChoice()
    {
        return replaceFoodCtrl.GetState();
    }

    /// <summary> Sets the current replace food. </summary>

    public void SetPortionChoice(FoodItem food)
    {
        replaceFoodCtrl.SetState(food);
    }

    /// <summary> Gets the current find exercise (if any). </summary>

    public Serving GetExerciseChoice()
    {
        return findDurationCtrl.GetState();
    }

    /// <summary> Sets the current find exercise. </summary>

    public void SetExerciseChoice(Serving exercise)
    {
        findDurationCtrl.SetState(exercise);
    }

    /// <summary> Gets the current replace exercise (if any). </summary>

    public Serving GetExerciseAmountChoice()
    {
        return replaceDurationCtrl.GetState();
    }

    /// <summary> Sets the current replace exercise. </summary>

    public void SetExerciseAmountChoice(Serving exercise)
    {
        replaceDurationCtrl.SetState(exercise);
    }

    /// <summary> Gets the current find text (if any). </summary>

    public string GetFindText()
    {
        return findTextCtrl.Text;
    }

    /// <summary> Sets the current find text. </summary>

    public void SetFindText(string text)
    {
        findTextCtrl.Text = text;
    }

    /// <summary> Gets the current replace text (if any). </summary>

    public string GetReplaceText()
    {
        return replaceTextCtrl.Text;
    }

    /// <summary> Sets the current replace text. </summary>

    public void SetReplaceText(string text)
    {
        replaceTextCtrl.Text = text;
    }

    /// <summary> Resets the controls to the default values. </summary>

    public void ResetOptions()
    {
        // Only these four options are reset; the find and replace values and the search cursor are
        // left as they are.
        allDayRadio.Checked = true;
        forwardRadio.Checked = true;
        planCurrentRadio.Checked = true;
        caseCheck.Checked = false;
    }

    /// <summary>
    /// Each tab has its own fields and its own ItemCount and IsMatch branch, so the buttons are
    /// re-evaluated and focus moves to the new tab's find field.
    /// </summary>
    private void OnPageChange(object sender, EventArgs e)
    {
        OnSetFindNext();
        FocusFindCtrl();
    }

    private void OnSetFindNext()
    {
        if (findReplaceTabCtrl.SelectedTab == foodPg)
        {
            // Find Next needs either a picked food, meaning its id differs from
            // DiaryDocumentManager.MinimumWidth, or typed text; Replace also needs the same of the
            // replace field, and Replace All follows Replace.
            findNextBtn.Enabled = findFoodCtrl.GetState().GetId() != DiaryDocumentManager.MinimumWidth || findFoodCtrl.GetInputBox().Text != string.Empty;
            replaceBtn.Enabled = findNextBtn.Enabled && (replaceFoodCtrl.GetState().GetId() != DiaryDocumentManager.MinimumWidth || replaceFoodCtrl.GetInputBox().Text != string.Empty);
            replaceAllBtn.Enabled = replaceBtn.Enabled;
        }
        else if (findReplaceTabCtrl.SelectedTab == exercisePg)
        {
            findNextBtn.Enabled = findDurationCtrl.GetState().Quantity != DiaryDocumentManager.MinimumWidth || findDurationCtrl.GetInputBox().Text != string.Empty;
            replaceBtn.Enabled = findNextBtn.Enabled && (replaceDurationCtrl.GetState().Quantity != DiaryDocumentManager.MinimumWidth || replaceDurationCtrl.GetInputBox().Text != string.Empty);
            replaceAllBtn.Enabled = replaceBtn.Enabled;
        }
        else
        {
            // On the notes tab plain non-empty text is required, so an empty replacement string
            // keeps both replace buttons disabled.
            findNextBtn.Enabled = findTextCtrl.Text != string.Empty;
            replaceBtn.Enabled = findNextBtn.Enabled && replaceTextCtrl.Text != string.Empty;
            replaceAllBtn.Enabled = replaceBtn.Enabled;
        }
    }

    /// <summary>
    /// Each edit handler refreshes the buttons and sets startOver, because a cursor left from the
    /// earlier term would otherwise resume mid-document for the new one.
    /// </summary>
    private void OnFindFoodEdit(object sender, EventArgs e)
    {
        OnSetFindNext();
        startOver = true;
    }

    private void OnReplaceFoodEdit(object sender, EventArgs e)
    {
        OnSetFindNext();
        startOver = true;
    }

    private void OnFindDurationEdit(object sender, EventArgs e)
    {
        OnSetFindNext();
        startOver = true;
    }

    private void OnFindTextEdit(object sender, EventArgs e)
    {
        OnSetFindNext();
        startOver = true;
    }

    private void OnReplaceTextEdit(object sender, EventArgs e)
    {
        OnSetFindNext();
        startOver = true;
    }

    private void OnReplaceDurationEdit(object sender, EventArgs e)
    {
        OnSetFindNext();
        startOver = true;
    }

    /// <summary>
    /// Runs after InitializeComponent, which gave the four lookup boxes a null border; here they
    /// get inset borders, and each dropdown hides one extra entry and shows another. The help file
    /// is looked for beside the executable.
    /// </summary>
    private void SetupControls()
    {
        help.HelpNamespace = Application.StartupPath + "\\DietOrganizer.chm";
        startOver = true;

        findFoodCtrl.SetBorder(new BorderRenderer(ButtonBorderStyle.Inset));
        replaceFoodCtrl.SetBorder(new BorderRenderer(ButtonBorderStyle.Inset));
        findDurationCtrl.SetBorder(new BorderRenderer(ButtonBorderStyle.Inset));
        replaceDurationCtrl.SetBorder(new BorderRenderer(ButtonBorderStyle.Inset));

        findFoodCtrl.GetLookupList().SetOtherItemShown(false);
        replaceFoodCtrl.GetLookupList().SetOtherItemShown(false);
        findDurationCtrl.GetLookupList().IncludeBottomItem(false);
        replaceDurationCtrl.GetLookupList().IncludeBottomItem(false);

        findFoodCtrl.GetLookupList().SetNewItemShown(true);
        replaceFoodCtrl.GetLookupList().SetNewItemShown(true);
        findDurationCtrl.GetLookupList().IncludeTopItem(true);
        replaceDurationCtrl.GetLookupList().IncludeTopItem(true);
    }

    /// <summary> Displays the dialog on the given page, optionally
    ///  filling in the text to find. </summary>

    public void OpenTab(int page, string text)
    {
        // Page is the tab index in the order the tabs were added: 0 food, 1 exercise, 2 notes; any
        // other value fills in no text.
        findReplaceTabCtrl.SelectedIndex = page;
        base.Show();
        FocusFindCtrl();

        if (text != null)
        {
            switch (page)
            {
            case 0: findFoodCtrl.SetInputText(text); break;
            case 1: findDurationCtrl.SetInputText(text); break;
            case 2: findTextCtrl.Text = text; break;
            }
        }

        // Called last so the button states reflect the text just filled in.
        OnSetFindNext();
    }

    private void FocusFindCtrl()
    {
        switch (findReplaceTabCtrl.SelectedIndex)
        {
        case 0: findFoodCtrl.Focus(); break;
        case 1: findDurationCtrl.Focus(); break;
        case 2: findTextCtrl.Focus(); break;
        }
    }

    private void OnClose(object sender, EventArgs e)
    {
        // Gives the owning window focus back before hiding; the form is kept rather than disposed
        // so OpenTab can show it again.
        Owner.Activate();
        Hide();
    }

    /// <summary>
    /// Moves findAccount to the next account in the given direction that has at least one day entry
    /// and returns false if it runs off either end, leaving findAccount at the last account it
    /// tried.
    /// </summary>
    private bool NextAccount(int direction)
    {
        DiaryDocument document = DiaryDocumentManager.GetActiveDocument();
        int index = document.GetAccounts().IndexOf(findAccount);

        // A null findAccount gives IndexOf -1; forward then steps to index 0, while going back it
        // is first set to Count so the first step lands on the last account.
        if (index == -1 && direction == -1)
            index = document.GetAccounts().Count();

        do
        {
            index += direction;
            if (index < 0 || index >= document.GetAccounts().Count())
                return false;
            findAccount = document.GetAccounts().ItemAt(index);
        }
        while (findAccount.Entries().Count() == 0);

        if (direction == 1)
        {
            findDay = findAccount.Entries().ItemAt(0).GetDate();
            findIndex = 0;
        }
        else
        {
            DayRecord last = findAccount.Entries().ItemAt(findAccount.Entries().Count() - 1);
            findDay = last.GetDate();
            // On the notes tab this is the last character offset; a last day with nothing to count
            // leaves -1, which NextItem simply steps past.
            findIndex = ItemCount(last) - 1;
        }

        return true;
    }

    /// <summary>
    /// Steps to the adjacent day that has at least one item for the current tab, crossing into
    /// other accounts through NextAccount when the index leaves the entries range.
    /// </summary>
    private bool NextDay(int direction)
    {
        DayRecord day = null;
        int index = findAccount.Entries().IndexOf(findDay);

        do
        {
            index += direction;
            if (index < 0 || index >= findAccount.Entries().Count())
            {
                if (!NextAccount(direction))
                    return false;
                // After a crossing the index is re-read from the day NextAccount chose, so that
                // day is tested too before stepping further.
                index = findAccount.Entries().IndexOf(findDay);
            }
            day = findAccount.Entries().ItemAt(index);
        }
        while (ItemCount(day) == 0);

        findDay = day.GetDate();
        if (direction == 1)
            findIndex = 0;
        else
            findIndex = ItemCount(day) - 1;

        return true;
    }

    /// <summary>
    /// Advances one item, or one note character, and falls through to NextDay when it leaves the
    /// current day; false only when no further non-empty day exists.
    /// </summary>
    private bool NextItem(int direction)
    {
        DayRecord day = findAccount.Entries().Find(findDay);
        findIndex += direction;

        if (findIndex < 0 || findIndex >= ItemCount(day))
            return NextDay(direction);

        return true;
    }

    private void OnFromDay(object sender, EventArgs e)
    {
        startDayPicker.Enabled = true;
    }

    private void OnAllDays(object sender, EventArgs e)
    {
        startDayPicker.Enabled = false;
    }

    private void OnFindNext(object sender, EventArgs e)
    {
        FindNext(true);
    }

    /// <summary>
    /// Direction is +1 unless Back is selected; showMessage is false only on the Replace All path,
    /// which stops silently.
    /// </summary>
    private bool FindNext(bool showMessage)
    {
        int direction = 1;
        if (backRadio.Checked)
            direction = -1;
        return SearchWithDirection(showMessage, direction);
    }

    /// <summary> Moves to the next match in the given direction (1 or -1).
    ///  Returns false if there is none. </summary>

    public bool SearchWithDirection(bool showMessage, int direction)
    {
        // A restart puts the cursor on the first item of the first non-empty account, or the last
        // of the last, then nudges findIndex one step back so NextItem below lands on that very
        // item. Example going forward: NextAccount sets 0, it becomes -1, NextItem brings it back
        // to 0.
        if (startOver)
        {
            findAccount = null;
            if (!NextAccount(direction)) findAccount = null;
            if (direction == 1)
                findIndex--;
            else
                findIndex++;
        }

        startOver = false;
        // A null findAccount here means no account has any entries, so the loop is skipped and the
        // not-found path runs.
        bool found = findAccount != null && NextItem(direction);

        while (found)
        {
            bool inRange = true;

            // With From selected, days before the picked date are skipped going forward and days
            // after it going back; only the sign of CompareDates is used, and items are still
            // stepped one at a time.
            if (fromDayRadio.Checked)
            {
                if (direction == 1 && Utils.CompareDates(findDay, startDayPicker.Value) < 0)
                    inRange = false;
                else if (direction == -1 && Utils.CompareDates(findDay, startDayPicker.Value) > 0)
                    inRange = false;
            }

            // With Current selected, items in any other account are stepped past one by one rather
            // than skipped as a block.
            if (planCurrentRadio.Checked && findAccount != DiaryDocumentManager.GetActiveDocument().GetCurrentAccount())
                inRange = false;

            if (inRange && IsMatch())
                break;

            found = NextItem(direction);
        }

        if (!found)
        {
            if (showMessage)
                MessageBox.Show(DiaryDocumentManager.GetMainFrame(), "The item was not found.", "Diet Organizer");
            // Setting startOver makes the next Find Next begin again from the start or end of the
            // document.
            startOver = true;
            return false;
        }

        GotoCurrent();
        return true;
    }

    private void OnReplace(object sender, EventArgs e)
    {
        Replace(true);
    }

    /// <summary>
    /// Replaces the item under the cursor only while it is inside the day's range and, through
    /// ReplaceCurrent, still matches, then searches on; with findAccount null, as at the start of
    /// Replace All, it acts as a plain search.
    /// </summary>
    private bool Replace(bool showMessage)
    {
        if (findAccount != null)
        {
            DayRecord day = findAccount.Entries().Find(findDay);
            if (findIndex >= 0 && findIndex < ItemCount(day))
                ReplaceCurrent(day);
        }

        return FindNext(showMessage);
    }

    /// <summary>
    /// On the notes tab the items are the note's character positions, so each offset is a candidate
    /// match start; no selected tab gives 0.
    /// </summary>
    private int ItemCount(DayRecord day)
    {
        if (findReplaceTabCtrl.SelectedTab == foodPg)
            return day.GetTransactions().Count();
        if (findReplaceTabCtrl.SelectedTab == exercisePg)
            return day.GetTransfers().GetCount();
        if (findReplaceTabCtrl.SelectedTab == textPg)
            return day.GetNote().Length;
        return 0;
    }

    private bool IsMatch()
    {
        DayRecord day = findAccount.Entries().Find(findDay);

        if (findReplaceTabCtrl.SelectedTab == foodPg)
        {
            ActivityEntry entry = day.GetTransactions().GetItem(findIndex);
            FoodItem food = findFoodCtrl.GetState();
            // A food picked from the list matches by id; otherwise the entry's notes are compared
            // with the typed text, case ignored through ToUpper.
            return (food.GetId() != DiaryDocumentManager.MinimumWidth && entry.GetDayId() == food.GetId())
                || (food.GetId() == DiaryDocumentManager.MinimumWidth && entry.GetNotes().ToUpper() == findFoodCtrl.GetInputBox().Text.ToUpper());
        }

        if (findReplaceTabCtrl.SelectedTab == exercisePg)
        {
            CellFormat format = day.GetTransfers().GetAt(findIndex);
            Serving exercise = findDurationCtrl.GetState();
            // Same rule as food: a picked exercise matches on style id against Quantity, otherwise
            // the prefix is compared with the typed text ignoring case.
            return (exercise.Quantity != DiaryDocumentManager.MinimumWidth && format.GetStyleId() == exercise.Quantity)
                || (exercise.Quantity == DiaryDocumentManager.MinimumWidth && format.GetPrefix().ToUpper() == findDurationCtrl.GetInputBox().Text.ToUpper());
        }

        if (findReplaceTabCtrl.SelectedTab == textPg)
        {
            // The slice is clipped at the note's end, so near the end it is shorter than the find
            // text and cannot match. Example: note "Walked", find "ked": offset 3 gives "ked",
            // offset 4 gives "ed".
            string note = day.GetNote().Substring(findIndex, Math.Min(day.GetNote().Length - findIndex, findTextCtrl.Text.Length));
            return (!caseCheck.Checked && note.ToUpper() == findTextCtrl.Text.ToUpper())
                || (caseCheck.Checked && note == findTextCtrl.Text);
        }

        return false;
    }

    /// <summary>
    /// Re-checks IsMatch because the terms may have changed since the cursor stopped here; the edit
    /// itself is done by the main frame, which gets both the picked replacement and the typed text.
    /// </summary>
    private void ReplaceCurrent(DayRecord day)
    {
        if (!IsMatch())
            return;

        if (findReplaceTabCtrl.SelectedTab == foodPg)
        {
            DiaryDocumentManager.GetMainFrame().DoReplaceFood(findAccount, day, day.GetTransactions().GetItem(findIndex), replaceFoodCtrl.GetState(), replaceFoodCtrl.GetInputBox().Text);
            totalReplaced++;
        }
        else if (findReplaceTabCtrl.SelectedTab == exercisePg)
        {
            DiaryDocumentManager.GetMainFrame().DoReplaceExercise(findAccount, day, day.GetTransfers().GetAt(findIndex), replaceDurationCtrl.GetState(), replaceDurationCtrl.GetInputBox().Text);
            totalReplaced++;
        }
        else if (findReplaceTabCtrl.SelectedTab == textPg)
        {
            DiaryDocumentManager.GetMainFrame().DoReplaceText(findAccount, day, findIndex, findTextCtrl.Text.Length, replaceTextCtrl.Text);
            totalReplaced++;
            // After a text replacement going forward the cursor moves to the last character of the
            // inserted text, so the next NextItem step resumes just past it and never matches inside
            // the new text. Example: replacing at index 10 with "abc" leaves findIndex at 12, and the
            // next search starts at 13. Going back it stays at the start, and the next step lands
            // before the new text.
            if (!backRadio.Checked)
                findIndex += replaceTextCtrl.Text.Length - 1;
        }
    }

    /// <summary>
    /// For notes the find text's length is passed as well, so the main frame can mark the matched
    /// span.
    /// </summary>
    private void GotoCurrent()
    {
        if (findReplaceTabCtrl.SelectedTab == foodPg)
            DiaryDocumentManager.GetMainFrame().DoGotoFood(findAccount, findDay, findIndex);
        else if (findReplaceTabCtrl.SelectedTab == exercisePg)
            DiaryDocumentManager.GetMainFrame().DoGotoExercise(findAccount, findDay, findIndex);
        else if (findReplaceTabCtrl.SelectedTab == textPg)
            DiaryDocumentManager.GetMainFrame().DoGotoText(findAccount, findDay, findIndex, findTextCtrl.Text.Length);
    }

    /// <summary>
    /// Forces a fresh pass and loops Replace(false) until a search fails; the first pass only
    /// finds, since findAccount is null, and each later pass replaces the match found by the one
    /// before.
    /// </summary>
    private void OnReplaceAll(object sender, EventArgs e)
    {
        startOver = true;
        findAccount = null;
        totalReplaced = 0;

        while (Replace(false))
        {
        }

        MessageBox.Show(this, "Replaced " + totalReplaced + " item(s).", "Diet Organizer");
    }

    /// <summary>
    /// Cancelling the close keeps the form and its search state; the window is only hidden.
    /// </summary>
    private void OnClosing(object sender, CancelEventArgs e)
    {
        Hide();
        e.Cancel = true;
    }

    /// <summary> Moves the dialog off the given area if it covers it,
    ///  choosing the nearest position that fits on the screen. </summary>

    public void PlaceBeside(Rectangle area)
    {
        // Does nothing when hidden or not overlapping area; each candidate keeps one coordinate
        // and sits just above, below, left or right of area.
        if (!Visible || !area.IntersectsWith(Bounds))
            return;

        Rectangle screen = Screen.PrimaryScreen.WorkingArea;
        Rectangle[] candidates = new Rectangle[]
        {
            new Rectangle(Left, area.Top - Height, Width, Height),
            new Rectangle(Left, area.Bottom + 1, Width, Height),
            new Rectangle(area.Left - Width, Top, Width, Height),
            new Rectangle(area.Right + 1, Top, Width, Height)
        };

        int best = -1;
        int bestDistance = 10000;

        // Only candidates wholly inside the primary screen's working area count, and the one whose
        // top-left corner moves least wins. Example: at Left 100, Top 300, Height 213, over an
        // area whose top is 400, the above candidate is at Top 187, a distance of 113.
        for (int n = 0; n < candidates.Length; n++)
        {
            Rectangle candidate = candidates[n];
            if (screen.Contains(candidate))
            {
                int dx = candidate.X - Left;
                int dy = candidate.Y - Top;
                int distance = (int)Math.Sqrt((double)(dx * dx + dy * dy));
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = n;
                }
            }
        }

        // If no candidate fits, or each would move 10000 or more, the dialog stays where it is.
        if (best != -1)
        {
            Top = candidates[best].Top;
            Left = candidates[best].Left;
        }
    }

    private void OnHelp(object sender, EventArgs e)
    {
        // Uses the form's own Topic navigator and keyword, not the button's table-of-contents
        // setting, with the help file set in SetupControls.
        Help.ShowHelp(this, help.HelpNamespace, help.GetHelpNavigator(this), help.GetHelpKeyword(this));
    }
}
