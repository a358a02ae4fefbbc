using System;
using System.Collections;

	/// <summary>
  /// Index of servings, by id and optionally sorted by label.
  /// </summary>
  public sealed class ItemIndex : IEnumerable
  {
    /// <summary>
    /// The sorted list is keyed by the trimmed upper-case label; the hashtable is keyed by
    /// Quantity.
    /// </summary>
    private SortedList _sortedList;
    private Hashtable  _itemList;
    private bool       _isSorted;

    /// <summary>
    /// Initializes a new instance of the ItemIndex class.
    /// </summary>
    public ItemIndex()
    {
        _sortedList = new SortedList();
        _itemList = new Hashtable();
        _isSorted = false;
    }

    /// <summary>
    /// Sorts the initialized list items.
    /// </summary>
    public void BuildSortedIndex()
    {
      // The sorted list is filled only once; after that, AddItem keeps it in step. Duplicate
      // normalized labels make SortedList.Add throw.
      if (!_isSorted)
      {
        foreach (Serving i in _itemList.Values)
          _sortedList.Add(i.Label.Trim().ToUpper(), i);

        _isSorted = true;
      }
    }

    /// <summary>
		/// Gets the item quantity inside the hashtable.
		/// </summary>
		/// <returns>The number of items inside.</returns>
		public int GetCount() 
    {
      return _itemList.Count;
    }

		/// <summary>
		/// Clears the objects collection of the class.
		/// </summary>
		public void Clear() 
    {
      // _isSorted is not reset, so items added later still go into the sorted list.
      _sortedList.Clear();
      _itemList.Clear();
    }

		/// <summary>
		/// Gets the enumerator.
		/// </summary>
		/// <returns>The enumerator over the items, sorted once the index has been built.</returns>
		public IEnumerator GetEnumerator() 
    {
      if (_isSorted)
        return ((IEnumerable)_sortedList.Values).GetEnumerator();
      else
        return ((IEnumerable)_itemList.Values).GetEnumerator();
    }

    /// <summary>
    /// Gets the item with the given index.
    /// </summary>
		/// <param name="index">The index to search for.</param>
    /// <returns>The object with the given index.</returns>
    public Serving GetItemByIndex(int index)
    {
      // The lookup is by the Quantity key, not by position, and it returns null when the key is
      // absent.
      return (Serving)_itemList[index];
    }

    /// <summary>
    /// Gets the object by its name.
    /// </summary>
		/// <param name="name">The name to search for.</param>
    /// <returns>The object with the given name.</returns>
    public Serving GetItemByName(string name)
    {
      // Names are matched case-insensitively after trimming; the lookup only finds items once the
      // sorted index has been built.
      return (Serving)_sortedList[name.Trim().ToUpper()];
    }

    /// <summary>
    /// Adds a new item at the list.
    /// </summary>
		/// <param name="item">The item to be added.</param>
    public void AddItem(Serving item)
    {
      // The sorted entry is added before the hashtable entry, so a duplicate Quantity throws after
      // the label has already been inserted.
      if (_isSorted)
        _sortedList.Add(item.Label.Trim().ToUpper(), item);
      
      _itemList.Add(item.Quantity, item);
    }

		/// <summary>
		/// Removes the given item.
		/// </summary>
		/// <param name="item">The item to be removed.</param>
		public void RemoveItem(Serving item)
		{
      _sortedList.Remove(item.Label.Trim().ToUpper());
      _itemList.Remove(item.Quantity);
		}
  }
