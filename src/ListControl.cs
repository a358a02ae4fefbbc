/*
 * Lays out, paints and drives mouse and keyboard selection for a vertical list of items, and
 * extends it into a grid whose rows hold sub-items edited through a drop-down control.
 * RefreshLayout stacks each item's bounds top to bottom and stamps its display index. Painting and
 * hit testing read those bounds, navigation reads the indexes, so layout must run after the item
 * list changes. Mouse, key and timer handlers funnel through SetCurrentItem, ClearSelection and
 * SetSelectionRange, then raise the selection and activation callbacks. The grid subclass keeps an
 * active sub-item in step with the current row, and LayoutInfo snapshots and restores the row, the
 * cell and the selection.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

#region ItemListControl
/// <summary>Represents a list control.</summary>
public partial class ItemListControl : BorderedControl
{
	/// <summary>
	/// Multicast delegate built by AddItemPainter and RemoveItemPainter; when non-null it replaces
	/// the default painting of every item, background included.
	/// </summary>
	private ItemChangedHandler itemPainter;
	private EventHandler selectionChanged;
	private EventHandler itemActivated;
	protected ArrayList items;
	protected ItemAccessor itemAccessor;
	/// <summary>
	/// Item that holds the focus rectangle and is the origin of keyboard navigation; it may be
	/// null, and RefreshLayout resets it to null when it is no longer in the list.
	/// </summary>
	protected ListItem currentItem;
	/// <summary>
	/// Fixed end of a drag or shift-range selection; set on mouse down, cleared on mouse up and on
	/// plain key moves.
	/// </summary>
	protected ListItem anchorItem;
	protected ScrollablePanel scroller;
	/// <summary>
	/// Ticks every 100 ms while a drag leaves the scroller's view, moving the selection one row per
	/// tick.
	/// </summary>
	protected Timer scrollTimer;
	/// <summary>
	/// Set only by SetPageSize; until then RefreshLayout ignores the scroller when sizing the
	/// width.
	/// </summary>
	protected bool scrollerAttached;
	/// <summary>
	/// Lower bound for the control's width in RefreshLayout once a scroller is attached.
	/// </summary>
	protected int pageSize;
	private int itemHeight;
	protected bool multiSelect;
	public ItemListControl()
	{
		items = new ArrayList();
		itemAccessor = new ItemAccessor(this);
		scrollTimer = new Timer();
		scrollTimer.Interval = 100;
		scrollTimer.Tick += new EventHandler(ScrollTimer_Tick);
		scrollerAttached = false;
		multiSelect = false;
		this.TabStop = true;
	}
	/// <summary>Adds a handler that paints an item.</summary>
	public void AddItemPainter(ItemChangedHandler value)
	{
		// Delegate.Combine appends to the invocation list, so adding the same handler twice makes
		// it run twice per item.
		itemPainter = (ItemChangedHandler)Delegate.Combine(itemPainter, value);
	}
	public void RemoveItemPainter(ItemChangedHandler value)
	{
		// Delegate.Remove drops the last occurrence of the handler; removing one that is not
		// present leaves the list unchanged.
		itemPainter = (ItemChangedHandler)Delegate.Remove(itemPainter, value);
	}
	/// <summary>Adds a handler that is called when the selection changes.</summary>
	public void AddSelectionChanged(EventHandler value)
	{
		selectionChanged = (EventHandler)Delegate.Combine(selectionChanged, value);
	}
	public void RemoveSelectionChanged(EventHandler value)
	{
		selectionChanged = (EventHandler)Delegate.Remove(selectionChanged, value);
	}
	/// <summary>Adds a handler that is called when the current item changes.</summary>
	public void AddItemActivated(EventHandler value)
	{
		itemActivated = (EventHandler)Delegate.Combine(itemActivated, value);
	}
	public void RemoveItemActivated(EventHandler value)
	{
		itemActivated = (EventHandler)Delegate.Remove(itemActivated, value);
	}
	/// <summary>A collection of items that are held within this list.</summary>
	public ItemAccessor GetItemAccessor() { return itemAccessor; }
	public ListItem GetCurrentItem() { return currentItem; }
	public bool GetMultiSelect() { return multiSelect; }
	public void SetMultiSelect(bool value) { multiSelect = value; }
	/// <summary>Associates the control with a scrollable panel.</summary>
	public void SetScroller(ScrollablePanel value)
	{
		scroller = value;
		if(scroller != null)
		{
			// Hooked here only when SetPageSize ran before a scroller was set.
			if(scrollerAttached) scroller.SizeChanged += new EventHandler(Scroller_SizeChanged);
			// One scroll step equals one default row: the font height plus 4 pixels, the same
			// value RefreshLayout uses for itemHeight.
			scroller.GetHorizontalScrollBar().SmallChange = Font.Height + 4;
			scroller.GetVerticalScrollBar().SmallChange = Font.Height + 4;
		}
	}
	/// <summary>Returns the associated scrollable panel.</summary>
	public ScrollablePanel GetScroller() { return scroller; }
	public void SetPageSize(int value)
	{
		pageSize = value;
		scrollerAttached = true;
		this.RefreshLayout();
		// From here on, any change in the scroller's size reruns the layout.
		if(scroller != null) scroller.SizeChanged += new EventHandler(Scroller_SizeChanged);
	}
	private void Scroller_SizeChanged(object sender, EventArgs e)
	{
		this.RefreshLayout();
	}
	public int GetPageSize() { return pageSize; }
	/// <summary>
	/// Changes the width floor without attaching the scroller or subscribing to its size changes.
	/// </summary>
	public void ApplyPageSize(int value)
	{
		pageSize = value;
		this.RefreshLayout();
	}
	public override void RefreshLayout()
	{
		itemHeight = Font.Height + 4;
		int itemWidth;
		bool currentFound;
		int top, index;
		// The width follows the scroller's view only after SetPageSize; otherwise the control
		// keeps its current width.
		bool noScroller = (scroller == null || !scrollerAttached);
		if(!noScroller)
		{
			// Example: a 300-pixel view with a page size of 400 gives a control 400 pixels wide.
			this.Width = Math.Max(scroller.GetViewRectangle().Width, pageSize);
		}
		itemWidth = Width - GetPadding().VerticalInset();
		currentFound = false;
		top = GetPadding().Top();
		index = 0;
		// Rows stack with no gaps: with a top padding of 2 and 17-pixel rows, items land at Y = 2,
		// 19, 36, and displayIndex equals the item's position in items.
		foreach(ListItem i in this.items)
		{
			if(i == this.currentItem) currentFound = true;
			i.bounds.X = GetPadding().Left();
			i.bounds.Y = top;
			i.bounds.Width = itemWidth;
			// The height is measured per group, so overrides of MeasureItemHeight can give groups
			// different row heights.
			i.bounds.Height = MeasureItemHeight(i.GetGroup());
			i.displayIndex = index;
			index++;
			top += MeasureItemHeight(i.GetGroup());
		}
		// A current item no longer in the list is reset to null through SetCurrentItem, so
		// overrides and activation callbacks see the change; a null current item also reaches this
		// call but changes nothing.
		if(!currentFound) SetCurrentItem(null, false);
		// The height is the bottom of the last row plus a padding value.
		this.Height = top + GetPadding().Right();
		this.Invalidate();
	}
	/// <summary>
	/// The group argument is ignored here; every row uses the height computed by RefreshLayout.
	/// </summary>
	public virtual int MeasureItemHeight(int i) { return itemHeight; }
	public virtual void OnSelectionChanged()
	{
		// The sender is this control and the event args are null, so handlers must not read them.
		if(selectionChanged != null) selectionChanged(this, null);
	}
	public virtual void OnItemActivated()
	{
		if(itemActivated != null) itemActivated(this, null);
	}
	public virtual bool CanChangeSelection() { return true; }
	protected override void PaintContent(Graphics g, Rectangle rect)
	{
		// Paint only visible items
		Rectangle visibleClipBounds = Rectangle.Round(g.VisibleClipBounds);
		foreach(ListItem i in items)
		{
			// Items whose bounds miss the clip rectangle are skipped, so invalidating one item's
			// bounds repaints just that item.
			if(i.bounds.IntersectsWith(visibleClipBounds)) PaintItem(g, i);
		}
	}
	protected virtual void PaintItem(Graphics g, ListItem i)
	{
		if(itemPainter != null) itemPainter(g, i); else
		{
			PaintItemBackground(g, i);
			Brush fore = SystemBrushes.ControlText;
			if(i.IsSelected()) fore = SystemBrushes.HighlightText;
			// No wrapping and ellipsis trimming keep the text on its single row, centered
			// vertically.
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			format.FormatFlags = StringFormatFlags.NoWrap;
			format.Trimming = StringTrimming.EllipsisCharacter;
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Center;
			Rectangle r = i.GetBounds();
			// Shrinks the text box by 2 pixels on the left and right and 1 on the top and bottom,
			// keeping the text off the highlight edges.
			r.Inflate(-2, -1);
			g.DrawString(i.GetData().ToString(), this.Font, fore, r, format);
		}
	}
	public virtual void PaintItemBackground(Graphics g, ListItem i)
	{
		if(i.IsSelected()) g.FillRectangle(SystemBrushes.Highlight, i.GetBounds());
		// The focus rectangle goes only on the current item while the control has focus; the focus
		// handlers below invalidate that item so it redraws.
		if(i == currentItem && hasFocus) ControlPaint.DrawFocusRectangle(g, i.GetBounds());
	}
	/// <summary>Returns the item at the given coordinates.</summary>
	public ListItem HitTestItem(int x, int y)
	{
		// Linear scan in list order; the first item whose bounds contain the point wins, and
		// padding or space below the last row gives null.
		foreach(ListItem item in items)
		{
			if(item.bounds.Contains(x, y)) return item;
		}
		return null;
	}
	public ListItem ItemAtY(int y)
	{
		foreach(ListItem item in items)
		{
			// Ignores X and treats each row as the band (Y, Bottom]; e.g. a row at Y = 2 with
			// height 17 matches y from 3 to 19.
			if(item.bounds.Y < y && y <= (item.bounds.Bottom)) return item;
		}
		return null;
	}
	protected override bool IsInputKey(Keys key)
	{
		// Tab is left to the form for moving focus; every other key, arrows included, reaches
		// OnKeyDown.
		if((key & Keys.KeyCode) == Keys.Tab) return false;
		return true;
	}
	protected override void OnMouseUp(MouseEventArgs e)
	{
		// Ending the press drops the anchor, so later moves and timer ticks stop extending the
		// selection.
		anchorItem = null;
		scrollTimer.Stop();
		base.OnMouseUp(e);
	}
	protected override void OnMouseDown(MouseEventArgs e)
	{
		bool changed;
		if(TabStop) this.Focus();
		ListItem item = HitTestItem(e.X, e.Y);
		changed = false;
		anchorItem = item;
		// Clicking the item that is already current changes nothing, not even with Ctrl held.
		if(item != null && item != currentItem)
		{
			if(CanChangeSelection())
			{
				if(e.Button == MouseButtons.Left)
				{
					// Ctrl-click toggles one item and leaves the others as they are.
					if(multiSelect && (Control.ModifierKeys & Keys.Control) != 0)
					{
						item.SetSelected(!item.IsSelected());
						changed = true;
					}
					else if(multiSelect && (Control.ModifierKeys & Keys.Shift) != 0)
					{
						ClearSelection();
						// Shift-click selects from the current item to the clicked one; with no
						// current item, the range is just the clicked item.
						SetSelectionRange(currentItem != null ? currentItem.displayIndex : item.GetIndex(), item.GetIndex(), true);
						changed = true;
					}
					else
					{
						ClearSelection();
						item.SetSelected(true);
						changed = true;
					}
				}
				else if(e.Button == MouseButtons.Right)
				{
					// Right-clicking an item that is already selected keeps an existing
					// multi-selection.
					if(item != null && !item.IsSelected())
					{
						ClearSelection();
						item.SetSelected(true);
						changed = true;
					}
				}
				// The click moves the current item even when the selection stayed the same, e.g. a
				// right-click on a selected item.
				SetCurrentItem(item, false);
				if(changed) OnSelectionChanged();
			}
		}
		base.OnMouseDown(e);
	}
	protected override void OnMouseMove(MouseEventArgs e)
	{
		if(this.Capture)
		{
			Rectangle rect = scroller != null ? scroller.GetViewRectangle() : Rectangle.Empty;
			// Inside the scroller's view, or with no scroller, the row under the pointer extends
			// the selection; outside the view the timer takes over.
			if(scroller == null || (rect.Y < e.Y && e.Y <= rect.Bottom))
			{
				scrollTimer.Stop();
				ListItem item = ItemAtY(e.Y);
				// A null anchor means the press began off any item, so the drag then selects
				// nothing.
				if(item != null && item != currentItem && anchorItem != null)
				{
					if(CanChangeSelection())
					{
						if(multiSelect)
						{
							if((Control.ModifierKeys & Keys.Control) == 0) ClearSelection();
							// Without Ctrl the range replaces the selection; with Ctrl it is added
							// to what was already selected.
							SetSelectionRange(anchorItem.GetIndex(), item.GetIndex(), true);
							OnSelectionChanged();
						}
						else
						{
							ClearSelection();
							SetSelectionRange(item.GetIndex(), item.GetIndex(), true);
							OnSelectionChanged();
						}
						SetCurrentItem(item, false);
					}
				}
			}
			else scrollTimer.Start();
		}
		else scrollTimer.Stop();
	}
	protected override void OnKeyDown(KeyEventArgs e)
	{
		HandleNavigationKey(e.KeyCode, e.Shift, e.Control);
		base.OnKeyDown(e);
	}
	public virtual void HandleNavigationKey(Keys key, bool shift, bool ctrl)
	{
		// Nothing happens without a current item, so a row must first be made current by a click
		// or by code before keys work.
		if(currentItem != null)
		{
			int newIndex = currentItem.displayIndex;
			switch(key)
			{
				case Keys.Up: --newIndex; break;
				case Keys.Down: ++newIndex; break;
				case Keys.Home: newIndex = 0; break;
				case Keys.End: newIndex = this.GetItemAccessor().Count()-1; break;
				case Keys.PageDown: newIndex = GetPageDownItem(); break;
				case Keys.PageUp: newIndex = GetPageUpItem(); break;
			}
			// Clamping makes Up on the first row and Down on the last a no-op; e.g. with 5 items
			// End gives 4, and Down from 4 gives 5, which is clamped back to 4.
			newIndex = Math.Max(0, Math.Min(newIndex, this.GetItemAccessor().Count()-1));
			if(newIndex != currentItem.displayIndex)
			{
				ListItem item = this.GetItemAccessor().GetAt(newIndex);
				if(CanChangeSelection())
				{
					if(shift && multiSelect)
					{
						// The first shift-move fixes the anchor at the row where the move started,
						// so later shift-moves grow or shrink the range from it.
						if(anchorItem == null) anchorItem = currentItem;
						SetCurrentItem(item, false);
						ClearSelection();
						SetSelectionRange(anchorItem.displayIndex, item.GetIndex(), true);
						OnSelectionChanged();
					}
					else
					{
						SetCurrentItem(item, false);
						// A plain move drops the anchor and leaves only the new row selected.
						anchorItem = null;
						ClearSelection();
						item.SetSelected(true);
						OnSelectionChanged();
					}
				}
			}
		}
	}
	public virtual void SetCurrentItem(ListItem item, bool select)
	{
		ListItem oldItem = currentItem;
		currentItem = item;
		if(scroller != null && currentItem != null) scroller.ScrollIntoView(currentItem.GetBounds());
		// With select true the item must be non-null; it is added to the selection without
		// clearing the others.
		if(select) SetSelectionRange(item.GetIndex(), item.GetIndex(), true);
		// Activation fires only on a real change, but the control repaints on every call.
		if(oldItem != currentItem) OnItemActivated();
		this.Invalidate();
	}
	/// <summary>
	/// Adds row heights from the current row until they fill the viewport and returns the last row
	/// added; e.g. a 60-pixel viewport with 17-pixel rows from index 2 adds rows 2 to 5 (68 pixels)
	/// and returns 5. With no scroller, PageDown stays put.
	/// </summary>
	private int GetPageDownItem()
	{
		if(scroller == null) return currentItem.GetIndex();
		int height = scroller.GetViewportSize().Height;
		int total = 0;
		int i = currentItem.GetIndex();
		while(i < this.GetItemAccessor().Count() && total < height)
		{
			total += this.GetItemAccessor().GetAt(i).GetBounds().Height;
			i++;
		}
		return i-1;
	}

	/// <summary>
	/// Mirror of GetPageDownItem going upward; e.g. a 60-pixel viewport with 17-pixel rows from
	/// index 5 adds rows 5 down to 2 and returns 2.
	/// </summary>
	private int GetPageUpItem()
	{
		if(scroller == null) return currentItem.GetIndex();
		int height = scroller.GetViewportSize().Height;
		int total = 0;
		int i = currentItem.GetIndex();
		while(i >= 0 && total < height)
		{
			total += this.GetItemAccessor().GetAt(i).GetBounds().Height;
			i--;
		}
		return i+1;
	}
	private void ScrollTimer_Tick(object sender, EventArgs e)
	{
		// Each tick moves the current row one step toward a pointer that is above or below the
		// view and extends the selection from the anchor.
		if(currentItem != null && anchorItem != null && CanChangeSelection())
		{
			Point pos = this.PointToClient(Control.MousePosition);
			int cursor = currentItem.GetIndex();
			// The scroller is read without a check; the timer is started only from OnMouseMove,
			// and only when a scroller exists.
			Rectangle viewRect = scroller.GetViewRectangle();
			if(pos.Y < viewRect.Y) cursor--;
			else if(pos.Y > viewRect.Bottom) cursor++;
			cursor = Math.Max(0, Math.Min(cursor, this.GetItemAccessor().Count()-1));
			ListItem item = this.GetItemAccessor().GetAt(cursor);
			if(multiSelect)
			{
				if((Control.ModifierKeys & Keys.Control) == 0) ClearSelection();
				SetSelectionRange(anchorItem.GetIndex(), item.GetIndex(), true);
			}
			else
			{
				ClearSelection();
				SetSelectionRange(item.GetIndex(), item.GetIndex(), true);
			}
			SetCurrentItem(item, false);
		}
	}
	/// <summary>
	/// Writes the flags directly and raises no callback; callers invoke OnSelectionChanged
	/// themselves.
	/// </summary>
	public void ClearSelection()
	{
		foreach(ListItem item in this.items)
		{
			item.selected = false;
		}
	}
	public void SelectAll2()
	{
		foreach(ListItem item in this.items)
		{
			item.selected = true;
		}
	}
	/// <summary>
	/// The bounds may come in either order: (5, 2) selects indexes 2 through 5; both must be valid
	/// indexes into items.
	/// </summary>
	public void SetSelectionRange(int first, int last, bool select)
	{
		int min = Math.Min(first, last);
		int max = Math.Max(first, last);
		for(int i=min; i<=max; i++)
		{
			ListItem item = (ListItem)this.items[i];
			item.selected = true;
		}
	}
	/// <summary>
	/// Linear count over every item; it is used to tell a single selection from a multi-selection.
	/// </summary>
	public int CountSelected()
	{
		int count = 0;
		foreach(ListItem item in this.items)
		{
			if(item.selected) count++;
		}
		return count;
	}
	/// <summary>Redraws the item that has input focus.</summary>
	protected override void OnGotFocus(EventArgs e)
	{
		if(currentItem != null) Invalidate(currentItem.GetBounds());
		base.OnGotFocus(e);
	}
	/// <summary>Redraws the item that has input focus.</summary>
	protected override void OnLostFocus(EventArgs e)
	{
		if(currentItem != null) Invalidate(currentItem.GetBounds());
		base.OnLostFocus(e);
	}
	/// <summary>Represents a single item in a list control.</summary>
	public sealed partial class ListItem
	{
		internal object data;
		/// <summary>
		/// Passed to MeasureItemHeight, and in the grid it picks which set of sub-items the row
		/// uses.
		/// </summary>
		internal int group;
		/// <summary>
		/// Position assigned by RefreshLayout; it stays stale until the next layout after items are
		/// inserted or removed.
		/// </summary>
		internal int displayIndex;
		internal bool selected;
		/// <summary>
		/// Control-relative rectangle written by RefreshLayout and read by painting, hit testing
		/// and scrolling.
		/// </summary>
		internal Rectangle bounds;
		public ListItem(object data, int group)
		{
			this.data = data;
			this.group = group;
		}
		/// <summary>
		/// Items created this way belong to group 0.
		/// </summary>
		public ListItem(object data) : this(data, 0)
		{
		}
	}
	/// <summary>Provides indexed access to the items in a list control.</summary>
	public sealed partial class ItemAccessor
	{
		private ItemListControl list;
		public ItemAccessor(ItemListControl list)
		{
			this.list = list;
		}
	}
}
#endregion

#region DropDownListControl
public abstract partial class DropDownListControl : ItemListControl
{
	/// <summary>
	/// Parameterless callback raised by OnChanged whenever the active sub-item changes.
	/// </summary>
	private ChangeHandler2 changed;
	/// <summary>
	/// Cell of the current row that has the focus; its bounds are relative to the row's top-left
	/// corner.
	/// </summary>
	protected SubItem activeSubItem;
	protected Control dropDownControl;
	protected bool dropped;
	/// <summary>
	/// Group and cell index of the last active cell, used to reselect the same column when the
	/// current item moves to a row of that group.
	/// </summary>
	protected int savedItemIndex;
	protected int savedSubIndex;
	public abstract int GetSubItemCount(int group);
	public abstract SubItem GetSubItem(int group, int index);
	public abstract void SetDropped(bool value);
	public abstract bool IsDropDownOpen();
	public abstract void OpenDropDown();
	public DropDownListControl()
	{
		activeSubItem = null;
		dropDownControl = null;
		dropped = false;
	}
	public void AddChanged(ChangeHandler2 value)
	{
		changed = (ChangeHandler2)Delegate.Combine(changed, value);
	}
	public void RemoveChanged(ChangeHandler2 value)
	{
		changed = (ChangeHandler2)Delegate.Remove(changed, value);
	}
	public SubItem GetActiveSubItem() { return activeSubItem; }
	public Control GetDropDownControl() { return dropDownControl; }
	public bool GetDropped() { return dropped; }
	/// <summary>
	/// Routes only the keys the grid navigates by to HandleNavigationKey; its signature matches a
	/// KeyEventHandler.
	/// </summary>
	protected virtual void HandleKey(object sender, KeyEventArgs e)
	{
		switch(e.KeyCode)
		{
			case Keys.Tab:
			case Keys.Return:
			case Keys.Escape:
			case Keys.Up:
			case Keys.Down:
				HandleNavigationKey(e.KeyCode, e.Shift, e.Control);
				break;
		}
	}
	public virtual void OnChanged()
	{
		if(changed != null) changed();
	}
	/// <summary>
	/// Draws a separator along the row's bottom edge and one at the right edge of each cell, then
	/// puts the focus rectangle on the whole row when it has no cells, otherwise on the active
	/// cell.
	/// </summary>
	public override void PaintItemBackground(Graphics g, ListItem item)
	{
		if(item.IsSelected()) g.FillRectangle(SystemBrushes.Highlight, item.GetBounds());
		Pen pen = new Pen(SystemColors.Control);
		g.DrawLine(pen, item.GetBounds().Left, item.GetBounds().Bottom - 1, item.GetBounds().Right, item.GetBounds().Bottom - 1);
		for(int i = 0; i < GetSubItemCount(item.GetGroup()); i++)
		{
			SubItem subItem = GetSubItem(item.GetGroup(), i);
			Rectangle r = subItem.GetBounds();
			// Cell bounds are row-relative, so they are shifted by the row's origin; e.g. a cell
			// at X 40 in a row at (2, 19) is drawn at X 42.
			r.Offset(item.GetBounds().X, item.GetBounds().Y);
			g.DrawLine(pen, r.Right, item.GetBounds().Top, r.Right, item.GetBounds().Bottom - 1);
		}
		if(item == currentItem && hasFocus)
		{
			if(GetSubItemCount(item.GetGroup()) == 0)
			{
				ControlPaint.DrawFocusRectangle(g, item.GetBounds());
			}
			else if(activeSubItem != null)
			{
				Rectangle r = activeSubItem.GetBounds();
				r.Offset(item.GetBounds().X, item.GetBounds().Y);
				ControlPaint.DrawFocusRectangle(g, r);
			}
		}
	}
	protected override void OnGotFocus(EventArgs e)
	{
		// While the editor is open, focus that arrives at the grid itself is passed on to the
		// drop-down control.
		if(dropped && !ContainsFocus) dropDownControl.Focus();
		base.OnGotFocus(e);
	}
	protected override void OnKeyPress(KeyPressEventArgs e)
	{
		// Only printable characters (space and above) and Enter are handled; other control
		// characters pass through.
		if(e.KeyChar >= ' ' || e.KeyChar == '\r')
		{
			if(activeSubItem != null)
			{
				// Typing into a cell first narrows a multi-selection to the current row.
				if(CountSelected() > 1)
				{
					ClearSelection();
					SetSelectionRange(currentItem.displayIndex, currentItem.GetIndex(), true);
					OnSelectionChanged();
				}
				// Any character other than Enter opens the editor and forwards the character to
				// the drop-down control, which must implement IKeyInvoker; Enter closes it.
				if(e.KeyChar != '\r')
				{
					SetDropped(true);
					if(dropped) ((IKeyInvoker)dropDownControl).TypeCharacter(e.KeyChar);
				}
				else SetDropped(false);
			}
		}
		base.OnKeyPress(e);
	}
	protected override void OnMouseMove(MouseEventArgs e)
	{
		// Shows an I-beam while the pointer is over any cell of any row, after the base drag
		// handling.
		base.OnMouseMove(e);
		Cursor cursor = Cursors.Default;
		ListItem item = HitTestItem(e.X, e.Y);
		if(item != null)
		{
			SubItem subItem = HitTestSubItem(item, e.X, e.Y);
			if(subItem != null) cursor = Cursors.IBeam;
		}
		Cursor = cursor;
	}
	protected override void OnMouseDown(MouseEventArgs e)
	{
		ListItem item = HitTestItem(e.X, e.Y);
		base.OnMouseDown(e);
		// The cell is looked up in the current row after the base call has moved it to the clicked
		// row; the check against item skips clicks on padding or on rows the base refused to make
		// current.
		SubItem subItem = HitTestSubItem(currentItem, e.X, e.Y);
		if(subItem != activeSubItem && item == GetCurrentItem())
		{
			if(CanActivate() && subItem != null) SetActiveSubItem(subItem);
		}
	}
	protected override void OnDoubleClick(EventArgs e)
	{
		// A double-click on a cell of the only selected row calls SetDropped(false), and only
		// while the editor is closed.
		if(GetCurrentItem() != null && GetCurrentItem().IsSelected() && CountSelected() == 1 && !dropped)
		{
			Point point = this.PointToClient(Control.MousePosition);
			SubItem subItem = HitTestSubItem(currentItem, point.X, point.Y);
			if(subItem != null) SetDropped(false);
		}
	}
	public override void HandleNavigationKey(Keys key, bool shift, bool ctrl)
	{
		// Escape closes the editor, Left, Right and Tab move between cells, and Enter moves to the
		// next row only with Ctrl; other keys fall through to row navigation.
		switch(key)
		{
			case Keys.Escape:
				HideDropDown();
				return;
			case Keys.Right:
				MoveFocus(NavigationDirection.Next);
				return;
			case Keys.Left:
				MoveFocus(NavigationDirection.Previous);
				return;
			case Keys.Return:
				if(dropped && IsDropDownOpen()) OpenDropDown();
				if(ctrl) MoveFocus(NavigationDirection.NextRow);
				return;
			case Keys.Tab:
				if(ctrl) MoveFocus(NavigationDirection.NextRow);
				else if(shift) MoveFocus(NavigationDirection.Previous);
				else MoveFocus(NavigationDirection.Next);
				return;
		}
		base.HandleNavigationKey(key, shift, ctrl);
	}
	protected override bool IsInputKey(Keys key)
	{
		// Every key, Tab included, reaches the grid, so Tab moves between cells instead of leaving
		// the control.
		return true;
	}
	/// <summary>
	/// Moves the active cell and wraps across rows: a step before the first cell goes to the last
	/// cell of the row above, a step past the last cell goes to the first cell of the row below.
	/// </summary>
	protected void MoveFocus(NavigationDirection direction)
	{
		int index;
		if(GetCurrentItem() == null) return;
		index = 0;
		// Without an active cell, or while the editor blocks activation, the move starts from
		// index 0.
		if(activeSubItem != null && CanActivate()) index = activeSubItem.GetIndex();
		switch(direction)
		{
			case NavigationDirection.Next: index++; break;
			case NavigationDirection.Previous: index--; break;
		}
		if(index < 0)
		{
			// Uses row navigation, so on the first row the current item stays and the index still
			// wraps to that row's last cell.
			HandleNavigationKey(Keys.Up, false, false);
			index = GetSubItemCount(GetCurrentItem().GetGroup()) - 1;
		}
		// NextRow always lands on cell 0 of the next row; e.g. Next from the last of 3 cells gives
		// index 3, which is out of range, so the row below gets cell 0.
		if(direction == NavigationDirection.NextRow || index >= GetSubItemCount(GetCurrentItem().GetGroup()))
		{
			HandleNavigationKey(Keys.Down, false, false);
			index = 0;
		}
		ClearSelection();
		SetSelectionRange(GetCurrentItem().GetIndex(), GetCurrentItem().GetIndex(), true);
		if(GetSubItemCount(GetCurrentItem().GetGroup()) > 0) SetActiveSubItem(GetSubItem(GetCurrentItem().GetGroup(), index));
		Invalidate();
	}
	protected virtual void SetActiveSubItem(SubItem subItem)
	{
		SubItem oldSubItem;
		// Changing cells while the editor is open first goes through ToggleDropDown.
		if(subItem != activeSubItem && dropped) ToggleDropDown();
		oldSubItem = activeSubItem;
		activeSubItem = subItem;
		if(subItem != null)
		{
			savedSubIndex = subItem.GetIndex();
			// Stores the row's group, not its index, so the saved column applies to any row of
			// that group.
			savedItemIndex = GetCurrentItem().GetGroup();
			UpdateDropDownBounds();
			Invalidate(GetCurrentItem().GetBounds());
		}
		// OnChanged runs only on a real change; setting the same cell again just scrolls it into
		// view and repaints.
		if(activeSubItem != oldSubItem) OnChanged();
	}
	public override void SetCurrentItem(ListItem item, bool select)
	{
		ListItem oldItem;
		// Unlike the base version, this scrolls the row into view only when no cell is active,
		// since SetActiveSubItem scrolls the cell instead.
		if(item != GetCurrentItem() && dropped) ToggleDropDown();
		oldItem = GetCurrentItem();
		currentItem = item;
		if(oldItem != currentItem) OnItemActivated();
		Invalidate();
		if(GetCurrentItem() != oldItem)
		{
			if(GetCurrentItem() == null)
			{
				SetActiveSubItem(null);
			}
			else if(oldItem == null || GetCurrentItem().GetGroup() != oldItem.GetGroup())
			{
				int group = GetCurrentItem().GetGroup();
				if(GetSubItemCount(group) == 0) SetActiveSubItem(null);
				else if(savedItemIndex == group && savedSubIndex < GetSubItemCount(group)) SetActiveSubItem(GetSubItem(group, savedSubIndex));
				else SetActiveSubItem(GetSubItem(group, 0));
			}
			else
			{
				// Same group: the active cell is applied again so it scrolls into view on the new
				// row.
				SetActiveSubItem(activeSubItem);
			}
		}
		if(scroller != null && currentItem != null && activeSubItem == null) scroller.ScrollIntoView(currentItem.GetBounds());
		// With select true the item must be non-null.
		if(select) SetSelectionRange(item.GetIndex(), item.GetIndex(), true);
	}
	protected SubItem HitTestSubItem(ListItem item, int x, int y)
	{
		// Converts the point to row-relative coordinates before testing each cell; a null item or
		// a point between cells gives null.
		if(item != null)
		{
			x -= item.GetBounds().X;
			y -= item.GetBounds().Y;
			for(int i = 0; i < GetSubItemCount(item.GetGroup()); i++)
			{
				SubItem subItem = GetSubItem(item.GetGroup(), i);
				if(subItem.GetBounds().Contains(x, y)) return subItem;
			}
		}
		return null;
	}
	protected virtual bool CanActivate()
	{
		// While dropped, cell and row changes are allowed only when IsDropDownOpen returns true;
		// CanChangeSelection uses the same rule, so mouse and keys are blocked together.
		if(dropped) return IsDropDownOpen();
		return true;
	}
	public override bool CanChangeSelection()
	{
		return CanActivate();
	}
	public void UpdateDropDownBounds()
	{
		if(scroller != null && activeSubItem != null)
		{
			Rectangle r = activeSubItem.GetBounds();
			r.Offset(GetCurrentItem().GetBounds().X, GetCurrentItem().GetBounds().Y);
			scroller.ScrollIntoView(r);
		}
	}
	public void HideDropDown()
	{
		// Needs a current item while dropped, since its bounds are invalidated after focus returns
		// to the grid.
		if(dropped)
		{
			dropDownControl.Hide();
			dropped = false;
			Focus();
			Invalidate(GetCurrentItem().GetBounds());
		}
	}
	public void ToggleDropDown()
	{
		if(dropped)
		{
			// Does nothing while closed; while open it calls OpenDropDown when IsDropDownOpen is
			// true and hides the editor otherwise.
			if(IsDropDownOpen()) OpenDropDown();
			else HideDropDown();
		}
	}
	public sealed partial class SubItem
	{
		private int width;
		/// <summary>
		/// Row-relative rectangle, shifted by the row's position wherever it is painted or
		/// hit-tested.
		/// </summary>
		private Rectangle bounds;
		private int index;
		public SubItem(int index)
		{
			this.index = index;
		}
	}
	public sealed class LayoutInfo
	{
		/// <summary>
		/// Indexes gathered in list order by Capture and checked against the item count by Restore.
		/// </summary>
		private int[] selectedRows;
		private int activeCell;
		private int currentRow;
		public LayoutInfo()
		{
		}
		/// <summary>
		/// Remembers the grid's current row, its active cell and the selected rows, so that a
		/// command can bring the view back when it is done or undone.
		/// </summary>
		public void Capture(DropDownListControl grid)
		{
			// -1 marks no current row or no active cell; Restore then returns early or leaves the
			// cell alone.
			currentRow = grid.GetCurrentItem() == null ? -1 : grid.GetCurrentItem().GetIndex();
			activeCell = grid.GetActiveSubItem() == null ? -1 : grid.GetActiveSubItem().GetIndex();
			ArrayList rows = new ArrayList();
			foreach(ListItem item in grid.items)
			{
				if(item.IsSelected()) rows.Add(item.GetIndex());
			}
			selectedRows = (int[])rows.ToArray(typeof(int));
		}
		/// <summary>
		/// Rows that no longer exist are skipped; with the current row gone nothing changes.
		/// </summary>
		public void Restore(DropDownListControl grid)
		{
			int count = grid.GetItemAccessor().Count();
			if(currentRow < 0 || currentRow >= count) return;
			// The current row is set first; the grid's override picks a default cell, which the
			// saved cell then replaces below.
			grid.SetCurrentItem(grid.GetItemAccessor().GetAt(currentRow), false);
			grid.ClearSelection();
			foreach(int row in selectedRows)
			{
				// Rows beyond the current count are skipped; e.g. saved rows 1, 4 and 7 with 5
				// items restore 1 and 4.
				if(row < count) grid.GetItemAccessor().GetAt(row).SetSelected(true);
			}
			int group = grid.GetCurrentItem().GetGroup();
			// The saved cell is applied only if the restored row's group still has that many
			// cells.
			if(activeCell >= 0 && activeCell < grid.GetSubItemCount(group)) grid.SetActiveSubItem(grid.GetSubItem(group, activeCell));
			// Listeners hear one selection change after all rows are restored.
			grid.OnSelectionChanged();
			grid.Invalidate();
		}
	}
}
#endregion
