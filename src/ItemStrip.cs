/*
 * Base for strips of selectable items. It keeps the item list, the selected index and the item
 * under the mouse, and turns mouse input into selection and hover changes. Derived strips override
 * RefreshLayout to give each item its Bounds and Index, and PaintContent to draw them. Hit testing
 * here relies on those Bounds and selection relies on Index.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// полоса элементов с выделением и подсветкой под курсором
/// </summary>
public partial class ItemStrip : BorderedControl
{
    private EventHandler selectionChanged;
    protected ArrayList Items;
    protected ItemStrip.ItemCollection Collection;
    /// <summary>
    /// Position index of the selected item. It starts at 0 even with no items and is compared with
    /// ListItem.Index, not checked against Items.Count.
    /// </summary>
    protected int SelectedIndex;
    protected ItemStrip.ListItem HoveredItem;
    protected bool AutoSelect;

    public ItemStrip()
    {
        Items = new ArrayList();
        Collection = new ItemStrip.ItemCollection(this);
        SelectedIndex = 0;
        HoveredItem = null;
    }

    public void AddSelectionChangedHandler(EventHandler handler)
    {
        selectionChanged += handler;
    }

    public void RemoveSelectionChangedHandler(EventHandler handler)
    {
        selectionChanged -= handler;
    }

    public ItemStrip.ItemCollection GetCollection()
    {
        return Collection;
    }

    public bool GetAutoSelect()
    {
        return AutoSelect;
    }

    public void SetAutoSelect(bool value)
    {
        AutoSelect = value;
    }

    public int GetSelectedIndex()
    {
        return SelectedIndex;
    }

    public void SetSelectedIndex(int index)
    {
        // Setting the index that is already selected does nothing, so no event fires. Otherwise
        // handlers are called with null arguments before the repaint.
        if (SelectedIndex == index) return;
        SelectedIndex = index;
        if (selectionChanged != null) selectionChanged(this, null);
        Invalidate();
    }

    public ItemStrip.ListItem GetSelectedItem()
    {
        return GetCollection().GetAt(SelectedIndex);
    }

    private ItemStrip.ListItem FindItemAt(int x, int y)
    {
        foreach (ItemStrip.ListItem item in Items)
        {
            // Returns the first item, in list order, whose bounds contain the point, or null over
            // empty space.
            if (item.Bounds.Contains(x, y)) return item;
        }
        return null;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        ItemStrip.ListItem item = FindItemAt(e.X, e.Y);
        if (item != null)
        {
            SetSelectedIndex(item.Index);
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        ItemStrip.ListItem item = FindItemAt(e.X, e.Y);
        // Hovering over the selected item leaves HoveredItem unchanged. Moving onto empty space
        // sets HoveredItem to null and repaints.
        if (item != GetSelectedItem() && item != HoveredItem)
        {
            HoveredItem = item;
            Invalidate();
        }
        base.OnMouseMove(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        if (HoveredItem != null)
        {
            HoveredItem = null;
            Invalidate();
        }
        base.OnMouseLeave(e);
    }

    /// <summary>
    /// элемент полосы
    /// </summary>
    public sealed partial class ListItem
    {
        internal ChartTitle Content;
        internal int Index;
        /// <summary>
        /// Measured content width plus padding, stored by a layout pass and used when computing tab
        /// widths.
        /// </summary>
        internal int TextWidth;
        internal Rectangle Bounds;
        internal object Tag;

        public ListItem(ChartTitle content)
        {
            Content = content;
        }

        public ListItem(string text) : this(new ChartTitle(text))
        {
        }

        public ListItem(string text, Image image) : this(new ChartTitle(text, image, Alignment.Middle, Alignment.Near))
        {
        }

        public ListItem(Image image) : this(new ChartTitle(image))
        {
        }
    }

    public sealed partial class ItemCollection
    {
        private ItemStrip owner;

        public ItemCollection(ItemStrip owner)
        {
            this.owner = owner;
        }
    }
}
