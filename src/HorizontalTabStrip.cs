/*
 * Lays items out as stacked full-width rows of equal height and paints them on a white rounded
 * panel. RefreshLayout measures every item, gives each row the tallest height plus 4 pixels and
 * sets each item's position index. PaintContent then uses those bounds and indices to draw the
 * selected row highlighted, the hovered row outlined and the rest as plain text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

/// <summary>
/// список вкладок, расположенных строками одна под другой
/// </summary>
public sealed class HorizontalTabStrip : ItemStrip
{
    public HorizontalTabStrip()
    {
        SetAutoSelect(true);
        BackColor = Color.White;
    }

    public override void RefreshLayout()
    {
        using (Graphics g = CreateGraphics())
        {
            // The first pass finds the tallest content so every row gets the same height. For
            // measured heights 15 and 18, each row is 22 pixels, with tops at the top padding,
            // then plus 22, then plus 44.
            int rowHeight = 0;
            foreach (ItemStrip.ListItem item in Items)
            {
                Size size = DrawingHelper.MeasureContent(g, Font, item.Content);
                rowHeight = Math.Max(rowHeight, size.Height);
            }

            int index = 0;
            int top = GetPadding().Top();
            foreach (ItemStrip.ListItem item in Items)
            {
                item.Bounds = new Rectangle(GetPadding().Left(), top, Width - GetPadding().VerticalInset(), rowHeight + 4);
                // Index is what PaintContent compares with SelectedIndex and what a mouse click
                // selects, so it must match the item's position in Items.
                item.Index = index;
                top += rowHeight + 4;
                index++;
            }
            Invalidate();
        }
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
        base.OnPaintBackground(e);
        e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
        e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
        Rectangle bounds = ClientRectangle;
        Brush background = new SolidBrush(Color.White);
        DrawingHelper.DrawRoundedPanel(e.Graphics, new Pen(SystemColors.ControlDark), background, bounds, 3);
    }

    protected override void PaintContent(Graphics g, Rectangle bounds)
    {
        g.SmoothingMode = SmoothingMode.HighQuality;
        g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
        Rectangle clip = Rectangle.Round(g.VisibleClipBounds);
        Brush selectedText = SystemBrushes.HighlightText;
        Brush text = new SolidBrush(Color.Black);
        Brush selectedBackground = SystemBrushes.Highlight;

        foreach (ItemStrip.ListItem item in Items)
        {
            // Items outside the region being repainted are skipped. A selected row takes
            // precedence over hover.
            if (!item.Bounds.IntersectsWith(clip)) continue;
            bounds = item.Bounds;
            if (item.Index == SelectedIndex)
            {
                DrawingHelper.DrawRoundedPanel(g, new Pen(selectedBackground), selectedBackground, bounds, 3);
                DrawingHelper.DrawContent(g, bounds, Font, selectedText, item.Content);
            }
            else if (item == HoveredItem)
            {
                DrawingHelper.DrawRoundedPanel(g, new Pen(SystemColors.ControlDark), null, bounds, 3);
                DrawingHelper.DrawContent(g, bounds, Font, text, item.Content);
            }
            else
            {
                DrawingHelper.DrawContent(g, bounds, Font, text, item.Content);
            }
        }
    }
}
