/*
 * Stores named style attributes in a Hashtable keyed by StyleKey instances and resolves missing
 * ones through a chain of parent styles. Each attribute has a getter and setter overload pair over
 * GetValue and SetValue.
 */
using System.Collections;
using System.Drawing;

//named set of style attributes, unset ones are taken from the parent style
public sealed class Style{
	private string name;
	private Style parent;
	private Hashtable values;

	public Style(string name,Style parent){
		this.name=name;
		this.parent=parent;
		values=new Hashtable();
	}

	//looks the attribute up here, then in the parents
	public object GetValue(StyleKey key){
		object o=null;
		// The Hashtable indexer yields null for a missing key, so a stored null also falls through
		// to the parent.
		o=values[key];
		if(o==null&&parent!=null)
			o=parent.GetValue(key);
		return o;
	}

	public void SetValue(StyleKey key,object o){
		// Remove is a no-op for an absent key, so this pair replaces or inserts without Add
		// throwing on a duplicate.
		values.Remove(key);
		values.Add(key,o);
	}

	public string Name(){return name;}
	public void Name(string n){name=n;}

	public System.Drawing.Font Font(){return (System.Drawing.Font)GetValue(StyleKey.FontKey);}
	public void Font(System.Drawing.Font f){SetValue(StyleKey.FontKey,f);}

	public Brush ForeBrush(){return (Brush)GetValue(StyleKey.ForeBrushKey);}
	public void ForeBrush(Brush b){SetValue(StyleKey.ForeBrushKey,b);}

	public Brush BackBrush(){return (Brush)GetValue(StyleKey.BackBrushKey);}
	public void BackBrush(Brush b){SetValue(StyleKey.BackBrushKey,b);}

	public Alignment2 Alignment(){return (Alignment2)GetValue(StyleKey.AlignmentKey);}
	public void Alignment(Alignment2 a){SetValue(StyleKey.AlignmentKey,a);}

	public Alignment2 LineAlignment(){return (Alignment2)GetValue(StyleKey.LineAlignmentKey);}
	public void LineAlignment(Alignment2 a){SetValue(StyleKey.LineAlignmentKey,a);}

	/// <summary>
	/// Unboxing null to int throws, so this needs LevelKey set somewhere in the chain.
	/// </summary>
	public int Level(){return (int)GetValue(StyleKey.LevelKey);}
	public void Level(int l){SetValue(StyleKey.LevelKey,l);}

	/// <summary>
	/// Reads the same LevelKey as Level and has no setter of its own.
	/// </summary>
	public int Level2(){return (int)GetValue(StyleKey.LevelKey);}

	public int Indent(){return (int)GetValue(StyleKey.IndentKey);}
	public void Indent(int i){SetValue(StyleKey.IndentKey,i);}

	public int Spacing(){return (int)GetValue(StyleKey.SpacingKey);}
	public void Spacing(int s){SetValue(StyleKey.SpacingKey,s);}
}
