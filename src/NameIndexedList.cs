/*
 * Holds named items in insertion order, with case-insensitive lookup by key and by display name
 * through upper-cased Hashtable keys.
 */
using System;
using System.Collections;

public sealed class NameIndexedList : System.Collections.IEnumerable
{
	private System.Collections.ArrayList items;
	private System.Collections.Hashtable byName;
	private System.Collections.Hashtable byKey;
	public NameIndexedList()
	{
		items = new System.Collections.ArrayList();
		byKey = new System.Collections.Hashtable();
		byName = new System.Collections.Hashtable();
	}
	public int GetCount()
	{
		return items.Count;
	}
	public System.Collections.IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}
	public NamedItem GetAt(int index)
	{
		return ((NamedItem)items[index]);
	}
	public NamedItem FindByName(string name)
	{
		return ((NamedItem)byName[name.ToUpper()]);
	}
	public NamedItem FindByKey(string key)
	{
		return ((NamedItem)byKey[key.ToUpper()]);
	}
	public void Add(NamedItem item)
	{
		// The index is the item's list position at insertion, and Remove does not renumber later
		// items. Hashtable.Add throws if the upper-cased key or name is already present, and
		// renaming an item after Add leaves lookups on the old strings.
		item.SetIndex(items.Count);
		items.Add(item);
		byKey.Add(item.GetKey().ToUpper(), item);
		byName.Add(item.GetDisplayName().ToUpper(), item);
	}
	public void Remove(NamedItem item)
	{
		items.Remove(item);
		byKey.Remove(item.GetKey().ToUpper());
		byName.Remove(item.GetDisplayName().ToUpper());
	}
}
