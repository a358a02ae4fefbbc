/*
 * Dialog with a single-line lookup box beside a label. OK only sets the dialog result; callers
 * then read the box's state through GetPathValue. The designer setup clears the box's border.
 * InitializeForm then gives it an inset border and hides the lookup list's other item, so it must
 * run after InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

#region FolderPickerDialog

public sealed class FolderPickerDialog : HelpEnabledForm
{
	#region Variables

	private LookupBox dvdivX;
	private System.Windows.Forms.Label dvdixX;
	private FolderBrowserDialog dvdiyX;
	
	#endregion
	
	#region Components
	
	private System.ComponentModel.IContainer dvdizX = null;

	#endregion

	#region Constructor

	public FolderPickerDialog()
		: base()
	{
		//
		// Required for WindowsForm.Designer support
		//
		InitializeComponent();
		InitializeForm();
	}

	#endregion

	#region Override methods

	/// <summary>
	/// Clean up work resources
	/// </summary>
	protected override void Dispose(bool disposing_)
	{
		if(disposing_)
		{
			if(dvdizX != null)
			{
				dvdizX.Dispose();
			}
		}
		base.Dispose(disposing_);
	}
	
	#endregion
	
	#region Initialize

	/// <summary>
	/// Required for WindowsForm.Designer
	/// </summary>
	private void InitializeComponent()
	{
		dvdivX = new LookupBox();
		dvdixX = new System.Windows.Forms.Label();
		dvdiyX = new FolderBrowserDialog();
		SuspendLayout();
		// 
		// okButton
		// 
		okButton.Location = new System.Drawing.Point(134, 8);
		okButton.Name = Resources2.ResolveString(475929745);
		// 
		// dvdivX
		// 
		dvdivX.SetSingleLine(true);
		dvdivX.SetBorder(null);
		dvdivX.Location = new System.Drawing.Point(72, 16);
		dvdivX.Name = Resources2.ResolveString(475953465);
		dvdivX.Size = new System.Drawing.Size(288, 17);
		dvdivX.TabIndex = 0;
		dvdivX.TabStop = false;
		// 
		// dvdixX
		// 
		dvdixX.AutoSize = true;
		dvdixX.Location = new System.Drawing.Point(10, 16);
		dvdixX.Name = Resources2.ResolveString(475953511);
		dvdixX.Size = new System.Drawing.Size(33, 16);
		dvdixX.TabIndex = 102;
		dvdixX.Text = Resources2.ResolveString(475952044);
		// 
		// FolderPickerDialog
		// 
		AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		ClientSize = new System.Drawing.Size(370, 95);
		Controls.Add(dvdixX);
		Controls.Add(dvdivX);
		helpProvider.SetHelpKeyword(this, Resources2.ResolveString(475951582));
		helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
		Name = Resources2.ResolveString(475951609);
		helpProvider.SetShowHelp(this, true);
		Text = Resources2.ResolveString(475951504);
		AddOkClickedHandler(new System.EventHandler(okButton_Click));
		Controls.SetChildIndex(dvdivX, 0);
		Controls.SetChildIndex(dvdixX, 0);
		ResumeLayout(false);
	}
	
	#endregion
	
	#region Event handlers

	private void okButton_Click(object sender, EventArgs e)
	{
		// Setting DialogResult closes the modal dialog; the value is read afterwards through
		// GetPathValue.
		DialogResult= System.Windows.Forms.DialogResult.OK;
	}
	
	#endregion

	#region Properties

	public FoodItem GetPathValue()
	{
		return dvdivX.GetState();
	}
	
	#endregion

	#region Private methods

	private void InitializeForm()
	{
		dvdivX.SetBorder(new BorderRenderer(ButtonBorderStyle.Inset));
		dvdivX.GetLookupList().SetOtherItemShown(false);
	}
	
	#endregion
}
#endregion
