using System;
using System.Collections;

/// <summary>
/// A selection of exercise lines.
/// </summary>
public sealed class ItemSequence : IEnumerable
{
	private ArrayList items;

	public ItemSequence()
	{
		items = new ArrayList();
	}

	public void Add(IndexedItem item)
	{
		items.Add(item);
	}

	public void Remove(IndexedItem item)
	{
		items.Remove(item);
	}

	public int GetCount()
	{
		return items.Count;
	}

	public IndexedItem GetAt(int index)
	{
		return (IndexedItem)items[index];
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}
}

/// <summary>
/// An exercise line and its position in the day.
/// </summary>
public sealed class IndexedItem
{
	private CellFormat format;
	private int index;

	public IndexedItem(CellFormat format, int index)
	{
		this.format = format;
		this.index = index;
	}

	public CellFormat GetFormat()
	{
		return format;
	}

	public int GetIndex()
	{
		return index;
	}
}
