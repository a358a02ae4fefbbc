/// <summary>
/// A meal category; its index is its position in the document's category list.
/// </summary>
public sealed class EntryCategory : NamedItem
{
	/// <summary>
	/// The category of an entry that has none.
	/// </summary>
	public static EntryCategory None = new EntryCategory(string.Empty, string.Empty, -1);

	public EntryCategory(string key, string displayName, int index) : base(key, displayName)
	{
		SetIndex(index);
	}
}
