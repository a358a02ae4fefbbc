/*
 * Lets the user choose which daily tables and lists to export, a date range, a column separator
 * and a target folder, then writes one text file for each checked table. On OK, the range and the
 * active document's accounts are captured. OpenWriters then creates each checked file with its
 * header row, and ExportAccount walks every day of the range for each account, appending rows to
 * the open writers. The food-item and serving lists follow, and CloseWriters closes whatever was
 * opened. Every header and row builder shares the separator field, and each write method runs only
 * under the same checkbox test that opened its writer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Threading;

public sealed partial class ExportForm : HelpEnabledForm
{
    private System.Windows.Forms.GroupBox contentGroupBox;
    private System.Windows.Forms.Label dailyHeaderLabel;
    private System.Windows.Forms.Label summaryHeaderLabel;
    private System.Windows.Forms.Label listsHeaderLabel;
    private System.Windows.Forms.GroupBox periodGroupBox;
    private System.Windows.Forms.GroupBox formatGroupBox;
    private System.Windows.Forms.Label fromLabel;
    private System.Windows.Forms.Label toLabel;
    private DateRangePicker dateRangePicker;
    private System.Windows.Forms.Label modeLabel;
    private System.Windows.Forms.ComboBox modeComboBox;
    private System.Windows.Forms.ComboBox separatorComboBox;
    private System.Windows.Forms.Label separatorLabel;
    private CheckBox summaryCheckBox;
    private CheckBox noteCheckBox;
    private CheckBox allocationCheckBox;
    private CheckBox categoryCheckBox;
    private CheckBox activityCheckBox;
    private CheckBox foodItemCheckBox;
    private CheckBox servingCheckBox;
    private TextBox folderTextBox;
    private Label folderLabel;
    private Button browseButton;
    private FolderBrowserDialog folderBrowserDialog;
    private Label optionLabel;
    private RadioButton rightOptionRadioButton;
    private RadioButton leftOptionRadioButton;
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// Range bounds with the time part stripped by okButton_Click; ExportAccount treats endDate as
    /// inclusive.
    /// </summary>
    private DateTime startDate;
    private DateTime endDate;
    /// <summary>
    /// Snapshot of the active document's accounts, rebuilt on each OK click, so the export iterates
    /// a fixed list.
    /// </summary>
    private ArrayList accounts;
    /// <summary>
    /// Set only by separatorComboBox_SelectedIndexChanged, so it stays null until an item is
    /// selected, which InitializeForm does.
    /// </summary>
    private string separator;
    /// <summary>
    /// One writer per output file. Each is created in OpenWriters only when its checkbox is checked
    /// and otherwise stays null, which CloseWriters checks for.
    /// </summary>
    private StreamWriter summaryWriter;
    private StreamWriter activityWriter;
    private StreamWriter categoryWriter;
    private StreamWriter allocationWriter;
    private StreamWriter noteWriter;
    private StreamWriter foodItemWriter;
    private StreamWriter servingWriter;

    /// <summary>
    /// The designer setup must run first, because InitializeForm fills and selects items in combo
    /// boxes that InitializeComponent creates.
    /// </summary>
    public ExportForm()
    {
        InitializeComponent();
        InitializeForm();
    }

    /// <summary>
    /// Only the designer's component container is disposed here; the export writers are closed by
    /// CloseWriters when each export ends.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if ( disposing )
        {
            if ( components != null )
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

    #region Component Designer generated code

    /// <summary>
    /// okButton and helpProvider are not created in this method; it only positions the button,
    /// wires its Click to okButton_Click and sets the help keyword.
    /// </summary>
    private void InitializeComponent()
    {
        this.contentGroupBox = new System.Windows.Forms.GroupBox();
        this.foodItemCheckBox = new System.Windows.Forms.CheckBox();
        this.servingCheckBox = new System.Windows.Forms.CheckBox();
        this.noteCheckBox = new System.Windows.Forms.CheckBox();
        this.allocationCheckBox = new System.Windows.Forms.CheckBox();
        this.categoryCheckBox = new System.Windows.Forms.CheckBox();
        this.activityCheckBox = new System.Windows.Forms.CheckBox();
        this.summaryCheckBox = new System.Windows.Forms.CheckBox();
        this.listsHeaderLabel = new System.Windows.Forms.Label();
        this.summaryHeaderLabel = new System.Windows.Forms.Label();
        this.dailyHeaderLabel = new System.Windows.Forms.Label();
        this.periodGroupBox = new System.Windows.Forms.GroupBox();
        this.fromLabel = new System.Windows.Forms.Label();
        this.toLabel = new System.Windows.Forms.Label();
        this.dateRangePicker = new DateRangePicker();
        this.modeLabel = new System.Windows.Forms.Label();
        this.modeComboBox = new System.Windows.Forms.ComboBox();
        this.formatGroupBox = new System.Windows.Forms.GroupBox();
        this.rightOptionRadioButton = new System.Windows.Forms.RadioButton();
        this.leftOptionRadioButton = new System.Windows.Forms.RadioButton();
        this.optionLabel = new System.Windows.Forms.Label();
        this.separatorComboBox = new System.Windows.Forms.ComboBox();
        this.separatorLabel = new System.Windows.Forms.Label();
        this.folderTextBox = new System.Windows.Forms.TextBox();
        this.folderLabel = new System.Windows.Forms.Label();
        this.browseButton = new System.Windows.Forms.Button();
        this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
        this.contentGroupBox.SuspendLayout();
        this.periodGroupBox.SuspendLayout();
        this.formatGroupBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // okButton
        // 
        this.okButton.Location = new System.Drawing.Point( 206, 8 );
        this.okButton.Name = Resources2.ResolveString( 475929745 );
        this.okButton.Click += new System.EventHandler( this.okButton_Click );
        // 
        // contentGroupBox
        // 
        this.contentGroupBox.Controls.Add( this.foodItemCheckBox );
        this.contentGroupBox.Controls.Add( this.servingCheckBox );
        this.contentGroupBox.Controls.Add( this.noteCheckBox );
        this.contentGroupBox.Controls.Add( this.allocationCheckBox );
        this.contentGroupBox.Controls.Add( this.categoryCheckBox );
        this.contentGroupBox.Controls.Add( this.activityCheckBox );
        this.contentGroupBox.Controls.Add( this.summaryCheckBox );
        this.contentGroupBox.Controls.Add( this.listsHeaderLabel );
        this.contentGroupBox.Controls.Add( this.summaryHeaderLabel );
        this.contentGroupBox.Controls.Add( this.dailyHeaderLabel );
        this.contentGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.contentGroupBox.Location = new System.Drawing.Point( 8, 8 );
        this.contentGroupBox.Name = Resources2.ResolveString( 475929567 );
        this.contentGroupBox.Size = new System.Drawing.Size( 200, 272 );
        this.contentGroupBox.TabIndex = 0;
        this.contentGroupBox.TabStop = false;
        this.contentGroupBox.Text = Resources2.ResolveString( 475954870 );
        // 
        // foodItemCheckBox
        // 
        this.foodItemCheckBox.Checked = true;
        this.foodItemCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
        this.foodItemCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.foodItemCheckBox.Location = new System.Drawing.Point( 42, 200 );
        this.foodItemCheckBox.Name = Resources2.ResolveString( 475954852 );
        this.foodItemCheckBox.Size = new System.Drawing.Size( 104, 16 );
        this.foodItemCheckBox.TabIndex = 5;
        this.foodItemCheckBox.Text = Resources2.ResolveString( 475954520 );
        // 
        // servingCheckBox
        // 
        this.servingCheckBox.Checked = true;
        this.servingCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
        this.servingCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.servingCheckBox.Location = new System.Drawing.Point( 42, 218 );
        this.servingCheckBox.Name = Resources2.ResolveString( 475954510 );
        this.servingCheckBox.Size = new System.Drawing.Size( 104, 16 );
        this.servingCheckBox.TabIndex = 6;
        this.servingCheckBox.Text = Resources2.ResolveString( 475954534 );
        // 
        // noteCheckBox
        // 
        this.noteCheckBox.Checked = true;
        this.noteCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
        this.noteCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.noteCheckBox.Location = new System.Drawing.Point( 40, 150 );
        this.noteCheckBox.Name = Resources2.ResolveString( 475954456 );
        this.noteCheckBox.Size = new System.Drawing.Size( 104, 16 );
        this.noteCheckBox.TabIndex = 4;
        this.noteCheckBox.Text = Resources2.ResolveString( 475937428 );
        // 
        // allocationCheckBox
        // 
        this.allocationCheckBox.Checked = true;
        this.allocationCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
        this.allocationCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.allocationCheckBox.Location = new System.Drawing.Point( 40, 132 );
        this.allocationCheckBox.Name = Resources2.ResolveString( 475954447 );
        this.allocationCheckBox.Size = new System.Drawing.Size( 104, 16 );
        this.allocationCheckBox.TabIndex = 3;
        this.allocationCheckBox.Text = Resources2.ResolveString( 475937471 );
        // 
        // categoryCheckBox
        // 
        this.categoryCheckBox.Checked = true;
        this.categoryCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
        this.categoryCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.categoryCheckBox.Location = new System.Drawing.Point( 40, 114 );
        this.categoryCheckBox.Name = Resources2.ResolveString( 475954465 );
        this.categoryCheckBox.Size = new System.Drawing.Size( 104, 16 );
        this.categoryCheckBox.TabIndex = 2;
        this.categoryCheckBox.Text = Resources2.ResolveString( 475937089 );
        // 
        // activityCheckBox
        // 
        this.activityCheckBox.Checked = true;
        this.activityCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
        this.activityCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.activityCheckBox.Location = new System.Drawing.Point( 40, 96 );
        this.activityCheckBox.Name = Resources2.ResolveString( 475954644 );
        this.activityCheckBox.Size = new System.Drawing.Size( 104, 16 );
        this.activityCheckBox.TabIndex = 1;
        this.activityCheckBox.Text = Resources2.ResolveString( 475937126 );
        // 
        // summaryCheckBox
        // 
        this.summaryCheckBox.Checked = true;
        this.summaryCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
        this.summaryCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.summaryCheckBox.Location = new System.Drawing.Point( 40, 48 );
        this.summaryCheckBox.Name = Resources2.ResolveString( 475954635 );
        this.summaryCheckBox.Size = new System.Drawing.Size( 104, 16 );
        this.summaryCheckBox.TabIndex = 0;
        this.summaryCheckBox.Text = Resources2.ResolveString( 475954686 );
        // 
        // listsHeaderLabel
        // 
        this.listsHeaderLabel.Location = new System.Drawing.Point( 16, 176 );
        this.listsHeaderLabel.Name = Resources2.ResolveString( 475926846 );
        this.listsHeaderLabel.Size = new System.Drawing.Size( 152, 16 );
        this.listsHeaderLabel.TabIndex = 24;
        this.listsHeaderLabel.Text = Resources2.ResolveString( 475954579 );
        // 
        // summaryHeaderLabel
        // 
        this.summaryHeaderLabel.Location = new System.Drawing.Point( 16, 24 );
        this.summaryHeaderLabel.Name = Resources2.ResolveString( 475928910 );
        this.summaryHeaderLabel.Size = new System.Drawing.Size( 152, 16 );
        this.summaryHeaderLabel.TabIndex = 0;
        this.summaryHeaderLabel.Text = Resources2.ResolveString( 475954686 );
        // 
        // dailyHeaderLabel
        // 
        this.dailyHeaderLabel.Location = new System.Drawing.Point( 16, 72 );
        this.dailyHeaderLabel.Name = Resources2.ResolveString( 475929225 );
        this.dailyHeaderLabel.Size = new System.Drawing.Size( 152, 16 );
        this.dailyHeaderLabel.TabIndex = 22;
        this.dailyHeaderLabel.Text = Resources2.ResolveString( 475954588 );
        // 
        // periodGroupBox
        // 
        this.periodGroupBox.Controls.Add( this.fromLabel );
        this.periodGroupBox.Controls.Add( this.toLabel );
        this.periodGroupBox.Controls.Add( this.dateRangePicker );
        this.periodGroupBox.Controls.Add( this.modeLabel );
        this.periodGroupBox.Controls.Add( this.modeComboBox );
        this.periodGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.periodGroupBox.Location = new System.Drawing.Point( 216, 8 );
        this.periodGroupBox.Name = Resources2.ResolveString( 475954610 );
        this.periodGroupBox.Size = new System.Drawing.Size( 216, 112 );
        this.periodGroupBox.TabIndex = 1;
        this.periodGroupBox.TabStop = false;
        this.periodGroupBox.Text = Resources2.ResolveString( 475954594 );
        // 
        // fromLabel
        // 
        this.fromLabel.AutoSize = true;
        this.fromLabel.Location = new System.Drawing.Point( 16, 49 );
        this.fromLabel.Name = Resources2.ResolveString( 475938820 );
        this.fromLabel.Size = new System.Drawing.Size( 34, 16 );
        this.fromLabel.TabIndex = 120;
        this.fromLabel.Text = Resources2.ResolveString( 475926785 );
        // 
        // toLabel
        // 
        this.toLabel.AutoSize = true;
        this.toLabel.Location = new System.Drawing.Point( 16, 72 );
        this.toLabel.Name = Resources2.ResolveString( 475954257 );
        this.toLabel.Size = new System.Drawing.Size( 21, 16 );
        this.toLabel.TabIndex = 119;
        this.toLabel.Text = Resources2.ResolveString( 475926825 );
        // 
        // dateRangePicker
        // 
        this.dateRangePicker.Location = new System.Drawing.Point( 64, 48 );
        this.dateRangePicker.Name = Resources2.ResolveString( 475954268 );
        this.dateRangePicker.Size = new System.Drawing.Size( 126, 48 );
        this.dateRangePicker.TabIndex = 1;
        // 
        // modeLabel
        // 
        this.modeLabel.AutoSize = true;
        this.modeLabel.Location = new System.Drawing.Point( 16, 26 );
        this.modeLabel.Name = Resources2.ResolveString( 475954292 );
        this.modeLabel.Size = new System.Drawing.Size( 37, 16 );
        this.modeLabel.TabIndex = 117;
        this.modeLabel.Text = Resources2.ResolveString( 475927214 );
        // 
        // modeComboBox
        // 
        this.modeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.modeComboBox.Location = new System.Drawing.Point( 64, 24 );
        this.modeComboBox.Name = Resources2.ResolveString( 475954279 );
        this.modeComboBox.Size = new System.Drawing.Size( 120, 21 );
        this.modeComboBox.TabIndex = 0;
        this.modeComboBox.SelectedIndexChanged += new System.EventHandler( this.modeComboBox_SelectedIndexChanged );
        // 
        // formatGroupBox
        // 
        this.formatGroupBox.Controls.Add( this.rightOptionRadioButton );
        this.formatGroupBox.Controls.Add( this.leftOptionRadioButton );
        this.formatGroupBox.Controls.Add( this.optionLabel );
        this.formatGroupBox.Controls.Add( this.separatorComboBox );
        this.formatGroupBox.Controls.Add( this.separatorLabel );
        this.formatGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.formatGroupBox.Location = new System.Drawing.Point( 216, 128 );
        this.formatGroupBox.Name = Resources2.ResolveString( 475954196 );
        this.formatGroupBox.Size = new System.Drawing.Size( 216, 152 );
        this.formatGroupBox.TabIndex = 2;
        this.formatGroupBox.TabStop = false;
        this.formatGroupBox.Text = Resources2.ResolveString( 475933940 );
        // 
        // rightOptionRadioButton
        // 
        this.rightOptionRadioButton.Checked = true;
        this.rightOptionRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.rightOptionRadioButton.Location = new System.Drawing.Point( 136, 24 );
        this.rightOptionRadioButton.Name = Resources2.ResolveString( 475954180 );
        this.rightOptionRadioButton.Size = new System.Drawing.Size( 48, 16 );
        this.rightOptionRadioButton.TabIndex = 1;
        this.rightOptionRadioButton.TabStop = true;
        this.rightOptionRadioButton.Text = Resources2.ResolveString( 475945111 );
        // 
        // leftOptionRadioButton
        // 
        this.leftOptionRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.leftOptionRadioButton.Location = new System.Drawing.Point( 72, 24 );
        this.leftOptionRadioButton.Name = Resources2.ResolveString( 475954235 );
        this.leftOptionRadioButton.Size = new System.Drawing.Size( 64, 16 );
        this.leftOptionRadioButton.TabIndex = 1;
        this.leftOptionRadioButton.Text = Resources2.ResolveString( 475945273 );
        // 
        // optionLabel
        // 
        this.optionLabel.Location = new System.Drawing.Point( 8, 24 );
        this.optionLabel.Name = Resources2.ResolveString( 475938926 );
        this.optionLabel.Size = new System.Drawing.Size( 72, 16 );
        this.optionLabel.TabIndex = 0;
        this.optionLabel.Text = Resources2.ResolveString( 475954222 );
        // 
        // separatorComboBox
        // 
        this.separatorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.separatorComboBox.Location = new System.Drawing.Point( 72, 46 );
        this.separatorComboBox.Name = Resources2.ResolveString( 475954393 );
        this.separatorComboBox.Size = new System.Drawing.Size( 128, 21 );
        this.separatorComboBox.TabIndex = 2;
        this.separatorComboBox.SelectedIndexChanged += new System.EventHandler( this.separatorComboBox_SelectedIndexChanged );
        // 
        // separatorLabel
        // 
        this.separatorLabel.Location = new System.Drawing.Point( 8, 48 );
        this.separatorLabel.Name = Resources2.ResolveString( 475926985 );
        this.separatorLabel.Size = new System.Drawing.Size( 88, 16 );
        this.separatorLabel.TabIndex = 103;
        this.separatorLabel.Text = Resources2.ResolveString( 475954418 );
        // 
        // folderTextBox
        // 
        this.folderTextBox.Location = new System.Drawing.Point( 96, 295 );
        this.folderTextBox.Name = Resources2.ResolveString( 475954401 );
        this.folderTextBox.ReadOnly = true;
        this.folderTextBox.Size = new System.Drawing.Size( 256, 20 );
        this.folderTextBox.TabIndex = 121;
        this.folderTextBox.Text = "";
        // 
        // folderLabel
        // 
        this.folderLabel.Location = new System.Drawing.Point( 8, 297 );
        this.folderLabel.Name = Resources2.ResolveString( 475926651 );
        this.folderLabel.Size = new System.Drawing.Size( 80, 16 );
        this.folderLabel.TabIndex = 122;
        this.folderLabel.Text = Resources2.ResolveString( 475954331 );
        // 
        // browseButton
        // 
        this.browseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.browseButton.Location = new System.Drawing.Point( 362, 293 );
        this.browseButton.Name = Resources2.ResolveString( 475954318 );
        this.browseButton.Size = new System.Drawing.Size( 72, 24 );
        this.browseButton.TabIndex = 3;
        this.browseButton.Text = Resources2.ResolveString( 475954366 );
        this.browseButton.Click += new System.EventHandler( this.browseButton_Click );
        // 
        // folderBrowserDialog
        // 
        this.folderBrowserDialog.Description = Resources2.ResolveString( 475954350 );
        this.folderBrowserDialog.SelectedPath = Resources2.ResolveString( 475953995 );
        // 
        // ExportForm
        // 
        this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
        this.ClientSize = new System.Drawing.Size( 442, 360 );
        this.Controls.Add( this.browseButton );
        this.Controls.Add( this.folderLabel );
        this.Controls.Add( this.folderTextBox );
        this.Controls.Add( this.formatGroupBox );
        this.Controls.Add( this.periodGroupBox );
        this.Controls.Add( this.contentGroupBox );
        this.helpProvider.SetHelpKeyword( this, Resources2.ResolveString( 475954037 ) );
        this.helpProvider.SetHelpNavigator( this, System.Windows.Forms.HelpNavigator.Topic );
        this.Name = Resources2.ResolveString( 475954030 );
        this.helpProvider.SetShowHelp( this, true );
        this.Text = Resources2.ResolveString( 475953923 );
        this.Controls.SetChildIndex( this.contentGroupBox, 0 );
        this.Controls.SetChildIndex( this.periodGroupBox, 0 );
        this.Controls.SetChildIndex( this.formatGroupBox, 0 );
        this.Controls.SetChildIndex( this.folderTextBox, 0 );
        this.Controls.SetChildIndex( this.folderLabel, 0 );
        this.Controls.SetChildIndex( this.browseButton, 0 );
        this.contentGroupBox.ResumeLayout( false );
        this.periodGroupBox.ResumeLayout( false );
        this.formatGroupBox.ResumeLayout( false );
        this.ResumeLayout( false );

    }
    #endregion
    private void InitializeForm()
    {
        helpProvider.SetHelpKeyword( this, Resources2.ResolveString( 475954037 ) );
        helpProvider.SetHelpNavigator( this, System.Windows.Forms.HelpNavigator.Topic );
        // Setting SelectedItem raises SelectedIndexChanged, which applies the chosen mode to
        // dateRangePicker before the form is shown.
        LookupItem.FillComboBox( modeComboBox );
        this.modeComboBox.SelectedItem = LookupItem.Moderate;

        // The first option is added only when its value differs from the current culture's decimal
        // separator, so the column separator is never the same text that numbers use as their
        // decimal point.
        if ( Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator != Resources2.ResolveString( 475925621 ) )
            this.separatorComboBox.Items.Add( new NamedValue( Resources2.ResolveString( 475953934 ) , Resources2.ResolveString( 475925621 ) ) );
        this.separatorComboBox.Items.Add( new NamedValue( Resources2.ResolveString( 475953978 ) , Resources2.ResolveString( 475924696 ) ) );
        this.separatorComboBox.Items.Add( new NamedValue( Resources2.ResolveString( 475953952 ) , Resources2.ResolveString( 475928527 ) ) );
        this.separatorComboBox.Items.Add( new NamedValue( Resources2.ResolveString( 475953964 ) , Resources2.ResolveString( 475927206 ) ) );
        // Selecting index 0 fires separatorComboBox_SelectedIndexChanged and so sets the separator
        // field; index 0 is the culture-dependent option when it was added, otherwise the next
        // one.
        this.separatorComboBox.SelectedIndex = 0;
        this.folderTextBox.Text = Environment.GetFolderPath( Environment.SpecialFolder.Personal );
    }
    /// <summary>
    /// folderTextBox is read-only, so this dialog is the only way to change the target folder; a
    /// Cancel leaves the previous path in place.
    /// </summary>
    private void browseButton_Click( object sender , EventArgs e )
    {
        FolderBrowserDialog dlg = new FolderBrowserDialog();
        dlg.Description = Resources2.ResolveString( 475954113 );
        dlg.RootFolder = Environment.SpecialFolder.Personal;
        DialogResult result = dlg.ShowDialog( this );
        if ( result == DialogResult.OK )
        {
            folderTextBox.Text = dlg.SelectedPath;
        }
    }

    /// <summary>
    /// Writes one row per food item that is selected or locked, using the same separator as the
    /// header written by OpenWriters; foodItemWriter must already be open.
    /// </summary>
    private void WriteFoodItems()
    {
        foreach ( FoodItem vocabInfo in DiaryDocumentManager.GetActiveDocument().GetFoodItems() )
        {
            if ( vocabInfo.IsSelected() || vocabInfo.IsLocked() )
            {
                StringBuilder tags = new StringBuilder();
                tags.Append( vocabInfo.ToSeparatedString( separator ) );
                foodItemWriter.WriteLine( tags.ToString() );
            }
        }
    }

    /// <summary>
    /// Rows come from the document's GetExercises list, each cast to Serving, and are kept only
    /// when Selected or Locked.
    /// </summary>
    private void WriteServings()
    {
        foreach ( Serving ingredInfo in DiaryDocumentManager.GetActiveDocument().GetExercises() )
        {
            if ( ingredInfo.Selected || ingredInfo.Locked )
            {
                StringBuilder tags = new StringBuilder();
                tags.Append( ingredInfo.ToSeparatedString( separator ) );
                servingWriter.WriteLine( tags.ToString() );
            }
        }
    }

    /// <summary>
    /// Each checked box gets its own file and, for every box except notes, a header row. The notes
    /// file has no header because WriteNote writes free-text blocks rather than columns.
    /// </summary>
    private void OpenWriters()
    {
        if ( foodItemCheckBox.Checked )
        {
            foodItemWriter = CreateWriter( Resources2.ResolveString( 475954145 ) );
            StringBuilder tags = new StringBuilder();
            tags.Append( FoodItem.BuildHeader( separator ) );
            foodItemWriter.WriteLine( tags.ToString() );
        }
        if ( servingCheckBox.Checked )
        {
            servingWriter = CreateWriter( Resources2.ResolveString( 475954054 ) );
            StringBuilder tags = new StringBuilder();
            tags.Append( Serving.BuildHeader( separator ) );
            servingWriter.WriteLine( tags.ToString() );
        }
        if ( summaryCheckBox.Checked )
        {
            summaryWriter = CreateWriter( Resources2.ResolveString( 475954095 ) );
            StringBuilder tags = new StringBuilder();
            AppendHeaderPrefix( tags );
            // After the two prefix cells come the metric columns, then two wrapped extra columns,
            // then the allocation summary; WriteSummary emits its values in the same order: metric
            // values, expense, income, balance details.
            tags.Append( Aggregator.BuildHeaderText( separator , Metric2.Metrics ) );
            tags.Append( separator );
            tags.Append( Resources2.ResolveString( 475925632 ) );
            tags.Append( Resources2.ResolveString( 475953779 ) );
            tags.Append( Resources2.ResolveString( 475925632 ) );
            tags.Append( separator );
            tags.Append( Resources2.ResolveString( 475925632 ) );
            tags.Append( Resources2.ResolveString( 475953764 ) );
            tags.Append( Resources2.ResolveString( 475925632 ) );
            tags.Append( AllocationMap.BuildSummary( separator ) );
            summaryWriter.WriteLine( tags.ToString() );
        }
        if ( activityCheckBox.Checked )
        {
            activityWriter = CreateWriter( Resources2.ResolveString( 475953669 ) );
            StringBuilder tags = new StringBuilder();
            AppendHeaderPrefix( tags );
            // The activity and category headers put a separator after the prefix, matching the
            // extra separator that WriteActivities and WriteCategories append after
            // AppendRowPrefix.
            tags.Append( separator );
            tags.Append( ActivityEntry.BuildDescriptionTemplate( separator , Metric2.Metrics ) );
            activityWriter.WriteLine( tags.ToString() );
        }
        if ( categoryCheckBox.Checked )
        {
            categoryWriter = CreateWriter( Resources2.ResolveString( 475953701 ) );
            StringBuilder tags = new StringBuilder();
            AppendHeaderPrefix( tags );
            tags.Append( separator );
            tags.Append( CellFormat.BuildHeaderText( separator , FoodCategory.Registry ) );
            categoryWriter.WriteLine( tags.ToString() );
        }
        if ( allocationCheckBox.Checked )
        {
            allocationWriter = CreateWriter( Resources2.ResolveString( 475953865 ) );
            StringBuilder tags = new StringBuilder();
            AppendHeaderPrefix( tags );
            // No separator is added here, and WriteAllocations adds none after its prefix either.
            tags.Append( AllocationMap.BuildSummary( separator ) );
            allocationWriter.WriteLine( tags.ToString() );
        }
        if ( noteCheckBox.Checked )
        {
            noteWriter = CreateWriter( Resources2.ResolveString( 475953900 ) );
        }
    }

    /// <summary>
    /// The path is the folder text, a resolved joining string and the file name. An existing file
    /// is deleted first, and any error from the delete or the constructor reaches okButton_Click,
    /// whose finally closes the writers opened before it.
    /// </summary>
    private StreamWriter CreateWriter( string fileName )
    {
        StreamWriter result = null;
        string path = folderTextBox.Text + Resources2.ResolveString( 475953804 ) + fileName;
        if ( File.Exists( path ) )
            File.Delete( path );
        result = new StreamWriter( path );
        return result;
    }

    /// <summary>
    /// Writes two header cells, each wrapped on both sides by the same resolved string and divided
    /// by the separator; AppendRowPrefix writes the matching data cells.
    /// </summary>
    private void AppendHeaderPrefix( StringBuilder builder )
    {
        builder.Append( Resources2.ResolveString( 475925632 ) );
        builder.Append( Resources2.ResolveString( 475925640 ) );
        builder.Append( Resources2.ResolveString( 475925632 ) );
        builder.Append( separator );
        builder.Append( Resources2.ResolveString( 475925632 ) );
        builder.Append( Resources2.ResolveString( 475922813 ) );
        builder.Append( Resources2.ResolveString( 475925632 ) );
    }

    /// <summary>
    /// The date is formatted with a resolved format string; WriteNote uses the same format string
    /// for its date lines.
    /// </summary>
    private void AppendRowPrefix( StringBuilder builder , Account account , DayRecord day )
    {
        builder.Append( Resources2.ResolveString( 475925632 ) );
        builder.Append( account.Name( ) );
        builder.Append( Resources2.ResolveString( 475925632 ) );
        builder.Append( separator );
        builder.Append( Resources2.ResolveString( 475925632 ) );
        builder.Append( day.GetDate( ).ToString( Resources2.ResolveString( 475953844 ) ) );
        builder.Append( Resources2.ResolveString( 475925632 ) );
    }

    /// <summary>
    /// Walks the range one day at a time, inclusive at both ends: a range from day 1 to day 3 gives
    /// three lookups. A day with no record is skipped in every file, and a start after the end runs
    /// no iterations, leaving files with headers only.
    /// </summary>
    private void ExportAccount( Account account )
    {
        DateTime currentDay = startDate;
        while ( currentDay.Date <= endDate )
        {
            DayRecord mealData = account.Entries().Find( currentDay );
            if ( mealData != null )
            {
                if ( summaryCheckBox.Checked )
                {
                    WriteSummary( account , mealData );
                }
                if ( activityCheckBox.Checked )
                {
                    WriteActivities( account , mealData );
                }
                if ( categoryCheckBox.Checked )
                {
                    WriteCategories( account , mealData );
                }
                if ( allocationCheckBox.Checked )
                {
                    WriteAllocations( account , mealData );
                }
                if ( noteCheckBox.Checked )
                {
                    WriteNote( account , mealData );
                }
            }
            currentDay = currentDay.AddDays( 1 );
        }
    }

    /// <summary>
    /// Expense and income cells are left empty when zero, but their separators are always written,
    /// so the following columns stay in place.
    /// </summary>
    private void WriteSummary( Account account , DayRecord day )
    {
        StringBuilder tags = new StringBuilder();
        AppendRowPrefix( tags , account , day );
        tags.Append( day.GetTotals().GetTotal().BuildRowText( separator , Metric2.Metrics ) );
        tags.Append( separator );
        if ( day.GetAccruedExpense( ) != 0 )
            tags.Append( day.GetAccruedExpense( ).ToString( ) );
        tags.Append( separator );
        if ( day.GetAccruedIncome() != 0 )
            tags.Append( day.GetAccruedIncome().ToString() );
        tags.Append( day.GetBalances().BuildDetails( separator ) );
        summaryWriter.WriteLine( tags.ToString() );
    }

    /// <summary>
    /// Writes one row per transaction of the day; a day with none adds nothing to the file.
    /// </summary>
    private void WriteActivities( Account account , DayRecord day )
    {
        foreach ( ActivityEntry y in day.GetTransactions( ))
        {
            StringBuilder sb = new StringBuilder();
            AppendRowPrefix( sb , account , day );
            sb.Append( separator );
            sb.Append( y.BuildDescription( separator , Metric2.Metrics ) );
            activityWriter.WriteLine( sb.ToString() );
        }
    }

    /// <summary>
    /// Writes one row per item of GetTransfers, each rendered against the FoodCategory registry.
    /// </summary>
    private void WriteCategories( Account account , DayRecord day )
    {
        foreach ( CellFormat hqu in day.GetTransfers( ))
        {
            StringBuilder sb = new StringBuilder();
            AppendRowPrefix( sb , account , day );
            sb.Append( separator );
            sb.Append( hqu.BuildDisplayText( separator , FoodCategory.Registry ) );
            categoryWriter.WriteLine( sb.ToString() );
        }
    }

    /// <summary>
    /// A row is written only when the day holds at least one balance, so days without balances
    /// leave no empty row.
    /// </summary>
    private void WriteAllocations( Account account , DayRecord day )
    {
        if ( day.GetBalances().GetCount() > 0)
        {
            StringBuilder tags = new StringBuilder();
            AppendRowPrefix( tags , account , day );
            tags.Append( day.GetBalances().BuildDetails( separator ) );
            allocationWriter.WriteLine( tags.ToString() );
        }
    }

    /// <summary>
    /// A day with a null or empty note writes nothing. Otherwise the note is written as a date line
    /// wrapped in a resolved string on both sides, followed by the note text.
    /// </summary>
    private void WriteNote( Account account , DayRecord day )
    {
        if ( day.GetNote() != null && day.GetNote() != String.Empty )
        {
            noteWriter.WriteLine( Resources2.ResolveString( 475953852 ) + day.GetDate().ToString( Resources2.ResolveString( 475953844 ) ) + Resources2.ResolveString( 475953852 ) );
            noteWriter.WriteLine( day.GetNote() );
        }
    }

    private void modeComboBox_SelectedIndexChanged( object sender , EventArgs e )
    {
        dateRangePicker.ApplyMode((LookupItem) modeComboBox.SelectedItem );
    }

    /// <summary>
    /// The cast expects every item to be a NamedValue whose value is a string, as InitializeForm
    /// adds them.
    /// </summary>
    private void separatorComboBox_SelectedIndexChanged( object sender , EventArgs e )
    {
        separator = (string) ( (NamedValue) separatorComboBox.SelectedItem ).GetValue();
    }

    /// <summary>
    /// Exports every person of the diary over the chosen range into the checked files, then the
    /// food and exercise lists; the writers are closed when the export ends, also on an error.
    /// </summary>
    private void okButton_Click( object sender , EventArgs e )
    {
        // Both bounds are captured before any file is opened, so ExportAccount compares whole days
        // only.
        startDate = dateRangePicker.GetRangeStart().Date;
        endDate = dateRangePicker.GetRangeEnd().Date;
        accounts = new ArrayList();
        foreach ( Account account in DiaryDocumentManager.GetActiveDocument().GetAccounts() )
            accounts.Add( account );
        try
        {
            OpenWriters();
            // Every account is written in full before the food and serving lists are appended to
            // their own files.
            foreach ( Account account in accounts )
                ExportAccount( account );
            if ( foodItemCheckBox.Checked )
                WriteFoodItems();
            if ( servingCheckBox.Checked )
                WriteServings();
        }
        finally
        {
            CloseWriters();
        }
    }

    /// <summary>
    /// Writers left null because their box was unchecked are skipped.
    /// </summary>
    private void CloseWriters()
    {
        foreach ( StreamWriter writer in new StreamWriter[] { summaryWriter , activityWriter , categoryWriter , allocationWriter , noteWriter , foodItemWriter , servingWriter } )
        {
            if ( writer != null )
                writer.Close();
        }
    }
}
