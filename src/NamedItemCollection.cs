/*
 * Stores food items by id and, once BuildIndex has run, also by trimmed upper-case name in sorted
 * order. Before that, FindByName returns null and enumeration follows the hashtable's order.
 * Afterwards, AddItem updates both indexes and enumeration runs by name.
 */
using System;
using System.Collections;

[System.Reflection.DefaultMember("Item")]
public sealed class NamedItemCollection : IEnumerable
{
	private SortedList _mealsByName;
	private Hashtable _meals;
	private bool _isSorted;

	public NamedItemCollection()
	{
		_mealsByName = new SortedList();
		_meals = new Hashtable();
		_isSorted = false;
	}
        
	public void BuildIndex()
	{
		if (!_isSorted)
		{
			foreach (FoodItem meal in _meals.Values)
			{
				// Names that differ only by case or surrounding spaces, such as " Rice" and
				// "RICE", share one key, so SortedList.Add throws on the second.
				_mealsByName.Add(meal.GetName().Trim().ToUpper(), meal);
			}
			_isSorted = true;
		}
	}

	public int Count()
	{
		return _meals.Count;
	}

	public void ClearAll()
	{
		_mealsByName.Clear();
		_meals.Clear();
	}

	public IEnumerator GetEnumerator()
	{
		if (_isSorted) return _mealsByName.Values.GetEnumerator();
		return _meals.Values.GetEnumerator();
	}

	public FoodItem FindById(int i)
	{
		return (FoodItem)_meals[i];
	}

	public FoodItem FindByName(string name)
	{
		return (FoodItem)_mealsByName[name.Trim().ToUpper()];
	}
		
	public void AddItem(FoodItem meal)
	{
		if (_isSorted) _mealsByName.Add(meal.GetName().Trim().ToUpper(), meal);
		_meals.Add(meal.GetId(), meal);
	}
	
	public void RemoveItem(FoodItem meal)
	{
		_mealsByName.Remove(meal.GetName().Trim().ToUpper());
		_meals.Remove(meal.GetId());
	}
}
