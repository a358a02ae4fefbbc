using System;
using System.Collections;

/// <summary>
/// Counts how many exercise lines use each exercise id; the exercise twin of ItemUsageCounter.
/// </summary>
public sealed class UsageTable : IEnumerable
{
	private Hashtable counts;

	public UsageTable()
	{
		counts = new Hashtable();
	}

	public void Clear()
	{
		counts.Clear();
	}

	public int GetUsageCount(int id)
	{
		object count = counts[id];
		return count != null ? (int)count : 0;
	}

	public void Increment(int id)
	{
		if (id == Serving.Empty.Quantity)
			return;
		counts[id] = GetUsageCount(id) + 1;
	}

	public void Decrement(int id)
	{
		int count = GetUsageCount(id) - 1;
		if (count <= 0)
			counts.Remove(id);
		else
			counts[id] = count;
	}

	/// <summary>
	/// Enumerates the counted exercises of the active document; ids it no longer holds are skipped.
	/// </summary>
	public IEnumerator GetEnumerator()
	{
		ItemIndex exercises = DiaryDocumentManager.GetActiveDocument().GetExercises();
		ArrayList list = new ArrayList();
		foreach (int id in counts.Keys)
		{
			Serving serving = exercises.GetItemByIndex(id);
			if (serving != null)
				list.Add(serving);
		}
		return list.GetEnumerator();
	}
}
