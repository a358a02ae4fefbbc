/*
 * Draws a control's outline in the system control colour using a Windows Forms border style that
 * can be changed after construction, and reserves a two-pixel inset on every side.
 */
using System.Drawing;
using System.Windows.Forms;

public sealed class BorderRenderer:OutlineDecorator
{
  // Fields
  private ButtonBorderStyle _Border = ButtonBorderStyle.None;

	// <summary>
	// Constructor
	// </summary>
	public BorderRenderer( ButtonBorderStyle bdr ) {
    padding = new Insets( 2, 2, 2, 2 );
    _Border = bdr;
  }

  public ButtonBorderStyle GetBorderStyle() {
    return( _Border );
  }

  public void SetBorderStyle( ButtonBorderStyle val ) {
    _Border = val;
  }

  // Public methods
  public override void DrawOutline( Graphics gr, Rectangle zone ) {
    // With ButtonBorderStyle.None, the constructor's usual argument, nothing is drawn, but the
    // padding still applies.
    ControlPaint.DrawBorder( gr, zone, SystemColors.Control, _Border );
  }
}
