/*
 * Shows one page control at a time above a bottom-placed TabStrip. Each page is a strip item
 * tagged with its control. When the strip's selection changes, OnTabSelected moves the tagged
 * control into the page panel and calls the active-changed handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// контейнер страниц с полосой вкладок снизу
/// </summary>
public sealed class TabContainer : BorderedControl
{
    private EventHandler activeChanged;
    private TabStrip strip;
    private Panel pagePanel;
    private Control activeControl;

    public TabContainer()
    {
        strip = new TabStrip();
        strip.AddSelectionChangedHandler(new EventHandler(OnTabSelected));
        strip.Dock = DockStyle.Bottom;
        strip.SetPlacement(TabPlacement.Bottom);
        strip.BackColor = SystemColors.ControlLightLight;
        pagePanel = new Panel();
        pagePanel.Dock = DockStyle.Fill;
        Controls.Add(pagePanel);
        // The strip is added last. WinForms docks controls in reverse order of addition, so the
        // strip claims its bottom row before the panel fills the rest.
        Controls.Add(strip);
    }

    public void AddActiveChangedHandler(EventHandler handler)
    {
        activeChanged += handler;
    }

    public void RemoveActiveChangedHandler(EventHandler handler)
    {
        activeChanged -= handler;
    }

    public void AddPage(ItemStrip.ListItem item, Control control)
    {
        strip.GetCollection().Add(item);
        item.SetTag(control);
        control.Dock = DockStyle.Fill;
        strip.RefreshLayout();
        // Selecting the index that is already selected raises no event. The page whose index
        // equals the current selection, such as the first page at index 0, is therefore shown here
        // directly.
        if (item.Index == strip.GetSelectedIndex()) OnTabSelected(this, null);
    }

    private void OnTabSelected(object sender, EventArgs e)
    {
        strip.Focus();
        pagePanel.Controls.Clear();
        activeControl = (Control)strip.GetSelectedItem().GetTag();
        pagePanel.Controls.Add(activeControl);
        activeControl.Focus();
        if (activeChanged != null) activeChanged(this, EventArgs.Empty);
    }

    public Control GetActiveControl()
    {
        return activeControl;
    }
}
