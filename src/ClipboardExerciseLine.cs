using System;
using System.Collections;

/// <summary>
/// An exercise line as the exercise grid puts it on the clipboard: its values, so later edits of
/// the day do not change what is pasted, and the clipboard can serialize it.
/// </summary>
[Serializable]
public sealed class ClipboardExerciseLine
{
	private int styleId;
	private string prefix;
	private float amount;
	private float computedAmount;
	private float secondaryAmount;
	private string secondaryUnit;
	private float tertiaryAmount;
	private string tertiaryUnit;
	private float minimumAmount;
	private float maximumAmount;
	private string suffix;

	public ClipboardExerciseLine(CellFormat line)
	{
		styleId = line.GetStyleId();
		prefix = line.GetPrefix();
		amount = line.GetAmount();
		computedAmount = line.GetComputedAmount();
		secondaryAmount = line.GetSecondaryAmount();
		secondaryUnit = line.GetSecondaryUnit();
		tertiaryAmount = line.GetTertiaryAmount();
		tertiaryUnit = line.GetTertiaryUnit();
		minimumAmount = line.GetMinimumAmount();
		maximumAmount = line.GetMaximumAmount();
		suffix = line.GetSuffix();
	}

	/// <summary>
	/// Copies the line into target.
	/// </summary>
	public void GetExerciseLine(CellFormat target)
	{
		target.SetStyleId(styleId);
		target.SetPrefix(prefix);
		target.SetAmount(amount);
		target.SetComputedAmount(computedAmount);
		target.SetSecondaryAmount(secondaryAmount);
		target.SetSecondaryUnit(secondaryUnit);
		target.SetTertiaryAmount(tertiaryAmount);
		target.SetTertiaryUnit(tertiaryUnit);
		target.SetMinimumAmount(minimumAmount);
		target.SetMaximumAmount(maximumAmount);
		target.SetSuffix(suffix);
	}
}

/// <summary>
/// The exercise lines that one Copy or Cut put on the clipboard, in grid order.
/// </summary>
[Serializable]
public sealed class ClipboardExerciseLineList : IEnumerable
{
	private ArrayList lines = new ArrayList();

	public void Add(ClipboardExerciseLine line)
	{
		lines.Add(line);
	}

	public IEnumerator GetEnumerator()
	{
		return lines.GetEnumerator();
	}
}
