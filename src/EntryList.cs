using System;
using System.Collections;

/// <summary>
/// A person's days, kept in date order; a day is found by its position or by its date.
/// </summary>
public sealed class EntryList : IEnumerable
{
	private ArrayList days;

	public EntryList()
	{
		days = new ArrayList();
	}

	public int Count()
	{
		return days.Count;
	}

	public DayRecord ItemAt(int index)
	{
		return (DayRecord)days[index];
	}

	public IEnumerator GetEnumerator()
	{
		return days.GetEnumerator();
	}

	/// <summary>
	/// The position of the day with the given date (the time is ignored), or -1.
	/// </summary>
	public int IndexOf(DateTime date)
	{
		for (int i = 0; i < days.Count; i++)
		{
			if (ItemAt(i).GetDate().Date == date.Date)
				return i;
		}
		return -1;
	}

	public DayRecord Find(DateTime date)
	{
		int index = IndexOf(date);
		if (index == -1)
			return null;
		return ItemAt(index);
	}

	/// <summary>
	/// Inserts the day after every day whose date is not later than its own.
	/// </summary>
	public void Add(DayRecord day)
	{
		int index = days.Count;
		while (index > 0 && ItemAt(index - 1).GetDate().Date > day.GetDate().Date)
			index--;
		days.Insert(index, day);
	}

	public void Remove(DayRecord day)
	{
		days.Remove(day);
	}
}
