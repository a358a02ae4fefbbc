using System;

/// <summary>
/// The side of the plot area that an axis is drawn on. Left and Right axes run bottom to top, Top
/// and Bottom axes run left to right.
/// </summary>
public enum AxisPosition
{
	Left,
	Right,
	Top,
	Bottom
}

/// <summary>
/// Gives the label text for a tick value of an axis.
/// </summary>
public delegate string AxisFormatter(ValueAxis axis, double value);

/// <summary>
/// An axis of a chart: its side, its range, the step between ticks and how it is labelled. The
/// range in effect is the set range, widened to the data by ChartDataSet.Recompute.
/// </summary>
public class ValueAxis
{
	protected AxisPosition position;
	protected double minimum;
	protected double maximum;
	protected double low;
	protected double high;
	protected double tickSpacing;
	protected bool gridVisible;
	protected bool showPoints;
	protected bool labelsVisible;
	protected string title;
	protected string sampleText;
	protected AxisFormatter formatter;

	protected ValueAxis(AxisPosition position)
	{
		this.position = position;
		tickSpacing = 1d;
		showPoints = true;
		labelsVisible = true;
		title = string.Empty;
		sampleText = string.Empty;
	}

	public AxisPosition GetPosition()
	{
		return position;
	}

	public bool IsVertical()
	{
		return position == AxisPosition.Left || position == AxisPosition.Right;
	}

	public double Minimum
	{
		get { return minimum; }
		set { minimum = value; low = value; }
	}

	public double Maximum
	{
		get { return maximum; }
		set { maximum = value; high = value; }
	}

	public double GetLow()
	{
		return low;
	}

	public double GetHigh()
	{
		return high;
	}

	/// <summary>
	/// Widens the set range to take in the data; for example 0 to 500 with data up to 620 gives 0
	/// to 620, and the range 5000 to 0 (nothing set) with data from 0 to 80 gives 0 to 80.
	/// </summary>
	public void FitRange(double dataLow, double dataHigh)
	{
		low = Math.Min(minimum, dataLow);
		high = Math.Max(maximum, dataHigh);
	}

	public double GetTickSpacing()
	{
		return tickSpacing;
	}

	public bool GetGridVisible()
	{
		return gridVisible;
	}

	public bool GetShowPoints()
	{
		return showPoints;
	}

	public bool GetLabelsVisible()
	{
		return labelsVisible;
	}

	public string GetTitle()
	{
		return title;
	}

	public string GetSampleText()
	{
		return sampleText;
	}

	public string FormatLabel(double value)
	{
		if (formatter != null)
			return formatter(this, value);
		return value.ToString();
	}
}

/// <summary>
/// An axis as the charts set it up.
/// </summary>
public class AxisOptions : ValueAxis
{
	public AxisOptions(AxisPosition position) : base(position)
	{
	}

	public void SetTickSpacing(double value)
	{
		tickSpacing = value;
	}

	public void SetGridVisible(bool value)
	{
		gridVisible = value;
	}

	/// <summary>
	/// Draws the tick marks on the axis line.
	/// </summary>
	public void SetShowPoints(bool value)
	{
		showPoints = value;
	}

	public void SetLabelsVisible(bool value)
	{
		labelsVisible = value;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	/// <summary>
	/// A text as wide as the widest tick label, which sets the room kept for the labels.
	/// </summary>
	public void SetSampleText(string value)
	{
		sampleText = value;
	}

	public void SetLabelFormatter(AxisFormatter value)
	{
		formatter = value;
	}
}
