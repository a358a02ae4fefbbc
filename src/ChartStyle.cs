using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// The compact renderer: the series of a layer are stacked in one bar per place, each series one
/// piece in its colour (for example the shares of four nutrients in one bar of 100%).
/// </summary>
public sealed class ChartStyle : BarRendererBase
{
	public override RenderMode GetRenderMode()
	{
		return RenderMode.Stacked;
	}

	public override void DrawBars(Graphics graphics, Rectangle bounds, BarSeries series, ChartLabel label, ArrayList hitInfos)
	{
		ScaleMapper valueMapper = new ScaleMapper(series.GetAxis(), series.GetPlotArea());
		valueMapper.SetRange(label.GetValueRange());
		ScaleMapper categoryMapper = new ScaleMapper(series.GetAxis(), series.GetPlotArea());
		categoryMapper.SetRange(series.GetCategoryRange());
		// The running sums of each place, one for values above zero and one for those below.
		Hashtable above = new Hashtable();
		Hashtable below = new Hashtable();
		for (int groupIndex = 0; groupIndex < label.GetGroupCount(); groupIndex++)
		{
			BarGroup group = label.GetGroup(groupIndex);
			Brush brush = new SolidBrush(group.GetColor());
			for (int index = 0; index < group.GetSegmentCount(); index++)
			{
				BarSegment segment = group.GetSegment(index);
				if (segment.IsEmpty())
					continue;
				Hashtable sums = segment.GetValue() < 0 ? below : above;
				double start = sums[segment.GetCategory()] == null ? 0d : (double)sums[segment.GetCategory()];
				double end = start + segment.GetValue();
				sums[segment.GetCategory()] = end;
				int position = categoryMapper.Map(segment.GetCategory()) - series.GetOffset() + series.GetSeriesIndex() * (series.GetGap() + series.GetBarWidth());
				Rectangle bar = GetBar(series, position, valueMapper.Map(start), valueMapper.Map(end));
				graphics.FillRectangle(brush, bar);
				hitInfos.Add(new BarHitInfo(bar, group, index));
			}
			brush.Dispose();
		}
	}
}

/// <summary>
/// The detailed renderer: bars side by side as BarRenderer draws them, and the series set as lines
/// drawn as lines through their points, with a marker on each point if asked.
/// </summary>
public sealed class DetailedHandler : BarRendererBase
{
	private const int MarkerSize = 5;

	public override RenderMode GetRenderMode()
	{
		return RenderMode.Bars;
	}

	public override void DrawBars(Graphics graphics, Rectangle bounds, BarSeries series, ChartLabel label, ArrayList hitInfos)
	{
		ScaleMapper valueMapper = new ScaleMapper(series.GetAxis(), series.GetPlotArea());
		valueMapper.SetRange(label.GetValueRange());
		ScaleMapper categoryMapper = new ScaleMapper(series.GetAxis(), series.GetPlotArea());
		categoryMapper.SetRange(series.GetCategoryRange());
		int baseline = valueMapper.Map(0d);
		for (int groupIndex = 0; groupIndex < label.GetGroupCount(); groupIndex++)
		{
			BarGroup group = label.GetGroup(groupIndex);
			Brush brush = new SolidBrush(group.GetColor());
			Pen pen = new Pen(group.GetColor(), 2f);
			Point last = Point.Empty;
			bool hasLast = false;
			for (int index = 0; index < group.GetSegmentCount(); index++)
			{
				BarSegment segment = group.GetSegment(index);
				if (segment.IsEmpty())
				{
					// An empty point breaks the line.
					hasLast = false;
					continue;
				}
				int position = categoryMapper.Map(segment.GetCategory());
				int valuePosition = valueMapper.Map(segment.GetValue());
				if (group.IsLine())
				{
					Point point = series.GetAxis().IsVertical() ? new Point(valuePosition, position) : new Point(position, valuePosition);
					if (hasLast)
						graphics.DrawLine(pen, last, point);
					Rectangle marker = new Rectangle(point.X - MarkerSize / 2, point.Y - MarkerSize / 2, MarkerSize, MarkerSize);
					if (group.GetMarkersVisible())
						graphics.FillRectangle(brush, marker);
					hitInfos.Add(new BarHitInfo(marker, group, index));
					last = point;
					hasLast = true;
				}
				else
				{
					position = position - series.GetOffset() + (series.GetSeriesIndex() + groupIndex) * (series.GetGap() + series.GetBarWidth());
					Rectangle bar = GetBar(series, position, baseline, valuePosition);
					graphics.FillRectangle(brush, bar);
					hitInfos.Add(new BarHitInfo(bar, group, index));
				}
			}
			pen.Dispose();
			brush.Dispose();
		}
	}
}
