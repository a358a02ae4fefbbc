using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The window shown while the main window is built; the main window hides it once the start-up
/// diary is open.
/// </summary>
public sealed class SplashScreen : Form
{
	public SplashScreen()
	{
		Label title = new Label();
		title.Dock = DockStyle.Fill;
		title.TextAlign = ContentAlignment.MiddleCenter;
		title.Font = new Font("Verdana", 16F);
		title.Text = "Diet Organizer";
		Controls.Add(title);
		FormBorderStyle = FormBorderStyle.FixedSingle;
		ControlBox = false;
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.Manual;
		ClientSize = new Size(320, 160);
	}

	public void HideSplashScreen()
	{
		Hide();
		Close();
	}
}
