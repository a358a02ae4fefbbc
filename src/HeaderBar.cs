using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The bar above the views: the view's name on the left (the frame hides it while the shortcut
/// bar shows the views), the person's name on the right, and between them the header section that
/// the shown view puts in. It takes the height of its text or of that section, whichever is taller.
/// </summary>
public sealed class HeaderBar : BorderedControl
{
	private Label headerLabel;
	private Label subHeaderLabel;
	private Panel userHeader;

	public HeaderBar()
	{
		headerLabel = new Label();
		headerLabel.AutoSize = true;
		headerLabel.BackColor = Color.Transparent;
		headerLabel.Dock = DockStyle.Left;
		headerLabel.TextAlign = ContentAlignment.MiddleLeft;
		subHeaderLabel = new Label();
		subHeaderLabel.AutoSize = true;
		subHeaderLabel.BackColor = Color.Transparent;
		subHeaderLabel.Dock = DockStyle.Right;
		subHeaderLabel.TextAlign = ContentAlignment.MiddleRight;
		userHeader = new Panel();
		userHeader.BackColor = Color.Transparent;
		userHeader.Dock = DockStyle.Fill;
		Controls.Add(userHeader);
		Controls.Add(headerLabel);
		Controls.Add(subHeaderLabel);
		SetPadding(new Insets(2, 4, 4, 2));
	}

	public Label GetHeaderLabel()
	{
		return headerLabel;
	}

	public Label GetSubHeaderLabel()
	{
		return subHeaderLabel;
	}

	public Control GetUserHeader()
	{
		return userHeader;
	}

	public override void RefreshLayout()
	{
		if (headerLabel != null)
		{
			Insets insets = GetPadding();
			Padding = new Padding(insets.Left(), insets.Top(), insets.Right(), insets.Bottom());
			int height = Math.Max(headerLabel.PreferredHeight, subHeaderLabel.PreferredHeight);
			foreach (Control header in userHeader.Controls) height = Math.Max(height, header.GetPreferredSize(Size.Empty).Height);
			Height = height + insets.Top() + insets.Bottom();
		}
		base.RefreshLayout();
	}

	protected override void OnPaintBackground(PaintEventArgs e)
	{
		base.OnPaintBackground(e);
		DrawingHelper.DrawRoundedPanel(e.Graphics, SystemPens.ControlDark, SystemBrushes.ControlDark, ClientRectangle, 3);
	}
}
