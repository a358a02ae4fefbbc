using System;
using System.Windows.Forms;

/// <summary>
/// The designer half of the dialogs' base: the button row at the bottom (Delete on the left; OK,
/// Cancel and Help on the right, the place that the dialogs give OK) and the help provider.
/// OK closes the dialog with OK unless a handler is added, which then decides; Delete is hidden
/// until a dialog shows it.
/// </summary>
public partial class HelpEnabledForm
{
	#region Windows Form Designer generated code
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.buttonPanel = new Panel();
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.applyButton = new Button();
		this.helpButton = new Button();
		this.helpProvider = new HelpProvider();
		this.buttonPanel.SuspendLayout();
		this.SuspendLayout();
		// 
		// buttonPanel
		// 
		this.buttonPanel.Controls.Add(this.applyButton);
		this.buttonPanel.Controls.Add(this.okButton);
		this.buttonPanel.Controls.Add(this.cancelButton);
		this.buttonPanel.Controls.Add(this.helpButton);
		this.buttonPanel.Dock = DockStyle.Bottom;
		this.buttonPanel.Location = new System.Drawing.Point(0, 226);
		this.buttonPanel.Name = "buttonPanel";
		this.buttonPanel.Size = new System.Drawing.Size(292, 40);
		this.buttonPanel.TabIndex = 100;
		// 
		// applyButton
		// 
		this.applyButton.Location = new System.Drawing.Point(8, 8);
		this.applyButton.Name = "applyButton";
		this.applyButton.Size = new System.Drawing.Size(75, 23);
		this.applyButton.TabIndex = 3;
		this.applyButton.Text = "&Delete";
		this.applyButton.Visible = false;
		this.applyButton.Click += new EventHandler(this.OnApplyButtonClick);
		// 
		// okButton
		// 
		this.okButton.Location = new System.Drawing.Point(56, 8);
		this.okButton.Name = "okButton";
		this.okButton.Size = new System.Drawing.Size(75, 23);
		this.okButton.TabIndex = 0;
		this.okButton.Text = "OK";
		this.okButton.Click += new EventHandler(this.OnOkButtonClick);
		// 
		// cancelButton
		// 
		this.cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new System.Drawing.Point(136, 8);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new System.Drawing.Size(75, 23);
		this.cancelButton.TabIndex = 1;
		this.cancelButton.Text = "Cancel";
		// 
		// helpButton
		// 
		this.helpButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.helpButton.Location = new System.Drawing.Point(216, 8);
		this.helpButton.Name = "helpButton";
		this.helpButton.Size = new System.Drawing.Size(75, 23);
		this.helpButton.TabIndex = 2;
		this.helpButton.Text = "&Help";
		this.helpButton.Click += new EventHandler(this.OnHelpButtonClick);
		// 
		// HelpEnabledForm
		// 
		this.AcceptButton = this.okButton;
		this.CancelButton = this.cancelButton;
		this.Controls.Add(this.buttonPanel);
		this.FormBorderStyle = FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "HelpEnabledForm";
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.CenterScreen;
		this.buttonPanel.ResumeLayout(false);
		this.ResumeLayout(false);
	}
	#endregion

	public void AddOkClickedHandler(EventHandler handler)
	{
		okClick += handler;
	}

	public void AddDeleteClickedHandler(EventHandler handler)
	{
		applyClick += handler;
	}

	public Button GetCancelButton()
	{
		return cancelButton;
	}

	public Button GetDeleteButton()
	{
		return applyButton;
	}

	public Button GetHelpButton()
	{
		return helpButton;
	}

	private void OnOkButtonClick(object sender, EventArgs e)
	{
		if (okClick != null) okClick(this, e);
		else DialogResult = DialogResult.OK;
	}

	private void OnApplyButtonClick(object sender, EventArgs e)
	{
		if (applyClick != null) applyClick(this, e);
	}

	private void OnHelpButtonClick(object sender, EventArgs e)
	{
		Help.ShowHelp(this, helpProvider.HelpNamespace, helpProvider.GetHelpNavigator(this), helpProvider.GetHelpKeyword(this));
	}
}
