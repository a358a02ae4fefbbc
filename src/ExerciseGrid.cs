/*
 * Lets the user edit a day's exercise lines in place and reshape them through keys, a context
 * menu, the clipboard and saved routines. Rows whose group is 0 carry a GridItem wrapping a
 * CellFormat line, and other groups are skipped whenever line positions are counted. Cell editing
 * runs in two steps: SetDropped fills and shows the editor for the active cell, and OpenDropDown
 * reads it back into a cloned line and reports it through OnLineReplaced. Structural changes are
 * collected as ItemSequence batches of (line, position) pairs and passed to virtual hooks that are
 * empty here, so a subclass has to apply them to the data and rows.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using System.Text;
using System.Collections;

using DietDiary.Dialogs;
using DietDiary.Data;

/// <summary>
/// Grid showing the exercise lines of a day.  Each line can be
/// edited in place, copied to and pasted from the clipboard,
/// and filled from exercise routines.
/// </summary>
public partial class ExerciseGrid : TimelineGrid, IActionHandler
{
    /// <summary>
    /// Builds the five cell editors and routes their keys into grid navigation. The duration and
    /// quantity boxes get restricted input with the allowed characters passed in here, and the
    /// comment box only has restriction switched on.
    /// </summary>
    public ExerciseGrid()
    {
        // GridState has to exist before any RefreshAfterBatch method runs, because each of them
        // captures and restores through it.
        GridState = new GridState2(this);
        NameEditor = new AutoCompleteBox();
        NameEditor.GetLookupList().IncludeTopItem(true);

        // Duration textbox
        DurationEditor = new BorderlessTextBox();
        // The inner text box is kept in a local so that its KeyDown can be hooked further down.
        FilteredTextBox txtbox = DurationEditor.GetTextBox();
        txtbox.SetRestrictInput(true);
        txtbox.SetAllowedChars(DiaryDocumentManager.GetCurrentFileName());
        DurationEditor.GetTextBox().TextAlign = HorizontalAlignment.Right;
        DurationEditor.BackColor = Color.White;

        NoteEditor = new ComboBoxEditor();
        NoteEditor.BackColor = Color.White;

        QuantityEditor = new AmountBox();
        QuantityEditor.GetTextBox().SetRestrictInput(true);
        QuantityEditor.GetTextBox().SetAllowedChars(DiaryDocumentManager.GetCurrentFileName());
        QuantityEditor.BackColor = Color.White;

        CommentEditor = new BorderlessTextBox();
        CommentEditor.GetTextBox().SetRestrictInput(true);
        CommentEditor.BackColor = Color.White;

        // The auto-complete, combo and amount editors report keys through AddKeyInvoked and reach
        // NavigateOnKey directly. The two borderless text boxes use plain KeyDown and go through
        // OnEditorKeyDown, which filters the keys first.
        NameEditor.AddKeyInvoked(new ChangeHandler3(NavigateOnKey));
        txtbox.KeyDown += new KeyEventHandler( OnEditorKeyDown );
        NoteEditor.AddKeyInvoked(new ChangeHandler3(NavigateOnKey));
        QuantityEditor.AddKeyInvoked(new ChangeHandler3(NavigateOnKey));
        CommentEditor.GetTextBox().KeyDown += new KeyEventHandler( OnEditorKeyDown );
    }

    /// <summary>
    /// Only Tab, Return, Escape, Up and Down are passed on, so every other key stays in the text
    /// box for normal typing.
    /// </summary>
    private void OnEditorKeyDown( object sender, KeyEventArgs e )
    {
        Keys keyCode = e.KeyCode;
        if( keyCode == Keys.Tab || 
            keyCode == Keys.Return || 
            keyCode == Keys.Escape || 
            keyCode == Keys.Up || 
            keyCode == Keys.Down )
        {
            NavigateOnKey( e.KeyCode, e.Shift, e.Control );
        }
    }

    // Handle keyboard navigation while editing a control
    public void NavigateOnKey(Keys keyCode, bool isShift, bool isControl)
    {
        // This needs a current item, and a null current item throws here.
        GridItem currentItem = (GridItem) GetCurrentItem().GetData();
        CellFormat currentLine = currentItem.Line;

        // asEditor is false only when the duration editor is the open drop-down and the line's
        // style id differs from MinimumWidth.
        bool asEditor = !(dropDownControl == DurationEditor && dropped) || currentLine.GetStyleId() == DiaryDocumentManager.MinimumWidth;
        if( !asEditor )
        {
            // In that state only a plain Tab (no Shift) leaves asEditor false. For example, Tab
            // out of an open duration box on such a line reaches HandleNavigationKey with
            // isControl forced to true, while Shift+Tab passes through unchanged.
            asEditor = ( keyCode != Keys.Tab || isShift );
            if( !asEditor )
            {
                isControl = true;
            }
        }

        HandleNavigationKey(keyCode,isShift,isControl);
    }

    /// <summary>
    /// The line argument is ignored, and the whole control is repainted.
    /// </summary>
    public void RedrawOnLineChange(CellFormat line)
    {
        Invalidate();
    }

    /// <summary>
    /// Saves the grid state, lets the selection hook run, then restores it with true.
    /// RefreshAfterBatchUpdate below does exactly the same, and the items argument is unused in
    /// both.
    /// </summary>
    public void RefreshAfterBatch(ItemSequence items)
    {
        GridState.Capture();
        OnSelectionChanged2();
        GridState.Restore(true);
    }

    public void RefreshAfterBatchUpdate(ItemSequence items)
    {
        GridState.Capture();
        OnSelectionChanged2();
        GridState.Restore(true);
    }

    /// <summary>
    /// Same sequence as the other refresh methods, except that Restore gets false. The flag
    /// argument is not used.
    /// </summary>
    public void RefreshAfterBatchFlag(ItemSequence items, bool flag)
    {
        GridState.Capture();
        OnSelectionChanged2();
        GridState.Restore(false);
    }

    /// <summary>
    /// While an editor is dropped, every key goes straight to navigation. Otherwise the shortcuts
    /// are tried in order, each returns once it is handled, and unmatched keys fall through to
    /// HandleNavigationKey. asEditor is only reused here as a scratch flag.
    /// </summary>
    protected override void OnKeyDown( KeyEventArgs e )
    {
        bool asEditor = GetDropped();
        if( !asEditor )
        {
            asEditor = (e.KeyCode == Keys.Insert);
            if( asEditor )
            {
                InsertLineAfterCurrent(new CellFormat());
                return;
            }
            asEditor = (e.KeyCode == Keys.Delete);
            if( asEditor )
            {
                RemoveSelectedLines();
                return;
            }
            asEditor = (e.KeyCode == Keys.Apps);
            if( asEditor )
            {
                ShowContextMenu(-1,-1);
                return;
            }
            asEditor = (e.KeyCode == Keys.C) && (e.Control);
            if( asEditor )
            {
                CopySelectedLines();
                return;
            }
            asEditor = (e.KeyCode == Keys.X) && (e.Control);
            if( asEditor )
            {
                CutSelectedLines();
                return;
            }
            asEditor = (e.KeyCode == Keys.V) && (e.Control);
            if( asEditor )
            {
                PasteLines(false);
                return;
            }
            // Ctrl+Up and Ctrl+Down run the same ApplySelectionFlag calls as the MoveUp and
            // MoveDown menu actions.
            asEditor = (e.KeyCode == Keys.Up) && (e.Control);
            if( asEditor )
            {
                ApplySelectionFlag(true);
                return;
            }
            asEditor = (e.KeyCode == Keys.Down) && (e.Control);
            if( asEditor )
            {
                ApplySelectionFlag(false);
                return;
            }
        }
        HandleNavigationKey(e.KeyCode,e.Shift,e.Control);
    }

    // Insert exercise line at selected row.
    public void InsertLineAfterCurrent(CellFormat line)
    {
        // Position comes from counting group-0 rows up to and including the current one. For rows
        // [L0, L1, empty], current L1 gives position 2, the slot right after L1.
        ToggleDropDown();

        // Without a current item nothing is inserted.
        if( GetCurrentItem() != null )
        {
            // The row index is taken before the insert because the hook shifts the rows after it.
            int currentIndex = GetCurrentItem().GetIndex();
            int position = CountLinesBefore(GetCurrentItem());
            InsertLineAt(position, line);
            // The following GetAt calls rely on OnLinesAdded having already inserted the row into
            // the item list.
            ClearSelection();

            // move to the row inserted
            if( GetCurrentItem().GetGroup() == 1 )
            {
                // On a group-1 row the new line takes over that row's index, so the cursor stays
                // on the same index. On a line row the new line follows it at currentIndex+1.
                SetCurrentItem(GetItemAccessor().GetAt(currentIndex), true);
            }
            else
            {
                SetCurrentItem(GetItemAccessor().GetAt(currentIndex+1), true);
            }
        }
    }

    /// <summary>
    /// Wraps a single line in a one-item batch, so single inserts reach the same hook as multi-line
    /// pastes.
    /// </summary>
    private void InsertLineAt(int position, CellFormat line)
    {
        ToggleDropDown();

        ItemSequence added = new ItemSequence();
        added.Add(new IndexedItem(line, position));
        OnLinesAdded(added);
    }

    // Remove the selected exercise lines.
    public void RemoveSelectedLines()
    {
        // Positions here are zero-based line indexes (count minus one), unlike insert positions,
        // which are inclusive counts. For example, the second line in the grid is recorded at 1.
        ItemSequence removed = new ItemSequence();
        foreach( ItemListControl.ListItem item in GetItemAccessor() )
        {
            GridItem gridItem = (GridItem) item.GetData();
            if( item.GetGroup() == 0 && item.IsSelected() )
            {
                CellFormat line = gridItem.Line;
                int position = CountLinesBefore(item);
                removed.Add(new IndexedItem(line, position - 1));
            }
        }
        // With nothing selected, the removal hook is not called at all.
        if( removed.GetCount() > 0 )
        {
            OnLinesRemoved(removed);
        }
    }

    // Flag the selected exercise lines.
    public void ApplySelectionFlag(bool flag)
    {
        ToggleDropDown();

        // Every flagged entry gets position 0, and the direction travels separately as flag.
        ItemSequence flagged = new ItemSequence();
        foreach( ItemListControl.ListItem item in GetItemAccessor() )
        {
            GridItem gridItem = (GridItem) item.GetData();
            if( item.GetGroup() == 0 && item.IsSelected() )
            {
                CellFormat line = gridItem.Line;
                flagged.Add(new IndexedItem(line, 0));
            }
        }
        // With no selected lines, OnLinesFlagged is not called.
        if( flagged.GetCount() > 0 )
        {
            OnLinesFlagged(flagged, flag);
        }
    }

    /// <summary>
    /// Copy runs before remove, so the lines are on the clipboard before the grid drops them.
    /// </summary>
    public void CutSelectedLines()
    {
        CopySelectedLines();
        RemoveSelectedLines();
    }

    // Copy the selected rows to the clipboard
    public void CopySelectedLines()
    {
        ToggleDropDown();

        // Two formats are built: the typed line list, which PasteLines reads back, and a text
        // rendering of each line followed by a resource separator for other programs.
        ClipboardExerciseLineList eList = new ClipboardExerciseLineList();
        StringBuilder text = new StringBuilder();
        foreach( ItemListControl.ListItem item in GetItemAccessor() )
        {
            GridItem gridItem = (GridItem) item.GetData();
            if( item.GetGroup() == 0 && item.IsSelected() )
            {
                CellFormat line = gridItem.Line;
                eList.Add(new ClipboardExerciseLine(line));
                text.Append(BuildClipboardText(line) + Resources2.ResolveString(475924689));
            }
        }

        // With no selection the clipboard is still replaced, and it then holds an empty list and
        // empty text.
        DataObject dataObj = new DataObject();
        dataObj.SetData(text.ToString());
        dataObj.SetData(eList);
        Clipboard.SetDataObject(dataObj);
    }

    // Insert the rows from the clipboard before the current row
    public void PasteLines(bool findEmpty)
    {
        ToggleDropDown();

        // Without a current item there is no insert position, so pasting does nothing.
        if( GetCurrentItem() == null )
        {
            return;
        }
        ItemListControl.ListItem current = GetCurrentItem();
        // All pasted lines share this one position, counted inclusively up to the current row. For
        // example, with the cursor on the second line every entry carries position 2.
        int position = CountLinesBefore(current);
        IDataObject dataObj = Clipboard.GetDataObject();
        bool present = dataObj.GetDataPresent(typeof(ClipboardExerciseLineList));
        // Only the typed list format is read, so text-only clipboard content pastes nothing.
        if( present )
        {
            object obj = dataObj.GetData(typeof(ClipboardExerciseLineList));
            ClipboardExerciseLineList eList = (ClipboardExerciseLineList) obj;
            ItemSequence actionList = new ItemSequence();
            foreach( ClipboardExerciseLine cbLine in eList )
            {
                CellFormat line = new CellFormat();
                // Each clipboard entry fills a fresh CellFormat, so pasting the same data twice
                // yields separate line objects.
                cbLine.GetExerciseLine(line);
                // OnLineAdded is called per line before the whole batch goes to OnLinesAdded.
                OnLineAdded(line);
                actionList.Add(new IndexedItem(line, position));
            }
            OnLinesAdded(actionList);
        }
    }

    // Insert the lines of a list before the current row
    public void InsertLinesFromList(ConditionList lines)
    {
        ToggleDropDown();

        // The lines are passed on as given, without cloning, unlike InsertRoutine.
        ItemSequence added = new ItemSequence();
        if( GetCurrentItem() == null )
        {
            return;
        }
        int position = CountLinesBefore(GetCurrentItem());
        foreach( CellFormat line in lines )
        {
            OnLineAdded(line);
            added.Add(new IndexedItem(line, position));
        }
        OnLinesAdded(added);
    }

    // Prompt user to modify exercise details
    public void EditExerciseDialog()
    {
        ToggleDropDown();

        // This needs a current item. Only line rows open the dialog.
        if( GetCurrentItem().GetGroup() == 0 )
        {
            GridItem gridItem = (GridItem) GetCurrentItem().data;
            // The shared exercise dialog edits the line's Serving definition itself. On OK, only
            // the line's prefix is set to the serving label, directly on the line and without
            // OnLineReplaced.
            Serving serving = gridItem.Line.GetStyleDefinition();

            EntryEditorForm dialog = DiaryDocumentManager.GetMainFrame().ExerciseDialog;
            dialog.LoadItem(serving, false);
            dialog.ShowDialog(this);
            if( dialog.DialogResult == DialogResult.OK )
            {
                gridItem.Line.SetPrefix(serving.Label);
            }
        }
    }

    // Prompt user to modify all exercise details
    public void EditExerciseEntry()
    {
        ToggleDropDown();

        if( GetCurrentItem().GetGroup() == 0 )
        {
            GridItem gridItem = (GridItem) GetCurrentItem().data;
            // The dialog edits a clone, so Cancel leaves the grid line untouched. On OK, the old
            // and new lines go to OnLineReplaced.
            CellFormat eLine2 = (CellFormat) gridItem.Line.Clone();

            // Display dialog
            ExerciseEntryDialog dialog = new ExerciseEntryDialog();
            Utils.CenterOnScreen(dialog);
            dialog.LoadExerciseLine(eLine2);
            // The result is stored before Dispose so that it can still be checked afterwards.
            DialogResult result = dialog.ShowDialog(this);
            dialog.Dispose();
            if( result == DialogResult.OK )
            {
                OnLineReplaced(gridItem.Line, eLine2);
            }
        }
    }

    // Select the exercise line with the given number and place the find dialog beside it
    public void FocusMatchingLine(int lineNumber)
    {
        ToggleDropDown();

        // lineNumber is a zero-based index among line rows only, so 0 selects the first line. A
        // number past the last line selects nothing.
        int count = 0;
        foreach( ItemListControl.ListItem item in GetItemAccessor() )
        {
            if( item.GetGroup() == 0 )
            {
                if( count == lineNumber )
                {
                    ClearSelection();
                    SetCurrentItem(item, true);
                    // The find dialog is placed beside the visible part of the row: the
                    // intersection, in screen coordinates, of the scroller's client area and the
                    // row bounds.
                    DiaryDocumentManager.GetMainFrame().FindDialog.PlaceBeside(
                        Rectangle.Intersect(GetScroller().RectangleToScreen(GetScroller().ClientRectangle),
                                            RectangleToScreen(item.GetBounds())));
                    break;
                }
                ++count;
            }
        }
    }

    // Register an undoable change of an exercise line
    public void PostUndoableEdit(Account account, DayRecord day, CellFormat line, Serving serving, string prefix)
    {
        ToggleDropDown();

        // The grid layout is captured before the change and handed to the command together with
        // both the old and new lines.
        DropDownListControl.LayoutInfo layout = new DropDownListControl.LayoutInfo();
        layout.Capture(this);
        // The replacement is a clone that takes the serving's Quantity as style id and the given
        // prefix, and its amount is recomputed for the day's date.
        CellFormat eLine = (CellFormat) line.Clone();
        eLine.SetStyleId(serving.Quantity);
        eLine.SetPrefix(prefix);
        eLine.UpdateAmount(account, day.GetDate());
        DiaryDocumentManager.GetReminders().Execute(new ReplaceLineCommand(account, day, line, eLine, this, layout));
    }

    public string BuildClipboardText(CellFormat line)
    {
        ArrayList categories = new ArrayList();
        ConfigColumnList columns = DiaryDocumentManager.GetProfile().GetColumnList(ChangeKind.Exercise);
        // Profile columns 0 and 1 are skipped. Each later column id is looked up in the
        // FoodCategory registry, and the results are kept in column order for the text rendering.
        for( int index = 2; index < columns.Count; ++index )
        {
            FoodCategory category = (FoodCategory) FoodCategory.Registry.FindByKey(columns.GetId(index));
            categories.Add(category);
        }
        return line.BuildDisplayText(Resources2.ResolveString(475924696), categories);
    }

    // Count the exercise lines up to and including the given item
    public int CountLinesBefore(ItemListControl.ListItem target)
    {
        // The count includes the target when it is a line row. For [L0, empty, L1], target L1
        // gives 2 and target "empty" gives 1. A target that is not found yields the total number
        // of lines.
        int count = 0;
        foreach( ItemListControl.ListItem item in GetItemAccessor() )
        {
            if( item.GetGroup() == 0 )
            {
                ++count;
            }
            if( item == target )
            {
                break;
            }
        }
        return count;
    }

    // Show the editor for the active cell.
    public override void SetDropped(bool noPopup)
    {
        // This needs a current item. rows is indexed by the row's group, and cells are looked up
        // by the active sub-item index.
        GridItem gridItem = (GridItem) GetCurrentItem().GetData();
        TimelineGrid.Row row = (TimelineGrid.Row) rows[GetCurrentItem().GetGroup()];
        CellFormat eLine = gridItem.Line;
        Serving serving = eLine.GetStyleDefinition();
        switch( GetActiveSubItem().GetIndex() )
        {
            // Exercise Name
            case 0:
            {
                ShowEditor(NameEditor);
                // A line with no serving is shown in the Unspecified state with its free-text
                // prefix, so the typed name survives.
                if( serving == Serving.Empty )
                {
                    NameEditor.SetState(Serving.Unspecified);
                    NameEditor.SetInputText(eLine.GetPrefix());
                }
                else
                {
                    NameEditor.SetState(serving);
                }
                // noPopup skips filling and opening the lookup list, and the text is only
                // selected.
                if( !noPopup )
                {
                    NameEditor.GetLookupList().PopulateList(eLine.GetPrefix(), serving);
                    NameEditor.SelectAllText();
                    NameEditor.DropDown().ShowAt((Form) TopLevelControl, NameEditor);
                }
                else
                {
                    NameEditor.SelectAllText();
                }
                break;
            }
            // Duration
            case 1:
            {
                ShowEditor(DurationEditor);
                // ScaleFactor marks "no value" and is shown as an empty box. ParseAmount returns
                // ScaleFactor for blank text, so the two round-trip.
                if( eLine.GetAmount() == DiaryDocumentManager.ScaleFactor )
                {
                    DurationEditor.GetTextBox().Text = string.Empty;
                }
                else
                {
                    DurationEditor.GetTextBox().Text = eLine.GetAmount().ToString();
                }
                DurationEditor.GetTextBox().SelectAll();
                break;
            }
            default:
            {
                // The cell tag decides which field the cell edits. Standard, Default and Other use
                // the amount box, Metric and Custom use the unit combo, and Unknown uses the
                // comment box. Any other tag shows no editor.
                TimelineGrid.Cell cell = row.GetCells().GetAt(GetActiveSubItem().GetIndex());
                FoodCategory category = (FoodCategory) cell.GetTag();
                string text = string.Empty;
                if( category == FoodCategory.Standard )
                {
                    if( eLine.GetComputedAmount() != DiaryDocumentManager.ScaleFactor )
                    {
                        text = eLine.GetComputedAmount().ToString();
                    }
                    ShowEditor(QuantityEditor);
                    QuantityEditor.GetTextBox().Text = text;
                    QuantityEditor.GetTextBox().SelectAll();
                }
                else if( category == FoodCategory.Metric )
                {
                    if( eLine.GetSecondaryAmount() != DiaryDocumentManager.ScaleFactor )
                    {
                        text = eLine.GetSecondaryAmount().ToString();
                    }
                    ShowEditor(NoteEditor);
                    NoteEditor.ClearItems();
                    // Metric cells offer miles and kilometres. Item text and value are both the
                    // unit's display name, which is the value SelectItemByValue matches against
                    // the stored unit.
                    NoteEditor.AddItem(Amount.Miles.GetDisplayName(), Amount.Miles.GetDisplayName());
                    NoteEditor.AddItem(Amount.Kilometers.GetDisplayName(), Amount.Kilometers.GetDisplayName());
                    NoteEditor.Text = text;
                    NoteEditor.GetEditor().SelectAll();
                    NoteEditor.SelectItemByValue(eLine.GetSecondaryUnit());
                }
                else if( category == FoodCategory.Custom )
                {
                    if( eLine.GetTertiaryAmount() != DiaryDocumentManager.ScaleFactor )
                    {
                        text = eLine.GetTertiaryAmount().ToString();
                    }
                    ShowEditor(NoteEditor);
                    NoteEditor.ClearItems();
                    // Custom cells offer kilograms and pounds, stored and matched the same way as
                    // the Metric units.
                    NoteEditor.AddItem(Amount.Kilograms.GetDisplayName(), Amount.Kilograms.GetDisplayName());
                    NoteEditor.AddItem(Amount.Pounds.GetDisplayName(), Amount.Pounds.GetDisplayName());
                    NoteEditor.Text = text;
                    NoteEditor.GetEditor().SelectAll();
                    NoteEditor.SelectItemByValue(eLine.GetTertiaryUnit());
                }
                else if( category == FoodCategory.Default )
                {
                    if( eLine.GetMinimumAmount() != DiaryDocumentManager.ScaleFactor )
                    {
                        text = eLine.GetMinimumAmount().ToString();
                    }
                    ShowEditor(QuantityEditor);
                    QuantityEditor.GetTextBox().Text = text;
                    QuantityEditor.GetTextBox().SelectAll();
                }
                else if( category == FoodCategory.Other )
                {
                    if( eLine.GetMaximumAmount() != DiaryDocumentManager.ScaleFactor )
                    {
                        text = eLine.GetMaximumAmount().ToString();
                    }
                    ShowEditor(QuantityEditor);
                    QuantityEditor.GetTextBox().Text = text;
                    QuantityEditor.GetTextBox().SelectAll();
                }
                else if( category == FoodCategory.Unknown )
                {
                    ShowEditor(CommentEditor);
                    CommentEditor.GetTextBox().Text = eLine.GetSuffix();
                    CommentEditor.GetTextBox().SelectAll();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Always returns true, whatever the editor state.
    /// </summary>
    public override bool IsDropDownOpen()
    {
        return true;
    }

    // Take over the value of the editor for the active cell.
    public override void OpenDropDown()
    {
        // This needs a current item. Each branch builds a clone and reports it only through
        // OnLineReplaced, so the original line object is not changed here.
        GridItem gridItem = (GridItem) GetCurrentItem().GetData();
        TimelineGrid.Row row = (TimelineGrid.Row) rows[GetCurrentItem().GetGroup()];
        CellFormat eLine = gridItem.Line;
        bool changed = false;
        CellFormat eLine2;
        switch( GetActiveSubItem().GetIndex() )
        {
            // Exercise Name
            case 0:
            {
                Serving serving = NameEditor.GetState();
                // The Default state means the typed name matched no existing serving, so a new one
                // is prefilled from the typed text and the line's amounts and offered in the
                // exercise dialog.
                if( serving == Serving.Default )
                {
                    Serving created = new Serving();
                    created.Label = NameEditor.GetInputBox().Text;
                    // Amounts still at the ScaleFactor "no value" mark are not copied into the new
                    // serving.
                    if( eLine.GetAmount() != DiaryDocumentManager.ScaleFactor )
                    {
                        created.BaseWeight = eLine.GetAmount();
                    }
                    if( eLine.GetComputedAmount() != DiaryDocumentManager.ScaleFactor )
                    {
                        created.Weight = eLine.GetComputedAmount();
                    }
                    // Factor and unit come from the current account's Preset01 value at the
                    // current time. Without one, they stay at the new serving's own values.
                    Allocation allocation = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount().FindValue(Definition.Preset01, DateTime.Now);
                    if( allocation != null )
                    {
                        created.Factor = allocation.GetValue();
                        created.UnitName = allocation.GetUnitName();
                    }

                    EntryEditorForm dialog = DiaryDocumentManager.GetMainFrame().ExerciseDialog;
                    dialog.LoadItem(created, true);
                    dialog.ShowDialog(this);
                    if( dialog.DialogResult == DialogResult.OK )
                    {
                        serving = dialog.GetItem();
                    }
                    else
                    {
                        // A cancelled dialog falls back to Unspecified, so the typed name is kept
                        // as free text with the Empty style.
                        serving = Serving.Unspecified;
                    }
                }

                if( serving == Serving.Unspecified )
                {
                    eLine2 = (CellFormat) eLine.Clone();
                    eLine2.SetStyleId(Serving.Empty.Quantity);
                    eLine2.SetPrefix(NameEditor.GetInputBox().Text);
                    OnLineReplaced(eLine, eLine2);
                    changed = true;
                }
                else if( serving.Quantity != eLine.GetStyleId() )
                {
                    eLine2 = (CellFormat) eLine.Clone();
                    eLine2.SetStyleId(serving.Quantity);
                    eLine2.SetPrefix(serving.Label);
                    eLine2.UpdateAmount(DiaryDocumentManager.GetActiveDocument().GetCurrentAccount(), DiaryDocumentManager.GetActiveDocument().GetCurrentDate());
                    OnLineReplaced(eLine, eLine2);
                    changed = true;
                }
                break;
            }
            // Duration
            case 1:
            {
                float amount = ParseAmount(DurationEditor.GetTextBox().Text);
                // An unchanged duration, including blank text on a line already at ScaleFactor, is
                // not reported.
                if( amount != eLine.GetAmount() )
                {
                    eLine2 = (CellFormat) eLine.Clone();
                    eLine2.SetAmount(amount);
                    eLine2.UpdateAmount(DiaryDocumentManager.GetActiveDocument().GetCurrentAccount(), DiaryDocumentManager.GetActiveDocument().GetCurrentDate());
                    OnLineReplaced(eLine, eLine2);
                    changed = true;
                }
                break;
            }
            default:
            {
                TimelineGrid.Cell cell = row.GetCells().GetAt(GetActiveSubItem().GetIndex());
                FoodCategory category = (FoodCategory) cell.GetTag();
                // Other cells always count as changed, even when the edited value equals the old
                // one.
                eLine2 = (CellFormat) eLine.Clone();
                if( category == FoodCategory.Standard )
                {
                    eLine2.SetComputedAmount(ParseAmount(QuantityEditor.GetInputText()));
                }
                else if( category == FoodCategory.Metric )
                {
                    eLine2.SetSecondaryAmount(ParseAmount(NoteEditor.Text));
                    eLine2.SetSecondaryUnit((string) NoteEditor.GetSelectedValue());
                }
                else if( category == FoodCategory.Custom )
                {
                    eLine2.SetTertiaryAmount(ParseAmount(NoteEditor.Text));
                    eLine2.SetTertiaryUnit((string) NoteEditor.GetSelectedValue());
                }
                else if( category == FoodCategory.Default )
                {
                    eLine2.SetMinimumAmount(ParseAmount(QuantityEditor.GetInputText()));
                }
                else if( category == FoodCategory.Other )
                {
                    eLine2.SetMaximumAmount(ParseAmount(QuantityEditor.GetInputText()));
                }
                else if( category == FoodCategory.Unknown )
                {
                    eLine2.SetSuffix(CommentEditor.GetTextBox().Text);
                }
                OnLineReplaced(eLine, eLine2);
                changed = true;
                break;
            }
        }

        HideDropDown();

        // Append an empty line after the last exercise line
        if( changed )
        {
            // After a real change, a new empty line is inserted when the current row is the last
            // item or is followed by a group-1 row. For [L0, L1, empty], committing on L1 inserts
            // at position 2.
            if( GetCurrentItem().GetIndex() == GetItemAccessor().Count() - 1 ||
                GetItemAccessor().GetAt(GetCurrentItem().GetIndex() + 1).GetGroup() == 1 )
            {
                InsertLineAt(CountLinesBefore(GetCurrentItem()), new CellFormat());
            }
        }
    }

    private float ParseAmount(string text)
    {
        // Blank or unparsable text yields ScaleFactor, the "no value" mark. float.Parse follows
        // the current culture's number format, so "1.5" can fail under a comma-decimal culture and
        // then also yields ScaleFactor.
        float amount = DiaryDocumentManager.ScaleFactor;
        if( text.Trim() != string.Empty )
        {
            try
            {
                amount = float.Parse(text);
            }
            catch( Exception )
            {
            }
        }
        return amount;
    }

    // Process Mouse Up Event
    protected override void OnMouseUp(MouseEventArgs e)
    {
        // A right click opens the menu at the cursor, and the base handler still runs afterwards.
        if( e.Button == MouseButtons.Right )
        {
            ShowContextMenu(e.X,e.Y);
        }
        base.OnMouseUp (e);
    }

    protected override void OnDoubleClick(EventArgs e)
    {
        base.OnDoubleClick (e);
    }

    // Find/Replace in exercise rows.
    private void ShowFindDialog()
    {
        ToggleDropDown();

        ReplaceDialog findDialog = DiaryDocumentManager.GetMainFrame().FindDialog;
        // On a line row, find opens tab 1 preset with the line's serving and name. Otherwise tab 1
        // opens with null text.
        if( GetCurrentItem() != null && GetCurrentItem().GetGroup() == 0 )
        {
            GridItem gridItem = (GridItem) GetCurrentItem().GetData();
            CellFormat eLine = gridItem.Line;
            findDialog.SetExerciseChoice(eLine.GetStyleDefinition());
            findDialog.OpenTab(1, eLine.GetPrefix());
        }
        else
        {
            findDialog.OpenTab(1, (string) null);
        }
    }

    // Save the selected lines as a routine
    public void OpenRoutineDialog()
    {
        ToggleDropDown();

        // Selected lines are cloned into a new routine, so edits in the routine dialog do not
        // reach the grid lines.
        MealPlan routine = new MealPlan();
        foreach( ItemListControl.ListItem item in GetItemAccessor() )
        {
            GridItem gridItem = (GridItem) item.GetData();
            if( item.GetGroup() == 0 && item.IsSelected() )
            {
                CellFormat eLine = gridItem.Line;
                routine.Portions().Add((CellFormat) eLine.Clone());
            }
        }

        ExerciseRoutineDialog routineDialog;
        routineDialog = new ExerciseRoutineDialog();

        // Select existing
        routineDialog.LoadRoutine(routine, true);
        Utils.CenterOnScreen(routineDialog);

        // Run dialog
        routineDialog.ShowDialog(this);
        routineDialog.Dispose();
    }

    // Insert the lines of a routine before the current row
    public void InsertRoutine(MealPlan routine)
    {
        ToggleDropDown();

        if( GetCurrentItem() == null )
        {
            return;
        }
        int position = CountLinesBefore(GetCurrentItem());
        ItemSequence actionList = new ItemSequence();
        foreach( CellFormat eLine in routine.Portions() )
        {
            // Each routine line is cloned so the routine and the diary never share a line object,
            // and all clones share one position.
            CellFormat eLineCopy = (CellFormat) eLine.Clone();
            OnLineAdded(eLineCopy);
            actionList.Add(new IndexedItem(eLineCopy, position));
        }
        OnLinesAdded(actionList);
    }

    // Let the user calculate the duration of the current line
    private void ShowQuantityCalculator()
    {
        ToggleDropDown();

        // This needs a current item. It runs only when the current row is selected and no editor
        // is dropped.
        if( GetCurrentItem().IsSelected() && !dropped )
        {
            if( GetCurrentItem().GetGroup() == 0 )
            {
                GridItem gridItem = (GridItem) GetCurrentItem().data;
                CellFormat eLine = gridItem.Line;
                ReportForm dialog = DiaryDocumentManager.GetMainFrame().ExerciseQtyDialog;
                // The calculator starts from the line's name and duration. On OK, its accumulator
                // becomes the new amount of a clone, which is recomputed and reported as a
                // replacement.
                dialog.ShowResult(eLine.GetPrefix(), eLine.GetAmount(), false);
                dialog.ShowDialog();
                if( dialog.DialogResult == DialogResult.OK )
                {
                    CellFormat eLine2 = (CellFormat) eLine.Clone();
                    eLine2.SetAmount(dialog.GetAccumulator());
                    eLine2.UpdateAmount(DiaryDocumentManager.GetActiveDocument().GetCurrentAccount(), DiaryDocumentManager.GetActiveDocument().GetCurrentDate());
                    OnLineReplaced(eLine, eLine2);
                }
            }
            else
            {
                // On a non-line row this falls back to HandleBackspace, which acts only on a
                // group-1 row.
                HandleBackspace();
            }
        }
    }

    private void ShowContextMenu(int x, int y)
    {
        // No menu appears without a current item or while an editor is dropped.
        if( GetCurrentItem() == null || GetDropped() )
        {
            return;
        }

        ContextMenu popupMenu;
        popupMenu = new ActionContextMenu();

        popupMenu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.EditEntry, this));
        popupMenu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.EditExercise, this));
        popupMenu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Calculator, this));
        popupMenu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SaveRoutine, this));
        popupMenu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.InsertRoutine, this));
        // These plain items, built from one resource string, split the menu into groups, and they
        // carry no action.
        popupMenu.MenuItems.Add(new MenuItem(Resources2.ResolveString(475928203)));
        popupMenu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Cut, this));
        popupMenu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Copy, this));
        popupMenu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Paste, this));
        popupMenu.MenuItems.Add(new MenuItem(Resources2.ResolveString(475928203)));
        popupMenu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Find, this));
        popupMenu.MenuItems.Add(new MenuItem(Resources2.ResolveString(475928203)));
        popupMenu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.InsertRow, this));
        popupMenu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.DeleteRows, this));
        popupMenu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.MoveUp, this));
        popupMenu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.MoveDown, this));
        popupMenu.MenuItems.Add(new MenuItem(Resources2.ResolveString(475928203)));
        popupMenu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SelectAll, this));

        // x of -1 means keyboard invocation. The menu then appears at the centre of the active
        // cell, which is offset by the row origin, or at the row's top-left when no cell is
        // active.
        if( x != -1 )
        {
            popupMenu.Show(this, new Point( x, y ));
        }
        else if( GetActiveSubItem() != null )
        {
            Rectangle bounds = GetActiveSubItem().GetBounds();
            bounds.Offset(GetCurrentItem().GetBounds().X, GetCurrentItem().GetBounds().Y);
            popupMenu.Show(this, new Point( bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2 ));
        }
        else
        {
            Rectangle bounds = GetCurrentItem().GetBounds();
            popupMenu.Show(this, new Point( bounds.X, bounds.Y ));
        }
    }

    public void DoAction(object sender, ActionId action, object argObj)
    {
        switch( action )
        {
            case ActionId.InsertRow:     { InsertLineAfterCurrent(new CellFormat()); break; }
            case ActionId.DeleteRows:    { RemoveSelectedLines(); break; }

            // Copy
            case ActionId.Cut:           { CutSelectedLines(); break; }
            case ActionId.Copy:          { CopySelectedLines(); break; }
            case ActionId.Paste:         { PasteLines(false); break; }

            // Routines
            case ActionId.InsertRoutine:
            {
                // A routine is inserted only on OK with a non-null selection.
                ExerciseRoutineChooser chooser = new ExerciseRoutineChooser();
                Utils.CenterOnScreen(chooser);
                chooser.ShowDialog();
                if( chooser.DialogResult == DialogResult.OK )
                {
                    MealPlan routine = chooser.SelectedRoutine;
                    if( routine != null )
                    {
                        InsertRoutine(routine);
                    }
                }
                break;
            }

            case ActionId.MoveUp:        { ApplySelectionFlag(true); break; }
            case ActionId.MoveDown:      { ApplySelectionFlag(false); break; }
            case ActionId.EditExercise:  { EditExerciseDialog(); break; }
            case ActionId.EditEntry:     { EditExerciseEntry(); break; }
            // SelectAll2 is followed by an explicit repaint.
            case ActionId.SelectAll:     { SelectAll2(); Invalidate(); break; }
            case ActionId.Calculator:    { ShowQuantityCalculator(); break; }
            case ActionId.Find:          { ShowFindDialog(); break; }
            case ActionId.SaveRoutine:   { OpenRoutineDialog(); break; }
        }
    }

    public bool IsActionEnabled(object sender, ActionId action, object argObj)
    {
        switch( action )
        {
            case ActionId.Paste:
            {
                try
                {
                    // Paste is disabled while the window is minimised. Clipboard access can throw,
                    // and any exception disables the action.
                    if( ((Form) TopLevelControl).WindowState == FormWindowState.Minimized )
                        return false;

                    IDataObject dataObj = Clipboard.GetDataObject();
                    return dataObj.GetDataPresent( typeof(ClipboardExerciseLineList) );
                }
                catch( Exception )
                {
                    return false;
                }
            }
            case ActionId.Cut:
            case ActionId.Copy:
            case ActionId.DeleteRows:
            case ActionId.MoveUp:
            case ActionId.MoveDown:
            case ActionId.SaveRoutine:
            {
                // These actions need at least one selected line row.
                int count = 0;
                foreach( ItemListControl.ListItem item in GetItemAccessor() )
                {
                    if( item.GetGroup() == 0 && item.IsSelected() )
                    {
                        ++count;
                    }
                }
                return count != 0;
            }
            case ActionId.Calculator:
            case ActionId.EditEntry:
            {
                // This needs a current item.
                return GetCurrentItem().GetGroup() == 0;
            }
            case ActionId.EditExercise:
            {
                if( GetCurrentItem().GetGroup() == 0 )
                {
                    GridItem gridItem = (GridItem) GetCurrentItem().data;
                    // Editing the exercise is disabled for lines whose style id equals
                    // MinimumWidth.
                    return gridItem.Line.GetStyleId() != DiaryDocumentManager.MinimumWidth;
                }
                return false;
            }
            default:
            {
                return true;
            }
        }
    }

    public bool IsActionChecked(object sender, ActionId action, object argObj)
    {
        return false;
    }

    /// <summary>
    /// The mutation hooks below are empty, so the grid only changes when a subclass overrides them.
    /// </summary>
    protected virtual void OnLinesAdded(ItemSequence items)
    {
    }

    protected virtual void OnLinesRemoved(ItemSequence items)
    {
    }

    protected virtual void OnLinesFlagged(ItemSequence items, bool flag)
    {
    }

    public virtual void OnLineReplaced(CellFormat oldLine, CellFormat newLine)
    {
    }

    public virtual void OnSelectionChanged2()
    {
    }

    public virtual void OnLineAdded(CellFormat line)
    {
    }

    protected override void OnKeyPress( KeyPressEventArgs e )
    {
        // Control characters below space, except carriage return (including backspace, tab and
        // escape), turn an empty row into a line. The base handler runs in every case.
        if( e.KeyChar < ' ' && e.KeyChar != '\r' )
        {
            HandleBackspace();
        }

        base.OnKeyPress (e);
    }

    // Turn the empty row into a new exercise line
    public void HandleBackspace()
    {
        // Only a group-1 row reacts.
        if( GetCurrentItem() == null || GetCurrentItem().GetGroup() != 1 )
        {
            return;
        }

        int currentIndex = GetCurrentItem().GetIndex();
        // The cursor steps back one display row so that InsertLineAfterCurrent places the new line
        // right after the last line. For [L0, L1, empty], the new line lands at index 2.
        if( GetCurrentItem().displayIndex > 0 )
        {
            SetCurrentItem(GetItemAccessor().GetAt(GetCurrentItem().displayIndex - 1), true);
        }
        InsertLineAfterCurrent(new CellFormat());
        if( GetSubItemCount(GetCurrentItem().GetGroup()) > 0 )
        {
            // The first cell of the new row is made active so editing starts at the name.
            SetActiveSubItem(GetSubItem(GetCurrentItem().GetGroup(), 0));
        }
        // The cursor returns to the original index, which now holds the new line.
        SetCurrentItem(GetItemAccessor().GetAt(currentIndex), true);
    }

    // Exercise Name
    protected AutoCompleteBox NameEditor;

    // Duration Text Box
    protected BorderlessTextBox DurationEditor;

    protected GridState2 GridState;

    // Unit and amount Combo
    protected ComboBoxEditor NoteEditor;

    // Amount Text Box
    protected AmountBox QuantityEditor;

    // Comment Text Box
    protected BorderlessTextBox CommentEditor;

    /// <summary>
    /// Binds one grid row to its exercise line, and the tag is kept untyped.
    /// </summary>
    public sealed class GridItem
    {
        public object Tag;
        public CellFormat Line;

        public GridItem(object tag, CellFormat line)
        {
            Tag = tag;
            Line = line;
        }
    }

    public sealed partial class GridState2
    {
        private Hashtable table;
        private ExerciseGrid owner;
        private object current;
        private int firstIndex;
        private int lastIndex;

        /// <summary>
        /// Starts with an empty table and keeps the owning grid.
        /// </summary>
        public GridState2(ExerciseGrid grid)
        {
            table = new Hashtable();
            owner = grid;
        }
    }
}
