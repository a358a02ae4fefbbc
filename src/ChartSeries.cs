using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// One point of a series: its place on the index axis and its value, or an empty place.
/// </summary>
public sealed class BarSegment
{
	private double category;
	private double value;
	private bool empty;

	public BarSegment(double category, double value, bool empty)
	{
		this.category = category;
		this.value = value;
		this.empty = empty;
	}

	public double GetCategory()
	{
		return category;
	}

	public double GetValue()
	{
		return value;
	}

	public void SetValue(double value)
	{
		this.value = value;
		empty = false;
	}

	public bool IsEmpty()
	{
		return empty;
	}

	public string ToDisplayString()
	{
		return empty ? string.Empty : value.ToString();
	}
}

/// <summary>
/// A named run of points drawn in one colour. The style is the colour, or a ChangeKind that
/// PrintableGridControl.ApplyColorStyles turns into the profile's colour.
/// </summary>
public class BarGroup
{
	protected string name;
	protected object style;
	protected ArrayList segments;
	protected bool asLine;
	protected bool markersVisible;

	protected BarGroup(string name)
	{
		this.name = name;
		segments = new ArrayList();
	}

	public string GetName()
	{
		return name;
	}

	public object GetStyle()
	{
		return style;
	}

	public void SetStyle(object value)
	{
		style = value;
	}

	public Color GetColor()
	{
		if (style is Color)
			return (Color)style;
		return Color.Gray;
	}

	public int GetSegmentCount()
	{
		return segments.Count;
	}

	public BarSegment GetSegment(int index)
	{
		return (BarSegment)segments[index];
	}

	public bool IsLine()
	{
		return asLine;
	}

	public bool GetMarkersVisible()
	{
		return markersVisible;
	}
}

/// <summary>
/// A series as the charts fill it: values added in order (their index is their place on the index
/// axis), set again by slot, or points at any place.
/// </summary>
public sealed class ChartSeries : BarGroup
{
	public ChartSeries(string name) : base(name)
	{
	}

	public ChartSeries(string name, Color color) : base(name)
	{
		style = color;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public void AddValue(double value)
	{
		segments.Add(new BarSegment(segments.Count, value, false));
	}

	public void AddEmpty()
	{
		segments.Add(new BarSegment(segments.Count, 0d, true));
	}

	public void SetValue(int slot, double value)
	{
		GetSegment(slot).SetValue(value);
	}

	public void AddPoint(double x, double y)
	{
		segments.Add(new BarSegment(x, y, false));
	}

	public void Clear()
	{
		segments.Clear();
	}

	public void SetAsLine(bool value)
	{
		asLine = value;
	}

	public void SetMarkersVisible(bool value)
	{
		markersVisible = value;
	}
}
