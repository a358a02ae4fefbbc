using System;
using System.Collections;

/// <summary>
/// Exercise routines sorted by name; the exercise twin of KeyedItemList.
/// </summary>
public sealed class RoutineCollection : IEnumerable
{
	private SortedList routines;

	public RoutineCollection()
	{
		routines = new SortedList();
	}

	public int Count()
	{
		return routines.Count;
	}

	public void Clear()
	{
		routines.Clear();
	}

	public IEnumerator GetEnumerator()
	{
		return routines.Values.GetEnumerator();
	}

	public MealPlan GetByName(string name)
	{
		return (MealPlan)routines[name];
	}

	/// <summary>
	/// Names must be unique; a second routine with the same name throws from SortedList.
	/// </summary>
	public void Add(MealPlan routine)
	{
		routines.Add(routine.Name(), routine);
	}

	public void Remove(MealPlan routine)
	{
		routines.Remove(routine.Name());
	}
}
