/*
 * Hosts a TimelineGrid and its time scale inside a bordered scrolling frame. Attach connects the
 * grid and the scale to one shared ScrollablePanel and turns off multi-select and tab stops. It
 * also makes every repaint request from the scale re-lay out the grid through Refresh.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// панель с прокруткой для сетки времени и ее шкалы
/// </summary>
public class HostPanel : BorderedControl
{
    protected ScrollablePanel Frame;
    protected TimelineGrid Host;

    public HostPanel()
    {
    }

    public void Attach(TimelineGrid grid)
    {
        Host = grid;
        ColumnModel scale = Host.GetTimeScale();
        scale.AddRepaintHandler(new PaintHandler(Refresh));
        scale.BackColor = SystemColors.Control;
        Frame = new ScrollablePanel();
        Frame.SetBorder(new BorderRenderer(ButtonBorderStyle.Inset));
        Host.SetMultiSelect(false);
        Host.SetScroller(Frame);
        scale.SetScroller(Frame);
        Frame.SetContent(Host, scale, null);
        Frame.TabStop = false;
        scale.TabStop = false;
        TabStop = false;
        Frame.Dock = DockStyle.Fill;
        Controls.Add(Frame);
    }

    public TimelineGrid GetHost()
    {
        return Host;
    }

    public ScrollablePanel GetFrame()
    {
        return Frame;
    }

    public ColumnModel GetContentPanel()
    {
        return Host.GetTimeScale();
    }

    /// <summary>
    /// Hides Control.Refresh. Attach must run first, because Host stays null until then.
    /// </summary>
    public new virtual void Refresh()
    {
        Host.RefreshLayout();
    }
}
