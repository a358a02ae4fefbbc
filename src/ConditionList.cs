/*
 * Keeps an ordered list of CellFormat entries and shifts a selection of them one step up or down.
 * Afterwards the selection holds only the items that moved.
 */
using System;
using System.Collections;

public sealed class ConditionList : System.Collections.IEnumerable
{
	private System.Collections.ArrayList items;
	public ConditionList()
	{
		items = new System.Collections.ArrayList();
	}
	public int GetCount()
	{
		return items.Count;
	}
	/// <summary>
	/// Matches returns false as soon as IsSameAs reports false for a pair.
	/// </summary>
	public bool Matches(ConditionList other)
	{
		// Compares position by position over this list's length using IsSameAs; entries of other
		// beyond that length are not looked at.
		for (int i = 0; i < items.Count; i++)
		{
			CellFormat format = ((CellFormat)items[i]);
			CellFormat otherFormat = other.GetAt(i);
			if (format.IsSameAs(otherFormat) == false) return false;
		}
		return true;
	}
	public void Clear()
	{
		items.Clear();
	}
	public System.Collections.IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}
	public CellFormat GetAt(int index)
	{
		return ((CellFormat)items[index]);
	}
	public void InsertAt(int index, CellFormat format)
	{
		items.Insert(index, format);
	}
	public void Add(CellFormat format)
	{
		items.Add(format);
	}
	public void RemoveAt(int index)
	{
		items.RemoveAt(index);
	}
	public int IndexOf(CellFormat format)
	{
		return items.IndexOf(format);
	}
	
	/// <summary>
	/// Moves each selected format one place up unless it is first or follows another selected one,
	/// then drops the items that stayed put from the selection. With [A,B,C,D] and selection B,C in
	/// that order, B gives [B,A,C,D]; C now follows A and gives [B,C,A,D], so both stay selected.
	/// </summary>
	public void RemoveDuplicates(ItemSequence selection)
	{
		System.Collections.Hashtable selected = new System.Collections.Hashtable();
		foreach (IndexedItem item in selection)
		{
			// A format given twice in the selection makes Hashtable.Add throw.
			selected.Add(item.GetFormat(), null);
		}
		ArrayList unmoved = new ArrayList();
		foreach (IndexedItem item in selection)
		{
			CellFormat format = item.GetFormat();
			int index = IndexOf(format);
			if (index == 0)
			{
				unmoved.Add(item);
			}
			else
			{
				CellFormat previous=GetAt(index-1);
				if (selected.Contains(previous) == false)
				{
					RemoveAt(index);
					InsertAt(index-1, format);
				}
				else unmoved.Add(item);
			}
		}
		foreach(IndexedItem item in unmoved)
		{
			selection.Remove(item);
		}
	}
	public void RemoveDuplicatesBackward(ItemSequence selection)
	{
		System.Collections.Hashtable selected = new System.Collections.Hashtable();
		foreach (IndexedItem item in selection)
		{
			selected.Add(item.GetFormat(), null);
		}
		ArrayList unmoved = new ArrayList();
		// Walks the selection from its end, so for a selection in list order the lowest item moves
		// down first and frees the place for the one above it.
		for (int position = selection.GetCount() - 1; position >= 0; position--)
		{
			IndexedItem item = selection.GetAt(position);
			CellFormat format = item.GetFormat();
			int index = IndexOf(format);
			if (index == (GetCount() - 1))
			{
				unmoved.Add(item);
			}
			else
			{
				CellFormat next=GetAt(index + 1);
				if (selected.Contains(next) == false)
				{
					RemoveAt(index);
					InsertAt(index + 1, format);
				}
				else unmoved.Add(item);
			}
		}
		foreach(IndexedItem item in unmoved)
		{
			selection.Remove(item);
		}
	}
}
