using System;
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
		// Runs after InitializeComponent because it fills controls that must already exist.
		InitializeValues();
	}

	/// <summary>
	/// Releases the folder browser and other designer components when the form is disposed
	/// explicitly.
	/// </summary>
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
}
