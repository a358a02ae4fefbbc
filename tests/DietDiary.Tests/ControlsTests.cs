/*
 * Tests for the custom controls, each building its control directly and driving it through
 * protected handlers reached by reflection, without showing a form. They check keyboard search and
 * arrow moves in an auto-complete list, opening and committing a grid cell editor, restoring a
 * grid's current row, wheel scrolling and scroll-bar room in a scrollable panel, a table's column
 * widths, a month grid's hit testing and paging, and tab clicks. Each test builds its own control,
 * so no state is shared between them.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class ControlsTests
{
    /// <summary>
    /// Calls a non-public instance handler by name on the control's runtime type, so tests can feed
    /// it mouse or key events. If no method of that name is found, m is null and Invoke throws a
    /// NullReferenceException.
    /// </summary>
    static void Call(Control target, string method, EventArgs e)
    {
        MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic);
        m.Invoke(target, new object[] { e });
    }

    [Fact]
    public void TypingInAListJumpsToTheNextMatchAndArrowsMoveWithinTheList()
    {
        AutoCompleteBox2 box = new AutoCompleteBox2();
        box.AddItem("Apple", 1);
        box.AddItem("Avocado", 2);
        box.AddItem("Banana", 3);
        // With the text box read-only, typed characters search the list instead of editing: 'a'
        // picks Apple, a second 'A' moves on to the next match, Avocado (value 2), and 'b' jumps
        // to Banana.
        box.SetTextBoxReadOnly(true);
        box.TypeCharacter('a');
        Assert.Equal("Apple", box.SelectedText());
        box.TypeCharacter('A');
        Assert.Equal(2, box.SelectedValue());
        box.TypeCharacter('b');
        Assert.Equal("Banana", box.Text);
        // Banana is the last item, so Down leaves it selected; Up then goes back to Avocado, and
        // only one item stays selected.
        box.ItemList().HandleNavigationKey(Keys.Down, false, false);
        Assert.Equal("Banana", box.SelectedText());
        box.ItemList().HandleNavigationKey(Keys.Up, false, false);
        Assert.Equal("Avocado", box.SelectedText());
        Assert.Equal(1, box.ItemList().CountSelected());

        // A press below the items, then a drag out of the list, moves nothing.
        ItemListControl list = box.ItemList();
        list.SetMultiSelect(true);
        // The press is at y 1000, below the three items; the scroll timer tick stands for a drag
        // out of the list, and the selection must not move.
        Call(list, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 1000, 0));
        typeof(ItemListControl).GetMethod("ScrollTimer_Tick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { null, EventArgs.Empty });
        Assert.Equal("Avocado", box.SelectedText());
    }

    /// <summary>
    /// Swaps the real drop-down for a plain text box: opening shows Editor in the cell, and
    /// OpenDropDown records the editor's text in Committed before hiding it, so the test can see
    /// what Enter commits.
    /// </summary>
    class EditGrid : TimelineGrid
    {
        public BorderlessTextBox Editor = new BorderlessTextBox();
        public string Committed;
        public override void SetDropped(bool value) { ShowEditor(Editor); }
        public override void OpenDropDown() { Committed = Editor.GetTextBox().Text; HideDropDown(); }
        public void Type(char c) { OnKeyPress(new KeyPressEventArgs(c)); }
    }

    /// <summary>
    /// Two columns, 60 and 40 wide; the row has a caption cell with no sub-item, so only the second
    /// cell can be edited. Both list items are in group 0, so both use this row.
    /// </summary>
    static EditGrid GridWithOneRow()
    {
        EditGrid grid = new EditGrid();
        grid.GetTimeScale().GetColumns().AddColumn(new ColumnModel.ColumnSpec("Name", 60, true));
        grid.GetTimeScale().GetColumns().AddColumn(new ColumnModel.ColumnSpec("Value", 40, true));
        TimelineGrid.Row row = new TimelineGrid.Row(0, 20);
        row.AddCell(1, ChangeKind.Caption, null);
        row.AddCell(1, ChangeKind.ValueCell, new DropDownListControl.SubItem(0));
        grid.GetRows().Add(row);
        grid.GetItemAccessor().Add(new ItemListControl.ListItem("water", 0));
        grid.GetItemAccessor().Add(new ItemListControl.ListItem("weight", 0));
        return grid;
    }

    [Fact]
    public void ACellEditorOpensOnTheTypedCharacterAndEnterCommitsIt()
    {
        EditGrid grid = GridWithOneRow();
        grid.SetCurrentItem(grid.GetItemAccessor().GetAt(0), true);
        grid.Type('7');
        Assert.True(grid.GetDropped());
        // The editor covers the value cell: x 60 after the 60-wide first column, width 40 - 1 =
        // 39, and the item's height minus 1.
        Assert.Equal(new Rectangle(60, 0, 39, grid.MeasureItemHeight(0) - 1), grid.Editor.Bounds);
        grid.HandleNavigationKey(Keys.Return, false, false);
        Assert.Equal("7", grid.Committed);
        Assert.False(grid.GetDropped());
    }

    [Fact]
    public void ALayoutInfoBringsBackTheRowThatWasCurrent()
    {
        EditGrid grid = GridWithOneRow();
        grid.SetCurrentItem(grid.GetItemAccessor().GetAt(1), true);
        DropDownListControl.LayoutInfo layout = new DropDownListControl.LayoutInfo();
        // The layout is taken while the second item is current, then the current item and
        // selection are changed, so Restore must bring back the item, its selection and an active
        // sub-item.
        layout.Capture(grid);
        grid.SetCurrentItem(grid.GetItemAccessor().GetAt(0), false);
        grid.ClearSelection();
        layout.Restore(grid);
        Assert.Same(grid.GetItemAccessor().GetAt(1), grid.GetCurrentItem());
        Assert.True(grid.GetCurrentItem().IsSelected());
        Assert.NotNull(grid.GetActiveSubItem());
    }

    [Fact]
    public void TheWheelScrollsByOneRowAndTheLastRowCanBeReached()
    {
        ScrollablePanel panel = new ScrollablePanel();
        panel.Size = new Size(200, 200);
        Control content = new Control();
        content.Size = new Size(100, 1000);
        panel.SetContent(content, null, null);
        panel.GetVerticalScrollBar().SmallChange = 20;
        // A delta of -120 is one wheel notch down, which moves the view by SmallChange, 20 pixels.
        Call(panel, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
        Assert.Equal(20, panel.GetViewOffset().Y);
        // The rectangle ends at 1000, the content's bottom, so the offset stops at content height
        // minus viewport height rather than going past the end.
        panel.ScrollIntoView(new Rectangle(0, 980, 10, 20));
        Assert.Equal(1000 - panel.GetViewportSize().Height, panel.GetViewOffset().Y);
    }

    [Fact]
    public void ContentThatFitsTheSpaceExactlyNeedsNoScrollBar()
    {
        ScrollablePanel panel = new ScrollablePanel();
        panel.Size = new Size(200, 200);
        Control content = new Control();
        content.Size = new Size(100, 1000);
        panel.SetContent(content, null, null);
        // 195 by 195 fits in 200 by 200, so neither scroll bar is shown and the whole panel stays
        // the viewport.
        content.Size = new Size(195, 195);
        Assert.Equal(new Size(200, 200), panel.GetViewportSize());
    }

    /// <summary>
    /// The first number is set as the least width and the second as the wanted width, through the
    /// total width and total height setters.
    /// </summary>
    static LayoutElement Content(int least, int wanted)
    {
        LayoutElement e = new LayoutElement();
        e.SetTotalWidth(least);
        e.SetTotalHeight(wanted);
        return e;
    }

    [Fact]
    public void ATableGivesColumnsTheirWantedWidthsWhenThereIsRoomElseTheLeast()
    {
        Style style = new Style("table", null);
        TableLayout table = new TableLayout(style, 0);
        table.AddRow();
        TableLayout.TableCell first = table.AddCell(Content(20, 60), style, 1, 1, 0, 0);
        TableLayout.TableCell second = table.AddCell(Content(30, 100), style, 1, 1, 0, 0);
        using (Bitmap bitmap = new Bitmap(10, 10))
        using (Graphics g = Graphics.FromImage(bitmap))
        {
            table.Measure(g);
            table.Arrange(g, 1000);
            // the default style pads each cell by 1 on both sides
            Assert.Equal(62, first.GetWidth());
            Assert.Equal(102, second.GetWidth());
            Assert.True(second.GetX() > first.GetX() + first.GetWidth() - 1);
            table.Arrange(g, 10);
            Assert.Equal(22, first.GetWidth());
            Assert.Equal(32, second.GetWidth());
        }
    }

    [Fact]
    public void TheMonthGridMapsAPointToADayAndPagesBetweenMonths()
    {
        MonthGrid grid = new MonthGrid();
        grid.SetSelectedDate(new DateTime(2026, 3, 17));
        // Width / 14 is the middle of the first of seven day columns; y scans down to the first
        // cell, which must be index 0.
        int x = grid.Width / 14;
        int y = 0;
        while (grid.HitTest(x, y) == null) y++;
        Assert.Equal(0, grid.HitTest(x, y).Index);
        // Measures the first row's height by scanning until the hit test leaves the cell, then
        // skips any gap to reach the next row, whose first cell is index 7.
        int rowHeight = 1;
        while (grid.HitTest(x, y + rowHeight) != null) rowHeight++;
        y += rowHeight;
        while (grid.HitTest(x, y) == null) y++;
        Assert.Equal(7, grid.HitTest(x, y).Index);
        Call(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        Assert.Equal(grid.GetGridStart().AddDays(7), grid.GetSelectedDate());
        Assert.Equal(new DateTime(2026, 3, 1), grid.GetMonthStart());
        // The grid starts within the week that holds the first of the month.
        Assert.True(grid.GetGridStart() <= grid.GetMonthStart() && grid.GetMonthStart() < grid.GetGridStart().AddDays(7));
        bool navigated = false;
        grid.AddNavigated(delegate { navigated = true; });
        // Keys.Next, Page Down, pages to the next month and raises the navigated event.
        grid.ProcessKeyDown(new KeyEventArgs(Keys.Next));
        Assert.Equal(new DateTime(2026, 4, 1), grid.GetMonthStart());
        Assert.True(navigated);
    }

    [Fact]
    public void ClickingATabShowsItsPage()
    {
        TabContainer tabs = new TabContainer();
        tabs.Size = new Size(300, 200);
        Panel one = new Panel();
        Panel two = new Panel();
        tabs.AddPage(new ItemStrip.ListItem("One"), one);
        tabs.AddPage(new ItemStrip.ListItem("Two"), two);
        Assert.Same(one, tabs.GetActiveControl());
        TabStrip strip = null;
        foreach (Control c in tabs.Controls) if (c is TabStrip) strip = (TabStrip)c;
        strip.Width = 300;
        strip.RefreshLayout();
        object item = strip.GetCollection().GetAt(1);
        // The tab item keeps its bounds in a non-public field read by reflection; the click lands
        // 2 pixels inside them.
        Rectangle bounds = (Rectangle)item.GetType().GetField("Bounds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item);
        Call(strip, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, bounds.X + 2, bounds.Y + 2, 0));
        Assert.Equal(1, strip.GetSelectedIndex());
        Assert.Same(two, tabs.GetActiveControl());
    }
}
