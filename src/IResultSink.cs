using System.Collections;

/// <summary>
/// Receives, on the control's thread, the items that WorkerThread.Run matched, sorted by the key
/// that the matcher gave each one.
/// </summary>
public delegate void IResultSink(object pattern, SortedList matches);

/// <summary>
/// Called by WorkerThread.Run for each item: returns the item's sort key, or null when the item
/// does not match the pattern.
/// </summary>
public delegate string IProgressSink(object item, object pattern);
