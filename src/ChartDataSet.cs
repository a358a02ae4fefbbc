using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// A chart: an index axis, the layers (value axis, renderer and series) drawn against it, margins,
/// a title and a legend. It draws into any rectangle of a Graphics, and into an image for printing
/// and mail.
/// </summary>
public sealed class ChartDataSet
{
	private const int TickLength = 4;

	private ValueAxis indexAxis;
	private ArrayList labels;
	private Insets margins;
	private string title;
	private bool legendVisible;
	private Font font;

	public ChartDataSet()
	{
		labels = new ArrayList();
		margins = new Insets(0, 0, 0, 0);
		title = string.Empty;
		font = Control.DefaultFont;
	}

	public void SetFont(Font value)
	{
		font = value;
	}

	public void SetIndexAxis(ValueAxis axis)
	{
		indexAxis = axis;
	}

	public void AddModel(ChartLabel label)
	{
		labels.Add(label);
	}

	public void SetMargins(Insets value)
	{
		margins = value;
	}

	public void SetTitle(string value)
	{
		title = value == null ? string.Empty : value;
	}

	public void SetLegendVisible(bool value)
	{
		legendVisible = value;
	}

	public int LabelCount()
	{
		return labels.Count;
	}

	public ChartLabel GetLabel(int index)
	{
		return (ChartLabel)labels[index];
	}

	public void Clear()
	{
		labels.Clear();
		indexAxis = null;
		title = string.Empty;
	}

	/// <summary>
	/// Fits each value axis to the values now in its series that lie on the index axis (see
	/// ValueAxis.FitRange).
	/// </summary>
	public void Recompute()
	{
		if (indexAxis == null)
			return;
		foreach (ChartLabel label in labels)
			label.FitRange(indexAxis);
	}

	/// <summary>
	/// Draws the chart into bounds and adds a BarHitInfo for every bar or marker drawn.
	/// </summary>
	public void Draw(Graphics graphics, Rectangle bounds, ArrayList hitInfos)
	{
		Rectangle area = new Rectangle(bounds.X + margins.Left(), bounds.Y + margins.Top(), bounds.Width - margins.Left() - margins.Right(), bounds.Height - margins.Top() - margins.Bottom());
		int lineHeight = (int)Math.Ceiling(font.GetHeight(graphics));
		if (area.Width <= 0 || area.Height <= 0)
			return;
		if (title.Length > 0)
		{
			StringFormat centred = new StringFormat();
			centred.Alignment = StringAlignment.Center;
			Font bold = new Font(font, FontStyle.Bold);
			graphics.DrawString(title, bold, Brushes.Black, new RectangleF(area.X, area.Y, area.Width, lineHeight + 2), centred);
			bold.Dispose();
			area = new Rectangle(area.X, area.Y + lineHeight + 4, area.Width, area.Height - lineHeight - 4);
		}
		if (legendVisible)
		{
			area.Height -= lineHeight + 4;
			DrawLegend(graphics, new Rectangle(area.X, area.Bottom + 4, area.Width, lineHeight));
		}
		if (indexAxis == null)
			return;

		// The axes take their room from the outside in: the first axis on a side is next to the plot.
		ArrayList axes = new ArrayList();
		axes.Add(indexAxis);
		foreach (ChartLabel label in labels)
			if (!axes.Contains(label.GetValueRange()))
				axes.Add(label.GetValueRange());
		int[] room = new int[4];
		Hashtable distance = new Hashtable();
		foreach (ValueAxis axis in axes)
		{
			distance[axis] = room[(int)axis.GetPosition()];
			room[(int)axis.GetPosition()] += GetThickness(graphics, axis, lineHeight);
		}
		Rectangle plot = new Rectangle(area.X + room[(int)AxisPosition.Left], area.Y + room[(int)AxisPosition.Top], area.Width - room[(int)AxisPosition.Left] - room[(int)AxisPosition.Right], area.Height - room[(int)AxisPosition.Top] - room[(int)AxisPosition.Bottom]);
		if (plot.Width <= 0 || plot.Height <= 0)
			return;

		Pen gridPen = new Pen(Color.LightGray);
		foreach (ValueAxis axis in axes)
			if (axis.GetGridVisible())
				foreach (double tick in GetTicks(axis))
				{
					int pixel = new ScaleMapper(axis, plot).Map(tick);
					if (axis.IsVertical())
						graphics.DrawLine(gridPen, plot.Left, pixel, plot.Right, pixel);
					else
						graphics.DrawLine(gridPen, pixel, plot.Top, pixel, plot.Bottom);
				}
		gridPen.Dispose();

		// Each category shares 80% of its width among the bar places of all layers: one per series
		// for side-by-side layers, one per layer for stacked ones.
		int places = 0;
		foreach (ChartLabel label in labels)
			places += label.GetRenderer().GetRenderMode() == RenderMode.Stacked ? 1 : label.GetGroupCount();
		double span = Math.Abs(indexAxis.GetHigh() - indexAxis.GetLow());
		double categoryPixels = (indexAxis.IsVertical() ? plot.Height : plot.Width) * indexAxis.GetTickSpacing() / (span == 0d ? 1d : span);
		int gap = places > 1 ? 1 : 0;
		int barWidth = Math.Max(1, ((int)(categoryPixels * 0.8) - (places - 1) * gap) / Math.Max(1, places));
		int offset = (places * barWidth + (places - 1) * gap) / 2;

		Region clip = graphics.Clip;
		graphics.IntersectClip(plot);
		int place = 0;
		foreach (ChartLabel label in labels)
		{
			label.GetRenderer().DrawBars(graphics, plot, new BarSeries(indexAxis, plot, offset, place, gap, barWidth), label, hitInfos);
			place += label.GetRenderer().GetRenderMode() == RenderMode.Stacked ? 1 : label.GetGroupCount();
		}
		graphics.Clip = clip;

		graphics.DrawRectangle(Pens.Gray, plot.X, plot.Y, plot.Width - 1, plot.Height - 1);
		foreach (ValueAxis axis in axes)
			DrawAxis(graphics, axis, plot, (int)distance[axis], lineHeight);
	}

	/// <summary>
	/// The room an axis takes beside the plot: labels (as wide as its sample text or its end
	/// labels), tick marks and title.
	/// </summary>
	private int GetThickness(Graphics graphics, ValueAxis axis, int lineHeight)
	{
		int thickness = TickLength + 2;
		if (axis.GetTitle().Length > 0)
			thickness += lineHeight + 2;
		if (!axis.GetLabelsVisible())
			return thickness;
		if (!axis.IsVertical())
			return thickness + lineHeight;
		return thickness + GetLabelWidth(graphics, axis);
	}

	private int GetLabelWidth(Graphics graphics, ValueAxis axis)
	{
		float width = graphics.MeasureString(axis.GetSampleText(), font).Width;
		width = Math.Max(width, graphics.MeasureString(axis.FormatLabel(axis.GetLow()), font).Width);
		width = Math.Max(width, graphics.MeasureString(axis.FormatLabel(axis.GetHigh()), font).Width);
		return (int)Math.Ceiling(width);
	}

	/// <summary>
	/// The multiples of the tick spacing within the axis' range; for example -0.5 to 13.5 with a
	/// spacing of 1 gives 0 to 13.
	/// </summary>
	private ArrayList GetTicks(ValueAxis axis)
	{
		ArrayList ticks = new ArrayList();
		double step = axis.GetTickSpacing();
		double low = Math.Min(axis.GetLow(), axis.GetHigh());
		double high = Math.Max(axis.GetLow(), axis.GetHigh());
		if (step <= 0d)
			return ticks;
		for (double k = Math.Ceiling(low / step - 1e-9); k <= Math.Floor(high / step + 1e-9) && ticks.Count < 1000; k++)
			ticks.Add(k * step);
		return ticks;
	}

	private void DrawAxis(Graphics graphics, ValueAxis axis, Rectangle plot, int distance, int lineHeight)
	{
		AxisPosition position = axis.GetPosition();
		// The axis line, and the sign that points from it away from the plot.
		int line = position == AxisPosition.Left ? plot.Left - distance : position == AxisPosition.Right ? plot.Right + distance : position == AxisPosition.Top ? plot.Top - distance : plot.Bottom + distance;
		int outward = position == AxisPosition.Left || position == AxisPosition.Top ? -1 : 1;
		if (axis.IsVertical())
			graphics.DrawLine(Pens.Black, line, plot.Top, line, plot.Bottom);
		else
			graphics.DrawLine(Pens.Black, plot.Left, line, plot.Right, line);

		ScaleMapper mapper = new ScaleMapper(axis, plot);
		ArrayList ticks = GetTicks(axis);
		// Labels are thinned out so that they do not overlap: on a date axis with a sample text as
		// wide as 3 ticks, every third tick is labelled.
		int labelSize = axis.IsVertical() ? lineHeight : Math.Max(GetLabelWidth(graphics, axis), 1);
		int every = 1;
		if (ticks.Count > 1)
		{
			int tickPixels = Math.Max(1, Math.Abs(mapper.Map((double)ticks[1]) - mapper.Map((double)ticks[0])));
			every = (labelSize + 3 + tickPixels - 1) / tickPixels;
		}
		StringFormat format = new StringFormat();
		format.LineAlignment = StringAlignment.Center;
		format.Alignment = position == AxisPosition.Left ? StringAlignment.Far : position == AxisPosition.Right ? StringAlignment.Near : StringAlignment.Center;
		for (int i = 0; i < ticks.Count; i++)
		{
			double tick = (double)ticks[i];
			int pixel = mapper.Map(tick);
			if (axis.GetShowPoints())
			{
				if (axis.IsVertical())
					graphics.DrawLine(Pens.Black, line, pixel, line + outward * TickLength, pixel);
				else
					graphics.DrawLine(Pens.Black, pixel, line, pixel, line + outward * TickLength);
			}
			if (!axis.GetLabelsVisible() || i % every != 0)
				continue;
			string text = axis.FormatLabel(tick);
			int labelStart = line + outward * (TickLength + 2);
			if (axis.IsVertical())
				graphics.DrawString(text, font, Brushes.Black, new PointF(labelStart, pixel), format);
			else
				graphics.DrawString(text, font, Brushes.Black, new PointF(pixel, labelStart + outward * lineHeight / 2), format);
		}

		if (axis.GetTitle().Length == 0)
			return;
		int titleCentre = line + outward * (GetThickness(graphics, axis, lineHeight) - lineHeight / 2 - 1);
		StringFormat centred = new StringFormat();
		centred.Alignment = StringAlignment.Center;
		centred.LineAlignment = StringAlignment.Center;
		if (axis.IsVertical())
		{
			System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
			graphics.TranslateTransform(titleCentre, plot.Top + plot.Height / 2);
			graphics.RotateTransform(-90f);
			graphics.DrawString(axis.GetTitle(), font, Brushes.Black, new PointF(0, 0), centred);
			graphics.Restore(state);
		}
		else
			graphics.DrawString(axis.GetTitle(), font, Brushes.Black, new PointF(plot.Left + plot.Width / 2, titleCentre), centred);
	}

	/// <summary>
	/// One row: a box in each series' colour followed by its name.
	/// </summary>
	private void DrawLegend(Graphics graphics, Rectangle row)
	{
		int x = row.X;
		foreach (ChartLabel label in labels)
			for (int i = 0; i < label.GetGroupCount(); i++)
			{
				BarGroup group = label.GetGroup(i);
				Brush brush = new SolidBrush(group.GetColor());
				graphics.FillRectangle(brush, x, row.Y + 2, row.Height - 4, row.Height - 4);
				brush.Dispose();
				x += row.Height;
				graphics.DrawString(group.GetName(), font, Brushes.Black, x, row.Y);
				x += (int)Math.Ceiling(graphics.MeasureString(group.GetName(), font).Width) + 8;
			}
	}

	private Bitmap CreateImage(int width, int height)
	{
		Bitmap image = new Bitmap(width, height);
		Graphics graphics = Graphics.FromImage(image);
		graphics.Clear(Color.White);
		Draw(graphics, new Rectangle(0, 0, width, height), new ArrayList());
		graphics.Dispose();
		return image;
	}

	/// <summary>
	/// The chart drawn at the given size, as an HTML image element that holds the PNG image.
	/// </summary>
	public string ToHtml(int width, int height)
	{
		Bitmap image = CreateImage(width, height);
		MemoryStream stream = new MemoryStream();
		image.Save(stream, ImageFormat.Png);
		image.Dispose();
		return "<img src=\"data:image/png;base64," + Convert.ToBase64String(stream.ToArray()) + "\" width=\"" + width + "\" height=\"" + height + "\" alt=\"" + System.Web.HttpUtility.HtmlEncode(title) + "\">";
	}

	/// <summary>
	/// Saves the chart drawn at the given size as a PNG file.
	/// </summary>
	public void SaveToFile(string path, int width, int height)
	{
		Bitmap image = CreateImage(width, height);
		image.Save(path, ImageFormat.Png);
		image.Dispose();
	}
}
