using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// How a renderer places the series of a layer: side by side, one bar place per series, or
/// stacked, all series in one bar place.
/// </summary>
public enum RenderMode
{
	Bars,
	Stacked
}

/// <summary>
/// Draws the series of one chart layer into the plot area and records a hit area per drawn bar.
/// </summary>
public abstract class BarRendererBase
{
	public abstract RenderMode GetRenderMode();

	public abstract void DrawBars(Graphics graphics, Rectangle bounds, BarSeries series, ChartLabel label, ArrayList hitInfos);

	/// <summary>
	/// The bar from the baseline to the value at a place on the index axis; the index axis decides
	/// whether the bar stands or lies.
	/// </summary>
	protected static Rectangle GetBar(BarSeries series, int position, int baseline, int valuePosition)
	{
		int start = Math.Min(baseline, valuePosition);
		int length = Math.Abs(valuePosition - baseline);
		if (series.GetAxis().IsVertical())
			return new Rectangle(start, position, length, series.GetBarWidth());
		return new Rectangle(position, start, series.GetBarWidth(), length);
	}
}

/// <summary>
/// The layout of one layer for one draw: the index axis, the plot area and where this layer's bar
/// places sit within each category.
/// </summary>
public sealed class BarSeries
{
	private ValueAxis axis;
	private Rectangle plotArea;
	private int offset;
	private int seriesIndex;
	private int gap;
	private int barWidth;

	public BarSeries(ValueAxis axis, Rectangle plotArea, int offset, int seriesIndex, int gap, int barWidth)
	{
		this.axis = axis;
		this.plotArea = plotArea;
		this.offset = offset;
		this.seriesIndex = seriesIndex;
		this.gap = gap;
		this.barWidth = barWidth;
	}

	public ValueAxis GetAxis()
	{
		return axis;
	}

	public Rectangle GetPlotArea()
	{
		return plotArea;
	}

	public ValueAxis GetCategoryRange()
	{
		return axis;
	}

	/// <summary>
	/// Half the width of all bar places of a category, from its centre to its first bar.
	/// </summary>
	public int GetOffset()
	{
		return offset;
	}

	/// <summary>
	/// The first bar place of this layer within a category.
	/// </summary>
	public int GetSeriesIndex()
	{
		return seriesIndex;
	}

	public int GetGap()
	{
		return gap;
	}

	public int GetBarWidth()
	{
		return barWidth;
	}
}

/// <summary>
/// Maps values of a range (an axis' range in effect) to pixels of a rectangle, along the direction
/// of the range's axis: upwards for Left and Right, rightwards for Top and Bottom.
/// </summary>
public sealed class ScaleMapper
{
	private ValueAxis range;
	private Rectangle area;

	public ScaleMapper(ValueAxis axis, Rectangle area)
	{
		range = axis;
		this.area = area;
	}

	public void SetRange(ValueAxis range)
	{
		this.range = range;
	}

	public int Map(double value)
	{
		double span = range.GetHigh() - range.GetLow();
		if (span == 0d)
			span = 1d;
		double part = (value - range.GetLow()) / span;
		double pixel = range.IsVertical() ? area.Bottom - part * area.Height : area.Left + part * area.Width;
		return (int)Math.Round(Math.Max(-100000d, Math.Min(100000d, pixel)));
	}
}

/// <summary>
/// The area of a drawn bar or marker, with the series and the index of its point.
/// </summary>
public sealed class BarHitInfo
{
	private Rectangle bounds;
	private BarGroup group;
	private int index;

	public BarHitInfo(Rectangle bounds, BarGroup group, int index)
	{
		this.bounds = bounds;
		this.group = group;
		this.index = index;
	}

	public Rectangle Bounds()
	{
		return bounds;
	}

	public BarGroup Group()
	{
		return group;
	}

	public int Index()
	{
		return index;
	}
}

/// <summary>
/// Gives the tooltip text for the point at an index of a series.
/// </summary>
public delegate string SelectionChangedHandler(ChartDataSet dataSet, BarGroup group, int index);
