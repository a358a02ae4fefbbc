using System;
using System.Collections;
using System.Windows.Forms;

/// <summary>
/// The bar at the left of the main window that lists the views, one row each with its icon and
/// name; picking a row shows that view through the frame's VIEWS action.
/// </summary>
public sealed class ShortCutBar : Panel
{
	private HorizontalTabStrip strip;
	private ArrayList views;

	public ShortCutBar()
	{
		views = new ArrayList();
		strip = new HorizontalTabStrip();
		strip.Dock = DockStyle.Fill;
		strip.AddSelectionChangedHandler(new EventHandler(OnSelectionChanged));
		Controls.Add(strip);
	}

	public void SetViews(ArrayList views)
	{
		this.views = views;
		foreach (DiaryView view in views)
		{
			ItemStrip.ListItem item = new ItemStrip.ListItem(view.GetLabel(), view.GetIcon());
			item.SetTag(view);
			strip.GetCollection().Add(item);
		}
	}

	/// <summary>
	/// Marks the view's row. The frame calls this as it shows the view, so the VIEWS action that
	/// the change sends finds that view already shown.
	/// </summary>
	public void SetSelectedView(DiaryView view)
	{
		strip.SetSelectedIndex(views.IndexOf(view));
	}

	private void OnSelectionChanged(object sender, EventArgs e)
	{
		ItemStrip.ListItem item = strip.GetSelectedItem();
		// Under Mono the click that closes an open menu can reach the bar while it is hidden with
		// no diary open; only a shown bar switches views.
		if (item != null && Visible)
			DiaryDocumentManager.GetMainFrame().DoAction(this, ActionId.VIEWS, item.GetTag());
	}
}
