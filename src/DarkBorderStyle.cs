/*
 * Draws a one-pixel frame with open corners in the system dark control colour.
 */
using System.Drawing;

public sealed class DarkBorderStyle:OutlineDecorator {
	public DarkBorderStyle()	: base()	{	}

	public override void DrawOutline( Graphics gr, Rectangle zone ) {
		DrawingHelper.DrawFrame( gr, zone, SystemPens.ControlDark );
	}
}
