#region NamedValue
/// <summary>Pairs a display text with a value.</summary>
public sealed class NamedValue
{
	/// <summary>
	/// Text returned by ToString, so a list item holding this pair as its data paints this text.
	/// </summary>
	private string PageText;
	private object PageObject;
	public NamedValue(string text, object obj)
	{
		PageText = text;
		PageObject = obj;
	}
	public string GetText() { return PageText; }
	public void SetText(string value) { PageText = value; }
	/// <summary>
	/// The value is held as given and never read by ToString.
	/// </summary>
	public object GetValue() { return PageObject; }
	public void SetValue(object value) { PageObject = value; }
	public override string ToString()
	{
		return PageText;
	}
}
#endregion
