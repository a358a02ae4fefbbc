/*
 * Draws a 3D edge around a zone through DrawEdge3D, raised by default or sunken when constructed
 * with false.
 */
using System.Drawing;

public sealed class ItemSource : OutlineDecorator {
  bool _Colorifier = false;

  public ItemSource() : base() { 
    _Colorifier = true;
  }
  
  public ItemSource( bool way ) : base() { 
    _Colorifier = way;
  }

  public override void DrawOutline( Graphics gr, Rectangle zone ) {
    DrawingHelper.DrawEdge3D( gr, zone, _Colorifier );
  }
}
