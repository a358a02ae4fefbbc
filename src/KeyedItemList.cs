/*
 * Keeps item groups in a SortedList keyed by their labels and ordered by its own Compare, so
 * enumeration yields the groups in label order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

public sealed class KeyedItemList : System.Collections.IComparer, System.Collections.IEnumerable
{
	SortedList _map;

	public KeyedItemList()
	{
		_map = new SortedList(this);
	}

	public int Count()
	{
		return _map.Count;
	}

	public void ClearItems()
	{
		_map.Clear();
	}

	public IEnumerator GetEnumerator()
	{
		return _map.Values.GetEnumerator();
	}

	public ItemGroup GetByKey(string caption)
	{
		return (ItemGroup) _map[caption];
	}

	public int IndexOfKey(string caption)
	{
		return _map.IndexOfKey(caption);
	}

	public ItemGroup GetByIndex(int index)
	{
		return (ItemGroup) _map.GetByIndex(index);
	}

	public void AddItem(ItemGroup info)
	{
		// SortedList.Add throws when a group with the same label is already stored; GetByKey
		// returns null for a label that is not stored.
		_map.Add(info.GetLabel(), info);
	}

	public void RemoveItem(ItemGroup info)
	{
		_map.Remove(info.GetLabel());
	}

	#region IComparer Members

	/// <summary>
	/// Keys are compared with string.CompareTo, which is culture-sensitive, and the casts mean only
	/// string keys can be stored.
	/// </summary>
	public int Compare(object a, object b)
	{
		string strA = (string) a;
		string strB = (string) b;

		return strA.CompareTo(strB);
	}

	#endregion
}
