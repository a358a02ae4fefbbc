/*
 * Dialog for export settings: target folder, file name, and whether to export everything or only
 * from a chosen date. Values are loaded from the diary profile when the dialog is built and
 * written back to the profile when OK is clicked, with the date kept as invariant yyyy-MM-dd text.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

public sealed partial class ExportOptionsForm : HelpEnabledForm
{
	private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;

	private DateTimePicker dateTimePicker;

	private GroupBox groupBox;

	private TextBox folderTextBox;

	private TextBox fileTextBox;

	private RadioButton allRadioButton;

	private RadioButton fromDateRadioButton;

	private Label folderLabel;

	private Label fileLabel;

	private DateTime selectedDate;

	private System.ComponentModel.IContainer components = null;

	public ExportOptionsForm()
	{
		InitializeComponent();
		InitializeValues();
	}

	protected override void Dispose( bool disposing )
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	/// <summary>
	/// Fills the controls from the options kept in the profile; a from-date not yet kept is today.
	/// </summary>
	private void InitializeValues()
	{
		DiaryProfile profile = DiaryDocumentManager.GetProfile();
		folderTextBox.Text = profile.GetString( ChangeKind.ExportFolder );
		fileTextBox.Text = profile.GetString( ChangeKind.ExportFile );
		allRadioButton.Checked = profile.GetBool( ChangeKind.ExportAll );
		fromDateRadioButton.Checked = !allRadioButton.Checked;
		string fromDate = profile.GetString( ChangeKind.ExportFromDate );
		// Parsing with the invariant culture matches the yyyy-MM-dd text that okButton_Click
		// writes, whatever the user's locale.
		selectedDate = fromDate.Length == 0 ? DateTime.Today : DateTime.Parse( fromDate, CultureInfo.InvariantCulture );
		dateTimePicker.Value = selectedDate;
	}

	/// <summary>
	/// Keeps the options in the profile; the base then closes the dialog with OK.
	/// </summary>
	private void okButton_Click( object sender, EventArgs e )
	{
		DiaryProfile profile = DiaryDocumentManager.GetProfile();
		// Date drops the time of day, so only the calendar day is stored.
		selectedDate = dateTimePicker.Value.Date;
		profile.SetValue( ChangeKind.ExportFolder, folderTextBox.Text );
		profile.SetValue( ChangeKind.ExportFile, fileTextBox.Text );
		profile.SetValue( ChangeKind.ExportAll, allRadioButton.Checked );
		profile.SetValue( ChangeKind.ExportFromDate, selectedDate.ToString( "yyyy-MM-dd", CultureInfo.InvariantCulture ) );
	}
}
