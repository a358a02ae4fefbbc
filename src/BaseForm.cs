/*
 * A plain Windows Forms base form that builds its designer components and disposes of them with
 * the form.
 */
using System.ComponentModel;
using System.Windows.Forms;

public partial class BaseForm : System.Windows.Forms.Form
{
	private System.ComponentModel.Container components = null;

	public BaseForm()
	{
		//
		// Erforderlich für die Windows Form-Designerunterstützung
		//
		InitializeComponent();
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
