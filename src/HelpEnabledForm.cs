/*
 * Form base that adds OK, Cancel, Apply and Help buttons in panels below a content panel, with a
 * help provider.
 */
using System;

public partial class HelpEnabledForm : BaseForm
{
	private EventHandler okClick;

	private EventHandler cancelClick;

	private EventHandler applyClick;

	private EventHandler helpClick;

	private System.Windows.Forms.Panel buttonPanel;

	protected System.Windows.Forms.Button okButton;

	private System.Windows.Forms.Panel contentPanel;

	private System.Windows.Forms.Button cancelButton;

	private System.Windows.Forms.Panel bottomPanel;

	private System.Windows.Forms.Button applyButton;

	private System.Windows.Forms.Button helpButton;

	protected System.Windows.Forms.HelpProvider helpProvider;

	private System.ComponentModel.IContainer components = null;

	public HelpEnabledForm()
	{
		//
		// Erforderlich für die Windows Form-Designerunterstützung
		//
		InitializeComponent();
		// The help file path is built by plain string concatenation of the startup folder and a
		// resolved resource string, not by Path.Combine.
		helpProvider.HelpNamespace = System.Windows.Forms.Application.StartupPath + Resources2.ResolveString(475929632);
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
}
