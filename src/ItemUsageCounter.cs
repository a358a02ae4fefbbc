/*
 * Keeps a use count per item id in a Hashtable, where an id is present only while its count is at
 * least one. Enumeration turns the counted ids into food items of the active document.
 */
using System;
using System.Collections;

public sealed class ItemUsageCounter : System.Collections.IEnumerable
{
	Hashtable _map;

	public ItemUsageCounter()
	{
		_map = new Hashtable();
	}

	public int CountItems()
	{
		return _map.Count;
	}

	public void ClearAll()
	{
		_map.Clear();
	}

	#region IEnumerable Members

	public IEnumerator GetEnumerator()
	{
		// Ids are resolved against the active document at call time. Ids with no matching item are
		// skipped, so this may yield fewer items than CountItems reports.
		NamedItemCollection items = DiaryDocumentManager.GetActiveDocument().GetFoodItems();
		ArrayList list = new ArrayList();
		
		foreach (int id in _map.Keys)
		{
			FoodItem item = items.FindById(id);
			if (item != null)
				list.Add(item);
		}
		
		return list.GetEnumerator();
	}

	#endregion

	public int GetCount(int id)
	{
		object obj = _map[id];
		// An id that was never counted, or was decremented back out, reads as 0.
		return obj != null ? (int) obj : 0;
	}

	public void Increment(int id)
	{
		// The id returned by Empty.GetId() is never counted, in either direction.
		if (id == FoodItem.Empty.GetId())
			return;

		int level = 0;
		object obj = _map[id];
		if (obj != null)
		{
			level = (int) obj + 1;
			_map[id] = level;
		}
		else
		{
			level = 1;
			_map[id] = level;
		}
	}

	public void Decrement(int id)
	{
		if (id == FoodItem.Empty.GetId())
			return;
		
		int level = 0;
		object obj = _map[id];
		if (obj != null)
		{
			level = (int) obj - 1;
			// For example, a count of 1 drops to 0 and the key is removed rather than kept at
			// zero. An absent id is left absent.
			if (level == 0)
				_map.Remove(id);
			else
				_map[id] = level;
		}
	}
}
