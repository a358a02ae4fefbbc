using System;
using System.Collections;

/// <summary>
/// A selection of food entry rows.
/// </summary>
public sealed class ActivityItem : IEnumerable
{
	private ArrayList rows;

	public ActivityItem()
	{
		rows = new ArrayList();
	}

	public void Add(SelectedRow row)
	{
		rows.Add(row);
	}

	public void Remove(SelectedRow row)
	{
		rows.Remove(row);
	}

	public int GetSelectedCount()
	{
		return rows.Count;
	}

	public SelectedRow GetSelectedRow(int index)
	{
		return (SelectedRow)rows[index];
	}

	public IEnumerator GetEnumerator()
	{
		return rows.GetEnumerator();
	}
}

/// <summary>
/// A selected food entry and its row index.
/// </summary>
public sealed class SelectedRow
{
	private ActivityEntry entry;
	private int index;

	public SelectedRow(ActivityEntry entry, int index)
	{
		this.entry = entry;
		this.index = index;
	}

	public ActivityEntry GetEntry()
	{
		return entry;
	}

	public int GetIndex()
	{
		return index;
	}
}
