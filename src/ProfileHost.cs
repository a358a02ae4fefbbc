using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The Goals view's tab of a chart definition: its editor at the top and the chart it renders
/// below. The editor calls UpdateObject after it saved the definition; the document's list takes
/// the new name, the tab too, and the chart is drawn again.
/// </summary>
public sealed class ProfileHost : TabPage
{
	private RecordBase definition;
	private PictureBox picture;
	private ChartDataSet chart;

	public ProfileHost(RecordBase definition)
	{
		this.definition = definition;
		chart = new ChartDataSet();
		picture = new PictureBox();
		picture.Dock = DockStyle.Fill;
		picture.SizeMode = PictureBoxSizeMode.Zoom;
		Controls.Add(picture);
		Control editor = null;
		if (definition is ProfileData)
			editor = ((ProfileData)definition).CreateEditor(this);
		else if (definition is Profile)
			editor = ((Profile)definition).CreateEditor(this);
		else if (definition is ComparisonChartDefinition)
			editor = ((ComparisonChartDefinition)definition).CreateEditor(this);
		// The editor is laid out at the page's size as it is docked: the window's size until the
		// tab control sizes the page.
		Width = 680;
		Height = 520;
		editor.Dock = DockStyle.Top;
		Controls.Add(editor);
		RefreshChart();
	}

	/// <summary>
	/// The definition was saved: it is filed again under its new name, and the chart redrawn.
	/// </summary>
	public void UpdateObject(string oldName, RecordBase item)
	{
		NamedItemCollection2 list = DiaryDocumentManager.GetActiveDocument().GetObjectives();
		if (list.GetByKey(oldName) == item)
		{
			list.RemoveByKey(oldName);
			list.Add(item);
		}
		DiaryDocumentManager.GetActiveDocument().SetModified(true);
		definition = item;
		RefreshChart();
	}

	private void RefreshChart()
	{
		Text = definition.Name();
		ReportFormatter renderer = null;
		if (definition is ProfileData)
			renderer = ((ProfileData)definition).CreateRenderer();
		else if (definition is Profile)
			renderer = ((Profile)definition).CreateRenderer();
		else if (definition is ComparisonChartDefinition)
			renderer = ((ComparisonChartDefinition)definition).CreateRenderer();
		renderer.Render(chart);
		Bitmap image = new Bitmap(640, 400);
		using (Graphics graphics = Graphics.FromImage(image))
		{
			graphics.Clear(Color.White);
			chart.Draw(graphics, new Rectangle(0, 0, image.Width, image.Height), new System.Collections.ArrayList());
		}
		picture.Image = image;
	}
}
