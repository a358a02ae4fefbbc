/*
 * A chart control that paints a ChartDataSet and records each bar's hit rectangle while painting;
 * mouse moves turn those rectangles into tooltips. A document reset reapplies the colours stored
 * in the profile. A right click opens a menu whose print, preview and mail actions come back
 * through DoAction, which renders the table as HTML or saves it to a file and mails it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public sealed class PrintableGridControl : BorderedControl, IActionHandler
{
	/// <summary>
	/// When set, it supplies tooltip text for a hit bar from the data set, the group and the
	/// segment index; otherwise a default text is built.
	/// </summary>
	public SelectionChangedHandler TooltipFunction;

	private ChartDataSet dataSet;

	private System.Collections.ArrayList hitInfos;

	private ToolTip toolTip;

	private bool tooltipsEnabled;

	public PrintableGridControl()
	{
		// Registering RefreshCells means every document reset reapplies the profile colours.
		DiaryDocumentManager.AddResetHandler(new ActionHandler(RefreshCells));
		hitInfos = new System.Collections.ArrayList();
		dataSet = new ChartDataSet();
		dataSet.SetFont(Font);
		tooltipsEnabled = true;
	}

	public ChartDataSet Table()
	{
		return dataSet;
	}

	public bool TooltipsEnabled()
	{
		return tooltipsEnabled;
	}

	public void SetTooltipsEnabled(bool value)
	{
		tooltipsEnabled = value;
	}

	public void RefreshCells()
	{
		ApplyColorStyles();
	}

	public void ApplyColorStyles()
	{
		for (int labelIndex = 0; labelIndex < dataSet.LabelCount(); labelIndex++)
		{
			ChartLabel label = dataSet.GetLabel(labelIndex);
			for (int groupIndex = 0; groupIndex < label.GetGroupCount(); groupIndex++)
			{
				BarGroup group = label.GetGroup(groupIndex);
				// Only groups whose style is still a ChangeKind with a Color value type are
				// changed; the style is overwritten with the profile's value for that kind.
				if (group.GetStyle() is ChangeKind)
				{
					ChangeKind kind = (ChangeKind)group.GetStyle();
					if (kind.ValueType() == typeof(Color))
					{
						group.SetStyle(DiaryDocumentManager.GetProfile().GetValue(kind));
					}
				}
			}
		}
		Invalidate();
	}

	protected override void PaintContent(Graphics g, Rectangle bounds)
	{
		// Hit rectangles are rebuilt on every paint, so tooltips follow the latest layout, and
		// before the first paint none exist.
		hitInfos.Clear();
		dataSet.Draw(g, GetContentBounds(), hitInfos);
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		if (tooltipsEnabled)
		{
			if (toolTip == null)
			{
				toolTip = new ToolTip();
			}
			string oldText = toolTip.GetToolTip(this);
			string text = string.Empty;
			// There is no break, so if rectangles overlap the last matching bar wins; no match
			// leaves the text empty, which clears the tooltip.
			foreach (BarHitInfo hit in hitInfos)
			{
				if (hit.Bounds().Contains(e.X, e.Y))
				{
					if (TooltipFunction != null)
					{
						text = TooltipFunction(dataSet, hit.Group(), hit.Index());
					}
					else
					{
						// Default text: group style, separator, segment index, separator, and the
						// segment's display string.
						object[] parts = new object[5];
						parts[0] = hit.Group().GetStyle();
						parts[1] = Resources2.ResolveString(475928756);
						parts[2] = hit.Index();
						parts[3] = Resources2.ResolveString(475928756);
						parts[4] = hit.Group().GetSegment(hit.Index()).ToDisplayString();
						text = string.Concat(parts);
					}
				}
			}
			// If the reported major version is above 4 and the minor version above 0, the tooltip
			// is set on every move; otherwise only when the text has changed.
			if (Environment.OSVersion.Version.Major > 4 && Environment.OSVersion.Version.Minor > 0)
			{
				toolTip.SetToolTip(this, text);
			}
			else
			{
				if (text != oldText)
				{
					toolTip.SetToolTip(this, text);
				}
			}
		}
	}

	protected override void OnFontChanged(EventArgs e)
	{
		dataSet.SetFont(Font);
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Right)
		{
			ShowContextMenu(e.X, e.Y);
		}
		base.OnMouseUp(e);
	}

	private void ShowContextMenu(int x, int y)
	{
		ContextMenu menu = new ActionContextMenu();
		menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.PrintChart, this));
		menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.PrintPreview, this));
		menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SendByMail, this));
		menu.Show(this, new Point(x, y));
	}

	public void DoAction(object sender, ActionId action, object parameter)
	{
		int width;
		int height;
		string html;
		string page;
		switch (action)
		{
			// Print and preview build the same page from the profile's print size and differ only
			// in the main-frame call they make.
			case ActionId.Print:
			case ActionId.PrintChart:
				width = DiaryDocumentManager.GetProfile().GetInt(ChangeKind.PrintWidth);
				height = DiaryDocumentManager.GetProfile().GetInt(ChangeKind.PrintHeight);
				html = Table().ToHtml(width, height);
				page = string.Format(DiaryDocumentManager.GetHelpManager().GetTemplate(Resources2.ResolveString(475928739)), Resources2.ResolveString(475928962), html);
				DiaryDocumentManager.GetMainFrame().printInBrowser(page);
				break;
			case ActionId.PrintPreview:
				width = DiaryDocumentManager.GetProfile().GetInt(ChangeKind.PrintWidth);
				height = DiaryDocumentManager.GetProfile().GetInt(ChangeKind.PrintHeight);
				html = Table().ToHtml(width, height);
				page = string.Format(DiaryDocumentManager.GetHelpManager().GetTemplate(Resources2.ResolveString(475928739)), Resources2.ResolveString(475928962), html);
				DiaryDocumentManager.GetMainFrame().printPreviewInBrowser(page);
				break;
			case ActionId.SendByMail:
				width = DiaryDocumentManager.GetProfile().GetInt(ChangeKind.PrintWidth);
				height = DiaryDocumentManager.GetProfile().GetInt(ChangeKind.PrintHeight);
				// Fixed file name in the temp folder, so each mailing overwrites the previous
				// file.
				string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Resources2.ResolveString(475928751));
				Table().SaveToFile(path, width, height);
				ExportJob job = new ExportJob(Resources2.ResolveString(475928415), Resources2.ResolveString(475928437));
				job.GetAttachments().Add(path);
				// Send blocks until the mail client has taken the message.
				job.Send();
				break;
		}
	}

	public bool IsActionEnabled(object sender, ActionId action, object parameter)
	{
		return true;
	}

	public bool IsActionChecked(object sender, ActionId action, object parameter)
	{
		return false;
	}
}
