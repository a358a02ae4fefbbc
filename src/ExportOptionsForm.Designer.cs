using System;
using System.Windows.Forms;

/// <summary>
/// The designer half of the export options: the folder and file name, and whether all days or
/// those from a date on are meant.
/// </summary>
public partial class ExportOptionsForm
{
	#region Windows Form Designer generated code
	private void InitializeComponent()
	{
		this.folderBrowserDialog = new FolderBrowserDialog();
		this.dateTimePicker = new DateTimePicker();
		this.groupBox = new GroupBox();
		this.folderTextBox = new TextBox();
		this.fileTextBox = new TextBox();
		this.allRadioButton = new RadioButton();
		this.fromDateRadioButton = new RadioButton();
		this.folderLabel = new Label();
		this.fileLabel = new Label();
		this.groupBox.SuspendLayout();
		this.SuspendLayout();
		// 
		// okButton
		// 
		this.okButton.Click += new EventHandler(this.okButton_Click);
		// 
		// folderLabel
		// 
		this.folderLabel.Location = new System.Drawing.Point(8, 12);
		this.folderLabel.Name = "folderLabel";
		this.folderLabel.Size = new System.Drawing.Size(64, 16);
		this.folderLabel.Text = "Folder:";
		// 
		// folderTextBox
		// 
		this.folderTextBox.Location = new System.Drawing.Point(72, 10);
		this.folderTextBox.Name = "folderTextBox";
		this.folderTextBox.Size = new System.Drawing.Size(212, 20);
		this.folderTextBox.TabIndex = 0;
		// 
		// fileLabel
		// 
		this.fileLabel.Location = new System.Drawing.Point(8, 40);
		this.fileLabel.Name = "fileLabel";
		this.fileLabel.Size = new System.Drawing.Size(64, 16);
		this.fileLabel.Text = "File:";
		// 
		// fileTextBox
		// 
		this.fileTextBox.Location = new System.Drawing.Point(72, 38);
		this.fileTextBox.Name = "fileTextBox";
		this.fileTextBox.Size = new System.Drawing.Size(212, 20);
		this.fileTextBox.TabIndex = 1;
		// 
		// groupBox
		// 
		this.groupBox.Controls.Add(this.allRadioButton);
		this.groupBox.Controls.Add(this.fromDateRadioButton);
		this.groupBox.Controls.Add(this.dateTimePicker);
		this.groupBox.Location = new System.Drawing.Point(8, 68);
		this.groupBox.Name = "groupBox";
		this.groupBox.Size = new System.Drawing.Size(276, 80);
		this.groupBox.TabIndex = 2;
		this.groupBox.TabStop = false;
		this.groupBox.Text = "Days";
		// 
		// allRadioButton
		// 
		this.allRadioButton.Location = new System.Drawing.Point(16, 20);
		this.allRadioButton.Name = "allRadioButton";
		this.allRadioButton.Size = new System.Drawing.Size(120, 16);
		this.allRadioButton.TabIndex = 0;
		this.allRadioButton.Text = "All days";
		// 
		// fromDateRadioButton
		// 
		this.fromDateRadioButton.Location = new System.Drawing.Point(16, 46);
		this.fromDateRadioButton.Name = "fromDateRadioButton";
		this.fromDateRadioButton.Size = new System.Drawing.Size(72, 16);
		this.fromDateRadioButton.TabIndex = 1;
		this.fromDateRadioButton.Text = "From";
		// 
		// dateTimePicker
		// 
		this.dateTimePicker.Format = DateTimePickerFormat.Short;
		this.dateTimePicker.Location = new System.Drawing.Point(96, 44);
		this.dateTimePicker.Name = "dateTimePicker";
		this.dateTimePicker.Size = new System.Drawing.Size(120, 20);
		this.dateTimePicker.TabIndex = 2;
		// 
		// ExportOptionsForm
		// 
		this.ClientSize = new System.Drawing.Size(292, 200);
		this.Controls.Add(this.groupBox);
		this.Controls.Add(this.fileTextBox);
		this.Controls.Add(this.fileLabel);
		this.Controls.Add(this.folderTextBox);
		this.Controls.Add(this.folderLabel);
		this.Name = "ExportOptionsForm";
		this.Text = "Export Options";
		this.groupBox.ResumeLayout(false);
		this.ResumeLayout(false);
	}
	#endregion
}
