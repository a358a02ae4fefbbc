/// <summary>
/// Base for an item with a key, a display name that ToString returns, and an index that
/// NameIndexedList.Add sets to the item's list position.
/// </summary>
public class NamedItem
{
	private int index;
	private string key;
	private string displayName;
	protected NamedItem(string key, string displayName)
	{
		this.key = key;
		this.displayName = displayName;
	}
	public int GetIndex()
	{
		return index;
	}
	public void SetIndex(int value)
	{
		index = value;
	}
	public string GetDisplayName()
	{
		return displayName;
	}
	public void SetDisplayName(string value)
	{
		displayName = value;
	}
	public string GetKey()
	{
		return key;
	}
	public void SetKey(string value)
	{
		key = value;
	}
	public override string ToString()
	{
		return displayName;
	}
}
