public partial class BaseForm
{
	#region Windows Form Designer generated code
	/// <summary>
	/// The base of the program's forms: a container for their components.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.SuspendLayout();
		// 
		// BaseForm
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(292, 266);
		this.Name = "BaseForm";
		this.ResumeLayout(false);
	}
	#endregion
}
