using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The header of the diary views: the shown date in large type, with the day navigation (today,
/// previous and next day) and the zoom of its type.
/// </summary>
public sealed class dh : BorderedControl, IActionHandler
{
	private const float DefaultSize = 14f;
	private const float MinimumSize = 8f;
	private const float MaximumSize = 32f;
	private float size;

	public dh()
	{
		SetPadding(new Insets(4, 4, 4, 4));
		BackColor = SystemColors.Window;
		ApplySize(DefaultSize);
	}

	private void ApplySize(float value)
	{
		size = value;
		Font = new Font(SystemFonts.DefaultFont.FontFamily, size, FontStyle.Bold);
		RefreshLayout();
		Invalidate();
	}

	/// <summary>The header bar that holds this header takes its height from the preferred one.</summary>
	public override void RefreshLayout()
	{
		HeaderBar bar = Parent == null ? null : Parent.Parent as HeaderBar;
		if (bar != null) bar.RefreshLayout();
		base.RefreshLayout();
	}

	public override Size GetPreferredSize(Size proposedSize)
	{
		return new Size(proposedSize.Width, Font.Height + GetPadding().HorizontalInset());
	}

	protected override void PaintContent(Graphics graphics, Rectangle bounds)
	{
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags = StringFormatFlags.NoWrap;
		format.Trimming = StringTrimming.EllipsisCharacter;
		format.LineAlignment = StringAlignment.Center;
		graphics.DrawString(Text, Font, SystemBrushes.WindowText, bounds, format);
	}

	/// <summary>Sets the document's date; its date-change signal shows the views again with it.</summary>
	private void ShowDate(DateTime date)
	{
		DiaryDocumentManager.GetActiveDocument().SetDate(date);
	}

	public void DoAction(object sender, ActionId action, object arg)
	{
		DiaryDocument document = DiaryDocumentManager.GetActiveDocument();
		switch (action)
		{
			case ActionId.ZoomIn: ApplySize(Math.Min(size + 2f, MaximumSize)); break;
			case ActionId.ZoomOut: ApplySize(Math.Max(size - 2f, MinimumSize)); break;
			case ActionId.ZoomReset: ApplySize(DefaultSize); break;
			case ActionId.Today: ShowDate(DateTime.Today); break;
			case ActionId.PreviousDay: ShowDate(document.GetCurrentDate().AddDays(-1)); break;
			case ActionId.NextDay: ShowDate(document.GetCurrentDate().AddDays(1)); break;
		}
	}

	public bool IsActionEnabled(object sender, ActionId action, object arg)
	{
		switch (action)
		{
			case ActionId.ZoomIn: return size < MaximumSize;
			case ActionId.ZoomOut: return size > MinimumSize;
			case ActionId.ZoomReset: return size != DefaultSize;
		}
		return DiaryDocumentManager.GetActiveDocument() != null;
	}

	public bool IsActionChecked(object sender, ActionId action, object arg)
	{
		return false;
	}
}
