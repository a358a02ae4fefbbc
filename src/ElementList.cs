/*
 * Keeps an ordered list of ActivityEntry items and moves selected entries one step up or down
 * through it. CompactBranches and CompactBranchesReversed take a selection. When an entry and its
 * neighbour share the same category object, the entry swaps places with that neighbour. Otherwise
 * the entry steps into the previous or next category in the active document's category list. Rows
 * that can go no further are taken out of the selection after the walk. Each selected entry must
 * already be in this list, because its position comes from IndexOfItem.
 */
using System;
using System.Collections;

[System.Reflection.DefaultMember("Item")]
public sealed class ElementList : IEnumerable
{
	private ArrayList _meals;

	public ElementList()
	{
		_meals = new ArrayList();
	}

	public int Count()
	{
		return _meals.Count;
	}
	
	/// <summary>
	/// Walks only this list's length; a shorter other list makes GetItem throw. It returns false as
	/// soon as IsDifferentFrom reports true for a pair.
	/// </summary>
	public bool SameAs(ElementList other)
	{
		for (int i = 0; i < _meals.Count; i++)
		{
			ActivityEntry meal = (ActivityEntry)_meals[i];
			ActivityEntry otherMeal = other.GetItem(i);
			if (meal.IsDifferentFrom(otherMeal)) return false;
		}
		return true;
	}

	public void ClearItems()
	{
		_meals.Clear();
	}
	
	public IEnumerator GetEnumerator()
	{
		return _meals.GetEnumerator();
	}
	
	public ActivityEntry GetItem(int i)
	{
		return (ActivityEntry)_meals[i];
	}
	
	public void InsertItem(int i, ActivityEntry meal)
	{
		_meals.Insert(i, meal);
	}
	
	public void AddItem(ActivityEntry meal)
	{
		_meals.Add(meal);
	}
	
	public void RemoveItemAt(int i)
	{
		_meals.RemoveAt(i);
	}
	
	/// <summary>Takes out the empty entries, the lines that a grid keeps to type into.</summary>
	public void RemoveEmptyItems()
	{
		// Walks from the end so each RemoveAt only shifts entries that were already checked. A
		// forward walk would skip the entry after each removed one.
		for (int i = _meals.Count - 1; i >= 0; i--)
			if (((ActivityEntry)_meals[i]).IsEmpty()) _meals.RemoveAt(i);
	}

	public int IndexOfItem(ActivityEntry meal)
	{
		return _meals.IndexOf(meal);
	}
	
	/// <summary>
	/// Moves each selected entry up one row, in selection order. Example: [A, B] are both in
	/// category 1 and only B is selected. B is at index 1, and A shares its category and is not
	/// selected, so the two swap to [B, A]. If both are selected and A is at category index 0, A
	/// leaves the selection. B is then blocked by a selected neighbour and leaves too, so the block
	/// stops as one.
	/// </summary>
	public void CompactBranches(ActivityItem selectedEntries)
	{
		// Set of the selected entries, used to tell whether a neighbour is itself selected.
		// Hashtable.Add throws if the same entry appears twice in the selection.
		Hashtable deleted = new Hashtable();
		
		IEnumerator entries = selectedEntries.GetEnumerator();
		while (entries.MoveNext())
		{
			SelectedRow entry = (SelectedRow)entries.Current;
			deleted.Add(entry.GetEntry(), null);
		}
		
		ArrayList toDelete = new ArrayList();
		
		entries = selectedEntries.GetEnumerator();
		while (entries.MoveNext())
		{
			SelectedRow entry = (SelectedRow)entries.Current;
			ActivityEntry meal = (ActivityEntry)entry.GetEntry();
			int index = IndexOfItem(meal);
			if (index == 0)
			{
				if (meal.GetCategory().GetIndex() == 0)
				{
					toDelete.Add(entry);
				}
				else
				{
					meal.SetCategory((EntryCategory)DiaryDocumentManager.GetActiveDocument().GetCategories()[meal.GetCategory().GetIndex() - 1]);
				}
			}
			else
			{
				ActivityEntry otherMeal = GetItem(index - 1);
				if (System.Object.ReferenceEquals(otherMeal.GetCategory(), meal.GetCategory()))
				{
					if (!deleted.Contains(otherMeal))
					{
						RemoveItemAt(index);
						InsertItem(index - 1, meal);
					}
					else
					{
						toDelete.Add(entry);
					}
				}
				else
				{
					meal.SetCategory((EntryCategory)DiaryDocumentManager.GetActiveDocument().GetCategories()[meal.GetCategory().GetIndex() - 1]);
				}
			}
		}
		// Rows leave the selection only after the walk, so the selection is not changed while it
		// is being enumerated.
		entries = toDelete.GetEnumerator();
		while (entries.MoveNext())
		{
			SelectedRow entry = (SelectedRow)entries.Current;
			selectedEntries.Remove(entry);
		}
	}
	
	public void CompactBranchesReversed(ActivityItem selectedEntries)
	{
		Hashtable deleted = new Hashtable();
		
		IEnumerator entries = selectedEntries.GetEnumerator();
		while (entries.MoveNext())
		{
			SelectedRow entry = (SelectedRow)entries.Current;
			deleted.Add(entry.GetEntry(), null);
		}
		
		ArrayList toDelete = new ArrayList();

		// Walks the selection from its last row to its first, mirroring CompactBranches downward.
		// An entry at the end of the list steps to the next category, unless it is already in the
		// last one; in that case it leaves the selection.
		for (int i = selectedEntries.GetSelectedCount() - 1; i >= 0; i--)
		{
			SelectedRow entry = selectedEntries.GetSelectedRow(i);
			ActivityEntry meal = (ActivityEntry)entry.GetEntry();
			int index = IndexOfItem(meal);
			if (index == Count() - 1)
			{
				if (meal.GetCategory().GetIndex() == DiaryDocumentManager.GetActiveDocument().GetCategories().Count - 1)
				{
					toDelete.Add(entry);
				}
				else
				{
					meal.SetCategory((EntryCategory)DiaryDocumentManager.GetActiveDocument().GetCategories()[meal.GetCategory().GetIndex() + 1]);
				}
			}
			else
			{
				ActivityEntry otherMeal = (ActivityEntry)_meals[index + 1];
				if (System.Object.ReferenceEquals(otherMeal.GetCategory(), meal.GetCategory()))
				{
					if (!deleted.Contains(otherMeal))
					{
						RemoveItemAt(index);
						InsertItem(index + 1, meal);
					}
					else
					{
						toDelete.Add(entry);
					}
				}
				else
				{
					meal.SetCategory((EntryCategory)DiaryDocumentManager.GetActiveDocument().GetCategories()[meal.GetCategory().GetIndex() + 1]);
				}
			}
		}
		entries = toDelete.GetEnumerator();
		while (entries.MoveNext())
		{
			SelectedRow entry = (SelectedRow)entries.Current;
			selectedEntries.Remove(entry);
		}
	}
}
