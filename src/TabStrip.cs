/*
 * Lays tabs side by side in one row and paints them as raised tabs attached to a top or bottom
 * edge. RefreshLayout measures every tab, shrinks all tabs evenly when they are too wide in total
 * and records where the last tab ends. PaintContent uses that end, the placement and the selected
 * index to draw the baseline, the selected tab's edges and the separators.
 */
using System;
using System.Drawing;

/// <summary>
/// полоса вкладок в одну строку
/// </summary>
public sealed class TabStrip : ItemStrip
{
    private int tabsRight;
    private TabPlacement placement;

    public TabStrip()
    {
        placement = TabPlacement.Bottom;
        // Height follows the font: a 13-pixel font gives a 23-pixel strip. RefreshLayout
        // recalculates it in case the font has changed.
        Height = Font.Height + 10;
    }

    public TabPlacement GetPlacement()
    {
        return placement;
    }

    public void SetPlacement(TabPlacement value)
    {
        placement = value;
        Invalidate();
    }

    public override void RefreshLayout()
    {
        Height = Font.Height + 10;
        using (Graphics g = CreateGraphics())
        {
            int totalWidth = 0;
            int index = 0;
            foreach (ItemStrip.ListItem item in Items)
            {
                Size size = DrawingHelper.MeasureContent(g, Font, item.Content);
                item.TextWidth = size.Width + 6;
                item.Index = index;
                totalWidth += item.TextWidth;
                index++;
            }

            int overflow = Math.Max(0, totalWidth - (Width - 4));
            int shrink = 0;
            // Every tab loses the same amount, rounded up by one. Three tabs totalling 300 pixels
            // in a 200-pixel strip overflow by 300 - 196 = 104, so each shrinks by 104 / 3 + 1 =
            // 35, which is 105 pixels in all.
            if (overflow > 0 && Items.Count > 0) shrink = overflow / Items.Count + 1;

            int left = 3;
            foreach (ItemStrip.ListItem item in Items)
            {
                int width = item.TextWidth - shrink;
                item.Bounds = new Rectangle(left, 0, width, Height);
                left += width;
            }
            // Right edge of the last tab, where PaintContent draws the trailing separator.
            tabsRight = left;
            Invalidate();
        }
    }

    protected override void PaintContent(Graphics g, Rectangle bounds)
    {
        if (placement == TabPlacement.Top)
        {
            g.DrawLine(SystemPens.ControlLightLight, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
            // The separator after the last tab is skipped when that tab is selected, because the
            // selected tab draws its own right edge.
            if (SelectedIndex != Items.Count - 1) g.DrawLine(SystemPens.ControlDark, tabsRight + 1, bounds.Top + 3, tabsRight + 1, bounds.Bottom - 4);
        }
        else
        {
            g.DrawLine(Pens.Black, bounds.Left, bounds.Top, bounds.Right, bounds.Top);
            if (SelectedIndex != Items.Count - 1) g.DrawLine(SystemPens.ControlDark, tabsRight + 1, bounds.Top + 3, tabsRight + 1, bounds.Bottom - 4);
        }

        Rectangle clip = Rectangle.Round(g.VisibleClipBounds);
        foreach (ItemStrip.ListItem item in Items)
        {
            if (!item.Bounds.IntersectsWith(clip)) continue;
            bounds = item.Bounds;
            Rectangle textBounds = bounds;
            textBounds.Inflate(-2, -2);
            if (item.Index == SelectedIndex)
            {
                if (placement == TabPlacement.Top)
                {
                    // The selected tab is filled with the control colour and given light left and
                    // top edges and a dark right edge. Its bottom stays open toward the baseline.
                    g.FillRectangle(SystemBrushes.Control, bounds.Left + 1, bounds.Top + 2, bounds.Width - 3, bounds.Height - 2);
                    g.DrawLine(SystemPens.ControlLightLight, bounds.Left, bounds.Top + 1, bounds.Left, bounds.Bottom);
                    g.DrawLine(SystemPens.ControlLightLight, bounds.Left + 1, bounds.Top + 1, bounds.Right - 2, bounds.Top + 1);
                    g.DrawLine(Pens.Black, bounds.Right - 2, bounds.Bottom - 1, bounds.Right - 2, bounds.Top + 2);
                }
                else
                {
                    // Bottom placement mirrors the shape: a light left edge and dark bottom and
                    // right edges. The top stays open where it meets the black line along the
                    // strip's top.
                    g.FillRectangle(SystemBrushes.Control, bounds.Left + 1, bounds.Top, bounds.Width - 3, bounds.Height - 2);
                    g.DrawLine(SystemPens.ControlLightLight, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom - 2);
                    g.DrawLine(Pens.Black, bounds.Left + 1, bounds.Bottom - 2, bounds.Right - 2, bounds.Bottom - 2);
                    g.DrawLine(Pens.Black, bounds.Right - 2, bounds.Bottom - 2, bounds.Right - 2, bounds.Top);
                    g.DrawLine(Pens.Black, bounds.Right - 2, bounds.Top, bounds.Right - 1, bounds.Top);
                }
                DrawingHelper.DrawContent(g, textBounds, Font, SystemBrushes.ControlText, item.Content);
            }
            else
            {
                DrawingHelper.DrawContent(g, textBounds, Font, SystemBrushes.ControlDark, item.Content);
                // Unselected tabs get a left separator, except the first tab and the tab just
                // right of the selected one, whose neighbour already draws an edge there.
                if (item.Index != 0 && SelectedIndex != item.Index - 1)
                    g.DrawLine(SystemPens.ControlDark, bounds.Left, bounds.Top + 3, bounds.Left, bounds.Bottom - 4);
            }
        }
    }
}
