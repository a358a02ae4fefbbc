/*
 * Keeps records sorted by name, using itself as the SortedList comparer, so keys compare as
 * strings through String.CompareTo. Enumeration yields the records in that key order.
 */
using System;
using System.Collections;

public sealed class NamedItemCollection2 : IComparer, IEnumerable {
  private SortedList sortedList;

  public NamedItemCollection2() {
    sortedList = new SortedList(this);
  }

  public int Count() {
    return sortedList.Count;
  }

  public void Clear() {
    sortedList.Clear();
  }

  #region IEnumerable Members
  public IEnumerator GetEnumerator() {
    return sortedList.Values.GetEnumerator();
  }
  #endregion

  /// <summary>
  /// Returns null when no record has that key.
  /// </summary>
  public RecordBase GetByKey(string key) {
    return (RecordBase) sortedList[key];
  }

  public int IndexOfKey(string key) {
    return sortedList.IndexOfKey(key);
  }

  public RecordBase GetByIndex(int index) {
    return (RecordBase)sortedList.GetByIndex(index);
  }

  /// <summary>
  /// The key is the name at the time the record is added. A duplicate name makes SortedList.Add
  /// throw ArgumentException, and Remove looks the record up by its current name.
  /// </summary>
  public void Add(RecordBase obj) {
    sortedList.Add(obj.Name(), obj);
  }

  public void Remove(RecordBase obj) {
    sortedList.Remove(obj.Name());
  }

  public void RemoveByKey(string key) {
    sortedList.Remove(key);
  }
  
  #region IComparer Members
  public int Compare(object x, object y) {
    string xKey = (string)x;
    string yKey = (string)y;
    return xKey.CompareTo(yKey);
  }
  #endregion
}
