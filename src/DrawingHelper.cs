/*
 * Static GDI+ helpers for colour scaling, raised or sunken 3D edges, open-cornered frames, rounded
 * panels, crosses and triangle arrows, and the layout of text-and-image captions. MeasureContent
 * works out a caption's bounding box. DrawContent aligns that box in a zone with AlignOffset, then
 * places the image and the text relative to each other by the caption's placement, with a
 * two-pixel gap. Line-based shapes treat Right-1 and Bottom-1 as the last pixel, so they stay
 * inside the given rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

public sealed class DrawingHelper
{
    /// <summary>
    /// Multiplies each RGB channel by fraction and clamps it to 0..255. For example, R=200 with
    /// fraction 1.5 gives 300, clamped to 255. Alpha is not carried over, so the result is always
    /// opaque.
    /// </summary>
    public static Color ScaleColor(Color color, double fraction)
    {
        int red = Math.Min( Math.Max(0, (int)(color.R * fraction)), 255);
        int green = Math.Min(Math.Max(0, (int)(color.G * fraction)), 255);
        int blue = Math.Min(Math.Max(0, (int)(color.B * fraction)), 255);
        return Color.FromArgb(red, green, blue);
    }


    /// <summary>
    /// With way false the top and left lines use ControlDark and the bottom and right lines use
    /// ControlLight, which looks sunken. With way true they use ControlLight and ControlDarkDark,
    /// which looks raised.
    /// </summary>
    public static void DrawEdge3D( Graphics gr, Rectangle rect, bool way ) {
      Pen darkPen = SystemPens.ControlDark;
      Pen lightPen = SystemPens.ControlLight;
      if( way ) {
        darkPen = SystemPens.ControlLight;
        lightPen = SystemPens.ControlDarkDark;
      }

      // draw darker left and top lines which are painted in the upper
      // left corner
      gr.DrawLine( darkPen, rect.X, rect.Y, 
        rect.X, rect.Bottom - 1 );
      gr.DrawLine( darkPen, rect.X, rect.Y, 
        rect.Right - 1, rect.Y );

      // draw lighter right and bottom lines which are painted in the
      // lower right corner
      gr.DrawLine( lightPen, rect.Right-1, rect.Bottom-1, 
        rect.X, rect.Bottom-1 );
      gr.DrawLine( lightPen, rect.Right-1, rect.Bottom-1, 
        rect.Right-1, rect.Y );
    }

    /// <summary>
    /// Uses the same four-line layout as DrawEdge3D but derives the shades from backcolor: Dark on
    /// the top and left and LightLight on the bottom and right, swapped when way is true.
    /// </summary>
    public static void DrawEdgeWithColor( Graphics gr, Rectangle rect, bool way, Color backcolor ) {
      Color darkPen = ControlPaint.Dark( backcolor );
      Color lightPen = ControlPaint.LightLight( backcolor );
      if( way ) {
        darkPen = ControlPaint.LightLight( backcolor );
        lightPen = ControlPaint.Dark( backcolor );
      }
      Pen marker1 = new Pen( darkPen );
      Pen marker2 = new Pen( lightPen );
      // draw darker left and top lines which are painted in the upper
      // left corner
      gr.DrawLine( marker1, rect.X, rect.Y, 
        rect.X, rect.Bottom - 1 );
      gr.DrawLine( marker1, rect.X, rect.Y, 
        rect.Right - 1, rect.Y );

      // draw lighter right and bottom lines which are painted in the
      // lower right corner
      gr.DrawLine( marker2, rect.Right-1, rect.Bottom-1, 
        rect.X, rect.Bottom-1 );
      gr.DrawLine( marker2, rect.Right-1, rect.Bottom-1, 
        rect.Right-1, rect.Y );
    }

    /// <summary>
    /// Skips all four corner pixels. For a 10x10 rect at (0,0), the top line runs from x=1 to x=8
    /// and the left line from y=1 to y=8.
    /// </summary>
    public static void DrawFrame( Graphics gr, Rectangle rect, Pen marker ) {
      // top and bottom lines, leaving the corners open
      gr.DrawLine( marker, rect.Left + 1, rect.Top, 
        rect.Right - 2, rect.Top );
      gr.DrawLine( marker, rect.Left + 1, rect.Bottom - 1, 
        rect.Right - 2, rect.Bottom - 1 );

      // left and right lines, leaving the corners open
      gr.DrawLine( marker, rect.Left, rect.Top + 1, 
        rect.Left, rect.Bottom - 2 );
      gr.DrawLine( marker, rect.Right - 1, rect.Top + 1, 
        rect.Right - 1, rect.Bottom - 2 );
    }

    /// <summary>
    /// Subtracts one from width and height so the path's right and bottom edges fall on the last
    /// pixel inside rect rather than one pixel outside it.
    /// </summary>
    public static void DrawRoundedPanel( Graphics gr, Pen pen, Brush brush, 
      Rectangle rect, int radius ) {
      DrawRoundedPath( gr, pen, brush, rect.X, rect.Y, 
        rect.Width - 1, rect.Height - 1, radius );
    }

    /// <summary>
    /// Builds one closed figure clockwise from the top edge, alternating straight lines and quarter
    /// arcs of the given radius. GraphicsPath joins each added segment to the previous end point,
    /// so the outline is continuous. The path is filled first and then stroked, so the pen draws
    /// over the fill; a null brush or null pen skips that step.
    /// </summary>
    public static void DrawRoundedPath( Graphics gr, Pen pen, Brush brush, 
      float x, float y, float w, float h, float radius ) {
      GraphicsPath gp = new GraphicsPath();

      gp.AddLine( x + radius, y, x + w - radius*2, y);

      gp.AddArc( x + w - (radius * 2), y, 
        radius * 2, radius * 2, 270, 90);

      gp.AddLine( x + w, y + radius, x + w, y + h - (radius * 2) );

      gp.AddArc( x + w - radius*2, y + h - radius*2, 
        radius*2, radius*2, 0, 90);

      gp.AddLine( x + w - (radius * 2), y + h, x + radius, y+h); 

      gp.AddArc( x, y + h - radius*2, radius*2, radius*2, 90, 90 );

      gp.AddLine( x, y + h - (radius * 2), x, y + radius );

      gp.AddArc( x, y, radius * 2, radius * 2, 180, 90 );

      // CloseFigure joins the last corner arc back to the start of the top line.
      gp.CloseFigure();

      if( brush != null ) {
	    	gr.FillPath( brush, gp );
	    }
	    if( pen != null ) {
	    	gr.DrawPath( pen, gp );
	    }

      // The path is created on every call and disposed here; pen and brush stay owned by the
      // caller.
      gp.Dispose();
    }

    /// <summary>
    /// Draws both diagonals from corner to corner, with end points at Right-1 and Bottom-1.
    /// </summary>
    public static void DrawCross( Graphics gr, Rectangle rect, 
      Pen pen ) {
      gr.DrawLine( pen, rect.Left, rect.Top, 
        rect.Right - 1, rect.Bottom - 1 );
      gr.DrawLine( pen, rect.Left, rect.Bottom - 1, 
        rect.Right - 1, rect.Top );
    }

    /// <summary>
    /// Builds a three-point triangle pointing in direct. It is filled with b and outlined by a
    /// one-pixel pen made from the same brush, so the outline matches the fill. The far base corner
    /// uses (Width/2)*2, which keeps the base symmetric about the tip: with Left 0 and Width 9, the
    /// Down arrow's points are (0,Top), (4,Bottom-1) and (8,Top).
    /// </summary>
    public static void DrawArrow( Graphics gr, Rectangle rect, 
      Brush b, ArrowDirection direct ) {
      // If direct matches none of the four cases, all three points stay at (0,0).
      Point[] pt = new Point[3];
      using( Pen p = new Pen( b, 1.0f ) ) {
        int zdx = 0;
        switch( direct ) {
          case ArrowDirection.Down:
            {
              pt[zdx++] = new Point( rect.Left, rect.Top );
              pt[zdx++] = new Point( rect.Left + rect.Width / 2, 
                rect.Bottom - 1 );
              pt[zdx++] = new Point( rect.Left + ( rect.Width / 2 ) * 2 , 
                rect.Top );
            }
            break;
          case ArrowDirection.Up:
            {
              pt[zdx++] = new Point( rect.Left, 
                rect.Bottom - 1 );
              pt[zdx++] = new Point( rect.Left + rect.Width / 2, 
                rect.Top );
              pt[zdx++] = new Point( rect.Left + ( rect.Width / 2 ) * 2, 
                rect.Bottom - 1 );
            }
            break;
          case ArrowDirection.Right:
            {
              pt[zdx++] = new Point( rect.Left, 
                rect.Top );
              pt[zdx++] = new Point( rect.Right - 1, 
                rect.Top + rect.Height / 2 );
              pt[zdx++] = new Point( rect.Left, 
                rect.Top + ( rect.Height / 2) * 2 );
            }
            break;
          case ArrowDirection.Left:
            {
              pt[zdx++] = new Point( rect.Right - 1, 
                rect.Top);
              pt[zdx++] = new Point( rect.Left, 
                rect.Top + rect.Height / 2);
              pt[zdx++] = new Point( rect.Right - 1, 
                rect.Top + ( rect.Height / 2) * 2 );
            }
            break;
        }
        gr.FillPolygon( b, pt );
        gr.DrawPolygon( p, pt );
      }
    }

    // returns bounding box of label according to layout
    public static Size MeasureContent( Graphics gr, Font f, 
      ChartTitle label ) {
      // The typographic format with NoWrap measures the text as a single line with no extra
      // padding. DrawContent uses the same settings so its measurements agree.
      StringFormat sf = new StringFormat( 
        StringFormat.GenericTypographic );
      sf.FormatFlags = StringFormatFlags.NoWrap;
      sf.Trimming = StringTrimming.EllipsisCharacter;
      sf.Alignment = StringAlignment.Near;
      sf.LineAlignment = StringAlignment.Near;
      SizeF size;
      // A missing text or image counts as zero size, but the two-pixel gap below is still added.
      if( label.Text != null )
        size = gr.MeasureString( label.Text, f, 0, sf );
      else
        size = new SizeF( 0, 0 );
      Size imageSize;
      if( label.Image != null )
        imageSize = label.Image.Size;
      else
        imageSize = new Size( 0, 0 );
      Size total = new Size( 0, 0 );
      // Side-by-side placements add the widths plus the gap and take the taller height. Stacked
      // placements take the wider width and add the heights plus the gap. For example, a 16x16
      // image beside text measuring 40.3x13.2 gives 16+41+2 = 59 wide by max(16,14) = 16 high. A
      // placement not listed here leaves the size at 0x0.
      switch( label.Placement ) {
        case ImagePosition.ImageLeft:
        case ImagePosition.ImageRight:
          total = new Size( imageSize.Width + (int)Math.Ceiling( size.Width ) + 2,
            Math.Max( imageSize.Height, (int)Math.Ceiling( size.Height ) ) );
          break;
        case ImagePosition.ImageTop:
        case ImagePosition.ImageBottom:
          total = new Size( Math.Max( imageSize.Width, (int)Math.Ceiling( size.Width ) ),
            imageSize.Height + (int)Math.Ceiling( size.Height ) + 2 );
          break;
      }
      return( total );
    }

    // draws a label (text and/or image) inside the zone
    // according to its alignment characteristics
    public static void DrawContent( Graphics gr, Rectangle zone,
      Font f, Brush brush, ChartTitle label ) {
      StringFormat sf = new StringFormat( 
        StringFormat.GenericTypographic );
      sf.FormatFlags = StringFormatFlags.NoWrap;
      sf.Trimming = StringTrimming.EllipsisCharacter;
      sf.Alignment = StringAlignment.Near;
      sf.LineAlignment = StringAlignment.Near;
      Size contentSize = MeasureContent( gr, f, label );  // entire bounding box
      SizeF size;
      if( label.Text != null )
        size = gr.MeasureString( label.Text, f, 0, sf );
      else
        size = new SizeF( 0, 0 );
      Size imageSize;
      if( label.Image != null )
        imageSize = label.Image.Size;
      else
        imageSize = new Size( 0, 0 );
      // The whole content block is aligned within the zone first. Each part is then aligned within
      // the block, so with Middle vertical alignment a short line of text beside a tall image is
      // centred against the image.
      int x = zone.X + AlignOffset( zone.Width, contentSize.Width, label.HorizontalAlign );
      int y = zone.Y + AlignOffset( zone.Height, contentSize.Height, label.VerticalAlign );
      switch( label.Placement ) {
        case ImagePosition.ImageLeft:
          {
            int textWidth = (int)Math.Ceiling( size.Width );
            // When the zone is narrower than the content, the text gets only the width left after
            // the image and the gap, never below zero. A 50-pixel zone with a 16-pixel image
            // leaves 32.
            if( zone.Width < contentSize.Width )
              textWidth = Math.Max(0, zone.Width - imageSize.Width - 2 );
            // The image is drawn only if the zone is wider than it, and only then does x move past
            // it and the gap; otherwise the text starts at the left of the block.
            if( label.Image != null )
              if( zone.Width > imageSize.Width ) {
                gr.DrawImage( label.Image, x,
                  y + AlignOffset( contentSize.Height, imageSize.Height, label.VerticalAlign ) );
                x = x + imageSize.Width + 2;
              }
            if( label.Text != null ) {
              if( textWidth > 0 ) {
                // The rectangle reaches the zone's right edge, and EllipsisCharacter trimming
                // shortens text that does not fit.
                gr.DrawString( label.Text, f, brush, 
                  new Rectangle (  x, y + 
                    AlignOffset( contentSize.Height, (int)Math.Ceiling( size.Height ), 
                    label.VerticalAlign ), zone.Right - x, (int)Math.Ceiling( size.Height ) ),
                  sf );
                x = x + textWidth;
              }
            }
          }
          break;
        // Image above text: the image is centred or aligned horizontally within the block, and y
        // moves down by its height plus the gap only when the image was drawn.
        case ImagePosition.ImageTop:
          if( label.Image != null )
            if( zone.Width > imageSize.Width ) {
              gr.DrawImage( label.Image, x + AlignOffset( contentSize.Width, imageSize.Width, label.HorizontalAlign ),
                y, imageSize.Width, imageSize.Height);
              y = y + imageSize.Height + 2;
            }
          if( label.Text != null )
            gr.DrawString( label.Text, f, brush, 
                  new Rectangle ( x + AlignOffset( contentSize.Width, 
                    (int)Math.Ceiling( size.Width ), label.HorizontalAlign ), y,
                    zone.Width, (int)Math.Ceiling( size.Height ) ),
                  sf);
          break;
        // Text first, then the image at x + textWidth + 2. textWidth is worked out as for
        // ImageLeft, so in a narrow zone the image sits right after the shortened text.
        case ImagePosition.ImageRight:
          {
            int textWidth = (int)Math.Ceiling( size.Width );
            if( zone.Width < contentSize.Width )
              textWidth = Math.Max(0, zone.Width - imageSize.Width - 2 );
            if( label.Text != null && textWidth > 0 )
              gr.DrawString( label.Text, f, brush,
                new Rectangle( x, y +
                  AlignOffset( contentSize.Height, (int)Math.Ceiling( size.Height ),
                  label.VerticalAlign ), textWidth, (int)Math.Ceiling( size.Height ) ),
                sf );
            if( label.Image != null && zone.Width > imageSize.Width )
              gr.DrawImage( label.Image, x + textWidth + 2,
                y + AlignOffset( contentSize.Height, imageSize.Height, label.VerticalAlign ) );
          }
          break;
        case ImagePosition.ImageBottom:
          if( label.Text != null )
            gr.DrawString( label.Text, f, brush,
                  new Rectangle ( x + AlignOffset( contentSize.Width,
                    (int)Math.Ceiling( size.Width ), label.HorizontalAlign ), y,
                    zone.Width, (int)Math.Ceiling( size.Height ) ),
                  sf );
          // y always advances by the text height plus the gap, so with no text the image starts
          // two pixels below the top of the block.
          y = y + (int)Math.Ceiling( size.Height ) + 2;
          if( label.Image != null && zone.Width > imageSize.Width )
            gr.DrawImage( label.Image, x + AlignOffset( contentSize.Width, imageSize.Width, label.HorizontalAlign ),
              y, imageSize.Width, imageSize.Height );
          break;
      }
    }

    /// <summary>
    /// Returns how far to shift inner inside outer: 0 for Near or any unlisted mode, half the spare
    /// space for Middle, and the whole difference for Far. Outer 100 and inner 30 give 35 for
    /// Middle and 70 for Far. Middle returns 0 when inner does not fit, but Far goes negative:
    /// outer 50 and inner 70 give -20.
    /// </summary>
    public static int AlignOffset( int outer, int inner, Alignment mode ) {
      int dev = 0;
      switch( mode ) {
        case Alignment.Middle:
          if( outer > inner )
            dev = ( outer - inner ) / 2;
          break;
        case Alignment.Far:
          dev = ( outer - inner ); 
          break;
        default:
          break;
      }
      return( dev );
    }
}
