/// <summary>
/// A food's group. Groups are found by display name; a name not yet known makes a new group.
/// </summary>
public sealed class UnitCategory : NamedItem
{
	public UnitCategory(string name) : base(name, name)
	{
		All.Add(this);
	}

	public static NameIndexedList All = new NameIndexedList();
	public static UnitCategory Default = new UnitCategory("-");

	public static UnitCategory FromName(string name)
	{
		UnitCategory category = (UnitCategory)All.FindByName(name);
		if (category == null)
			category = new UnitCategory(name);
		return category;
	}
}
