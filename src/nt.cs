using System;
using System.Collections;

/// <summary>
/// A day's nutrient totals, per meal category and overall.
/// </summary>
public sealed class nt
{
	private Hashtable categories;
	private Aggregator total;

	public nt()
	{
		categories = new Hashtable();
		total = new Aggregator();
	}

	public void Clear()
	{
		categories.Clear();
		total.Clear();
	}

	public void Add(EntryCategory category, Aggregator values)
	{
		Aggregator categoryTotal = (Aggregator)categories[category];
		if (categoryTotal == null)
		{
			categoryTotal = new Aggregator();
			categories[category] = categoryTotal;
		}
		categoryTotal.Add(values);
		total.Add(values);
	}

	public Aggregator GetTotal()
	{
		return total;
	}

	/// <summary>
	/// A category with no entries gives an empty total.
	/// </summary>
	public Aggregator GetCategoryTotal(EntryCategory category)
	{
		Aggregator categoryTotal = (Aggregator)categories[category];
		if (categoryTotal == null)
			return new Aggregator();
		return categoryTotal;
	}
}
