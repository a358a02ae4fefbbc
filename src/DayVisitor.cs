using System;

/// <summary>
/// Receives the days of a period one by one, then the end of each period.
/// </summary>
public interface DayVisitor
{
	void AccumulateValues(DateTime date, DayRecord day);

	/// <summary>
	/// date is the day after the period; isEmpty tells that the period held no day.
	/// </summary>
	void ApplyPercentages(DateTime date, bool isEmpty);
}
