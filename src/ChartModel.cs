using System;
using System.Collections;

/// <summary>
/// A layer of a chart: the series drawn against one value axis by one renderer.
/// </summary>
public class ChartLabel
{
	protected ValueAxis axis;
	protected BarRendererBase renderer;
	protected ArrayList groups;

	protected ChartLabel(ValueAxis axis, BarRendererBase renderer)
	{
		this.axis = axis;
		this.renderer = renderer;
		groups = new ArrayList();
	}

	public int GetGroupCount()
	{
		return groups.Count;
	}

	public BarGroup GetGroup(int index)
	{
		return (BarGroup)groups[index];
	}

	public ValueAxis GetValueRange()
	{
		return axis;
	}

	public BarRendererBase GetRenderer()
	{
		return renderer;
	}

	/// <summary>
	/// Widens the value axis to both ends of the bars that lie within the index axis' range: the
	/// baseline 0 and the values (for stacked layers the sums of each place).
	/// </summary>
	public void FitRange(ValueAxis indexAxis)
	{
		double dataLow = 0d;
		double dataHigh = 0d;
		Hashtable above = new Hashtable();
		Hashtable below = new Hashtable();
		foreach (BarGroup group in groups)
		{
			for (int i = 0; i < group.GetSegmentCount(); i++)
			{
				BarSegment segment = group.GetSegment(i);
				if (segment.IsEmpty() || segment.GetCategory() < Math.Min(indexAxis.GetLow(), indexAxis.GetHigh()) || segment.GetCategory() > Math.Max(indexAxis.GetLow(), indexAxis.GetHigh()))
					continue;
				double value = segment.GetValue();
				if (renderer.GetRenderMode() == RenderMode.Stacked)
				{
					Hashtable sums = value < 0 ? below : above;
					sums[segment.GetCategory()] = value + (sums[segment.GetCategory()] == null ? 0d : (double)sums[segment.GetCategory()]);
					value = (double)sums[segment.GetCategory()];
				}
				dataLow = Math.Min(dataLow, value);
				dataHigh = Math.Max(dataHigh, value);
			}
		}
		axis.FitRange(dataLow, dataHigh);
	}
}

/// <summary>
/// A chart layer as the charts build it: a value axis, a renderer and the series added to it.
/// </summary>
public sealed class ChartModel : ChartLabel
{
	public ChartModel(AxisOptions axis, BarRendererBase renderer) : base(axis, renderer)
	{
	}

	public void AddSeries(ChartSeries series)
	{
		groups.Add(series);
	}

	public AxisOptions GetAxis()
	{
		return (AxisOptions)axis;
	}
}
