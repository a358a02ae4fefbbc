/// <summary>
/// The period a chart or report sums its days over: a day, a week or a month.
/// </summary>
public sealed class ItemType : NamedItem
{
	public ItemType(string key, string displayName) : base(key, displayName)
	{
		Registry.Add(this);
	}

	public static NameIndexedList Registry = new NameIndexedList();
	public static ItemType Day = new ItemType("day", "Day");
	public static ItemType WeekRange = new ItemType("week", "Week");
	public static ItemType MonthRange = new ItemType("month", "Month");

	public static ItemType FromCode(string code)
	{
		return (ItemType)Registry.FindByKey(code);
	}
}
