using System.Drawing;

/// <summary>
/// Draws the frame of a BorderedControl and tells the room the frame takes up.
/// </summary>
public interface IBorderRenderer
{
	void DrawOutline(Graphics g, Rectangle bounds);

	Insets Padding();
}
