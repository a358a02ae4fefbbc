/*
 * Holds a caption's text, its optional image, both alignments and the image placement as public
 * fields, so the getters and setters and direct field access are interchangeable. Every shorter
 * constructor chains to the four-argument one, so an omitted alignment becomes Middle and
 * placement always starts as ImageLeft.
 */
using System.Drawing;

public sealed class ChartTitle {
  public string Text;
  public Image Image;
  public Alignment VerticalAlign;
  public Alignment HorizontalAlign;
  public ImagePosition Placement;


  public ChartTitle( string txt, Image img, Alignment vert, Alignment hor ) {
    Text = txt;
    Image = img;
    VerticalAlign = vert;
    HorizontalAlign = hor;
    Placement = ImagePosition.ImageLeft;
  }

  public ChartTitle( string txt, Image img ) : this( txt, img, 
    Alignment.Middle, Alignment.Middle ) { }

  /// <summary>
  /// Either text or image may be null, and DrawingHelper measures a missing part as zero size.
  /// </summary>
  public ChartTitle ( string txt) : this( txt, null, 
    Alignment.Middle, Alignment.Middle ) { }

  public ChartTitle( Image img ) : this( null, img, 
    Alignment.Middle, Alignment.Middle ) { }

  public string GetText() {
    return( Text );
  }

  public void SetText( string val ) {
    Text = val;
  }

  public Image GetImage() {
    return( Image );
  }

  public void SetImage( Image val ) {
    Image = val;
  }

  public ImagePosition GetPlacement() {
    return( Placement );
  }

  public void SetPlacement( ImagePosition val ) {
    Placement = val;
  }
}
