using System.Drawing;

//A sealed class whose few instances are the keys of the style attributes,
//each one carrying the default value of its attribute
public sealed class StyleKey{

	/// <summary>
	/// Only the static fields below create instances, so keys compare by reference in a style's
	/// table.
	/// </summary>
	private StyleKey(object o){
		data=o;
	}

	/// <summary>
	/// The constructor stores each default, but Style.GetValue never falls back to it; Value() has
	/// to be read explicitly.
	/// </summary>
	public static StyleKey FontKey=new StyleKey(new Font(FontFamily.GenericSansSerif,10,FontStyle.Regular));
	public static StyleKey ForeBrushKey=new StyleKey(Brushes.Black);
	public static StyleKey BackBrushKey=new StyleKey(Brushes.White);
	public static StyleKey AlignmentKey=new StyleKey(Alignment2.CENTER);
	public static StyleKey LineAlignmentKey=new StyleKey(Alignment2.LEFT);
	public static StyleKey LevelKey=new StyleKey(0);
	public static StyleKey IndentKey=new StyleKey(1);
	public static StyleKey SpacingKey=new StyleKey(1);

	private object data;

	//Access our internal object
	public object Value(){return data;}

}
