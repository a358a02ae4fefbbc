/*
 * A plain 300 by 300 window whose title comes from a resource string; its one component container
 * is created in InitializeComponent and disposed only on the managed dispose path.
 */
using System.ComponentModel;
using System.Windows.Forms;

#region BlankForm

public sealed class BlankForm : Form
{
	#region Components

	private System.ComponentModel.Container components = null;

	#endregion

	#region Constructor

	public BlankForm()
	{
		InitializeComponent();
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
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing_);
	}

	#endregion

	#region Initialize

	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		Size = new System.Drawing.Size(300, 300);
		Text = Resources2.ResolveString(475947277);
	}

	#endregion
}
#endregion
