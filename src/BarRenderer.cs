/*
 * Fills one rectangle per non-empty segment of each bar group in a label and adds a BarHitInfo for
 * each drawn bar to the caller's list. Two ScaleMapper instances turn values and categories into
 * pixels. Each bar runs from the mapped zero value to the mapped segment value. It is vertical for
 * a Bottom or Top axis and horizontal otherwise.
 */
using System;
using System.Drawing;

public sealed class BarRenderer:BarRendererBase
{
	public BarRenderer ()
	{}

	public override RenderMode GetRenderMode ()
	{
	  return RenderMode.Bars;
	}

	public override void DrawBars (Graphics graphics, Rectangle bounds, BarSeries series, ChartLabel label, System.Collections.ArrayList hitInfos)
	{
		ScaleMapper valueMapper=new ScaleMapper (series.GetAxis (), series.GetPlotArea ());

		valueMapper.SetRange (label.GetValueRange ());

		ScaleMapper categoryMapper=new ScaleMapper (series.GetAxis (), series.GetPlotArea ());

		categoryMapper.SetRange (series.GetCategoryRange ());

		// Pixel position of value zero, used as the fixed end of every bar.
		int baseline=valueMapper.Map (0d);
		int groupIndex=0;

		while (groupIndex<label.GetGroupCount ())
		{
			BarGroup group=label.GetGroup (groupIndex);

			Brush brush=new SolidBrush (group.GetColor ());

			for (int segmentIndex=0; segmentIndex<group.GetSegmentCount (); segmentIndex++)
			{
				BarSegment segment=group.GetSegment (segmentIndex);

				if (!segment.IsEmpty ())
				{
					// Within a category, bars step by series index plus group index, one gap plus
					// one bar width per step. For example, series 1, group 2, gap 2 and width 10
					// place the bar 36 pixels past the mapped category minus the series offset.
					int position=categoryMapper.Map (segment.GetCategory ()) - series.GetOffset () + (series.GetSeriesIndex () + groupIndex)*(series.GetGap () + series.GetBarWidth ());
					int valuePosition=valueMapper.Map (segment.GetValue ());
					Rectangle bar=Rectangle.Empty;

					if (series.GetAxis ().GetPosition ()==AxisPosition.Bottom || series.GetAxis ().GetPosition ()==AxisPosition.Top)
					{
						// A rectangle needs a non-negative size, so the smaller of baseline and
						// value position becomes the origin and the absolute difference becomes
						// the length.
						if (baseline < valuePosition)
							bar = new Rectangle(position, baseline, series.GetBarWidth(), Math.Abs(valuePosition - baseline));
						else
							bar = new Rectangle(position, valuePosition, series.GetBarWidth(), Math.Abs(valuePosition - baseline));
					}

					else
					{
						if (baseline < valuePosition)
							bar=new Rectangle (baseline, position, Math.Abs (valuePosition - baseline), series.GetBarWidth ());
						else
							bar = new Rectangle(valuePosition, position, Math.Abs(valuePosition - baseline), series.GetBarWidth());
					}

					graphics.FillRectangle (brush, bar);
					hitInfos.Add (new BarHitInfo (bar, group, segmentIndex));
				}
			}

			groupIndex++;
		}
	}
}
