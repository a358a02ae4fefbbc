/*
 * xUnit tests that draw ChartDataSet instances onto bitmaps. They check the positions of the
 * returned hit rectangles, pixel colours, value-axis ranges after Recompute, and the data-URI
 * image from ToHtml. Each test builds a value axis inside a ChartModel with a renderer and a
 * separate index axis on the data set, then draws through the Draw helper.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using Xunit;

public class ChartTests
{
    static AxisOptions Axis(AxisPosition position, double min, double max, double step)
    {
        AxisOptions axis = new AxisOptions(position);
        axis.Minimum = min;
        axis.Maximum = max;
        axis.SetTickSpacing(step);
        return axis;
    }

    static ChartSeries Series(string name, Color color, params double[] values)
    {
        ChartSeries series = new ChartSeries(name, color);
        foreach (double v in values) series.AddValue(v);
        return series;
    }

    /// <summary>
    /// Clears the bitmap to white first, so pixel checks can tell bars from background. It draws
    /// into a rectangle covering the whole image, and hits collects one BarHitInfo per drawn value.
    /// </summary>
    static ArrayList Draw(ChartDataSet data, Bitmap image)
    {
        ArrayList hits = new ArrayList();
        using (Graphics g = Graphics.FromImage(image))
        {
            g.Clear(Color.White);
            data.Draw(g, new Rectangle(0, 0, image.Width, image.Height), hits);
        }
        return hits;
    }

    [Fact]
    public void BarChartBarsLandWhereTheScalePutsThem()
    {
        ChartModel model = new ChartModel(Axis(AxisPosition.Left, 0, 500, 50), new BarRenderer());
        double[] values = new double[14];
        for (int i = 0; i < 14; i++) values[i] = i * 30;
        model.AddSeries(Series("energy", Color.Red, values));
        ChartDataSet data = new ChartDataSet();
        // An index axis from -0.5 to 13.5 gives each of the 14 places a slot one unit wide,
        // centred on its index.
        data.SetIndexAxis(Axis(AxisPosition.Bottom, -0.5, 13.5, 1));
        data.AddModel(model);
        data.SetTitle("14 days");
        Bitmap image = new Bitmap(420, 200);
        ArrayList hits = Draw(data, image);

        Assert.Equal(14, hits.Count);
        // Bar 1 is the reference rather than bar 0, whose value 0 gives no height. Bar 13 has
        // value 390 = 13 * 30, so it is 13 times as tall, allowing a pixel of rounding per step.
        Rectangle first = ((BarHitInfo)hits[1]).Bounds(), last = ((BarHitInfo)hits[13]).Bounds();
        Assert.Equal(13, ((BarHitInfo)hits[13]).Index());
        // One category apart on the index axis is the same distance everywhere, and the heights
        // follow the values from the common baseline 0.
        int step = ((BarHitInfo)hits[2]).Bounds().X - first.X;
        Assert.InRange(last.X - first.X, 12 * step - 12, 12 * step + 12);
        Assert.Equal(first.Bottom, last.Bottom);
        Assert.InRange(last.Height, 13 * first.Height - 13, 13 * first.Height + 13);
        // One pixel inside the top of the last bar is red, and two pixels above it is still
        // background.
        Assert.Equal(Color.Red.ToArgb(), image.GetPixel(last.X + last.Width / 2, last.Y + 1).ToArgb());
        Assert.Equal(Color.White.ToArgb(), image.GetPixel(last.X + last.Width / 2, last.Y - 2).ToArgb());
    }

    [Fact]
    public void StackedBarsPutEachPieceWhereThePreviousEnds()
    {
        ChartModel model = new ChartModel(Axis(AxisPosition.Bottom, 0, 100, 10), new ChartStyle());
        // With the value axis at the bottom and the index axis on the left, the bars run sideways.
        // Fat 30 and protein 70 at place 0 give a width ratio of 70 / 30, about 2.33.
        model.AddSeries(Series("fat", Color.Gold, 30, 50));
        model.AddSeries(Series("protein", Color.Green, 70, 50));
        ChartDataSet data = new ChartDataSet();
        data.SetIndexAxis(Axis(AxisPosition.Left, -0.5, 1.5, 1));
        data.AddModel(model);
        ArrayList hits = Draw(data, new Bitmap(300, 120));

        // Hits come series by series: hits[0] is fat at place 0, hits[1] is fat at place 1, and
        // hits[2] is protein at place 0.
        Rectangle fat = ((BarHitInfo)hits[0]).Bounds(), protein = ((BarHitInfo)hits[2]).Bounds();
        Assert.Equal(fat.Right, protein.Left);
        Assert.Equal(fat.Y, protein.Y);
        Assert.InRange((double)protein.Width / fat.Width, 2.2, 2.5);
        // The two places lie one above the other: place 0 at the bottom.
        Assert.True(((BarHitInfo)hits[1]).Bounds().Bottom < fat.Top);
    }

    [Fact]
    public void RecomputeFitsValueAxisToTheBarsOnTheIndexAxis()
    {
        // Minimum is above Maximum here, and the test expects Recompute to take the range from the
        // points inside the window, giving low 0 and high 80.
        AxisOptions values = Axis(AxisPosition.Left, 5000, 0, 1);
        ChartModel model = new ChartModel(values, new DetailedHandler());
        ChartSeries series = new ChartSeries("weight");
        series.AddPoint(3, 80);
        series.AddPoint(-4, 99); // before the window: not shown, not counted
        model.AddSeries(series);
        ChartDataSet data = new ChartDataSet();
        data.SetIndexAxis(Axis(AxisPosition.Bottom, -0.5, 59.5, 1));
        data.AddModel(model);
        data.Recompute();
        Assert.Equal(0, values.GetLow());
        Assert.Equal(80, values.GetHigh());

        // With a set range of 0 to 500, a point at 620 raises the high end. Once the points are
        // cleared, the high end falls back to the set 500.
        values.Minimum = 0;
        values.Maximum = 500;
        series.AddPoint(5, 620);
        data.Recompute();
        Assert.Equal(620, values.GetHigh());
        series.Clear();
        data.Recompute();
        Assert.Equal(500, values.GetHigh());
    }

    [Fact]
    public void LineSeriesMarksItsPointsAndSkipsEmptyOnes()
    {
        ChartModel model = new ChartModel(Axis(AxisPosition.Left, 0, 40, 10), new DetailedHandler());
        ChartSeries line = Series("line", Color.Blue, 10);
        // The empty value keeps its place, so only two points are marked and the second still
        // reports index 2. Since 30 lies above 10, its mark has the smaller y.
        line.AddEmpty();
        line.AddValue(30);
        line.SetAsLine(true);
        line.SetMarkersVisible(true);
        model.AddSeries(line);
        ChartDataSet data = new ChartDataSet();
        data.SetIndexAxis(Axis(AxisPosition.Bottom, -0.5, 2.5, 1));
        data.AddModel(model);
        ArrayList hits = Draw(data, new Bitmap(200, 100));

        Assert.Equal(2, hits.Count);
        Rectangle a = ((BarHitInfo)hits[0]).Bounds(), b = ((BarHitInfo)hits[1]).Bounds();
        Assert.Equal(2, ((BarHitInfo)hits[1]).Index());
        Assert.True(b.X > a.X && b.Y < a.Y);
    }

    [Fact]
    public void ToHtmlGivesAnImageOfTheChart()
    {
        ChartModel model = new ChartModel(Axis(AxisPosition.Left, 0, 10, 1), new BarRenderer());
        model.AddSeries(Series("s", Color.Red, 5, 10));
        ChartDataSet data = new ChartDataSet();
        data.SetIndexAxis(Axis(AxisPosition.Bottom, -0.5, 1.5, 1));
        data.AddModel(model);
        data.SetTitle("A & B");

        string html = data.ToHtml(320, 160);
        Assert.StartsWith("<img src=\"data:image/png;base64,", html);
        Assert.Contains("alt=\"A &amp; B\"", html);
        // Starting the search for '"' at 10 skips the quote that opens src at position 9. The
        // substring therefore runs from after the comma to the closing quote.
        string base64 = html.Substring(html.IndexOf(',') + 1, html.IndexOf('"', 10) - html.IndexOf(',') - 1);
        using (Bitmap image = new Bitmap(new MemoryStream(Convert.FromBase64String(base64))))
        {
            Assert.Equal(new Size(320, 160), image.Size);
            Bitmap drawn = new Bitmap(320, 160);
            ArrayList hits = Draw(data, drawn);
            Rectangle bar = ((BarHitInfo)hits[1]).Bounds();
            // The bar for value 10, located by drawing at the same 320 by 160 size, is red in the
            // decoded image too, so ToHtml draws the same layout.
            Assert.Equal(Color.Red.ToArgb(), image.GetPixel(bar.X + 1, bar.Y + 1).ToArgb());
        }
    }
}
