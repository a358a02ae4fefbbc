/*
 * Lists exercises and diary lines for picking and editing, and shows one day's lines in a column
 * grid whose edits run as commands. ItemTreeView fills its list from the active document in three
 * ways. It can run an incremental search, where MatchItem turns each exercise into a sort key or
 * null and ShowMatches rebuilds the list from the sorted results. It can also show the full or
 * most-used exercise list, or the lines of one day. Picked items become CellFormat lines through
 * PromptNewItem or CollectSelected, optionally after AskQuantity, and are inserted into a
 * FolderItem. FolderItem keeps the account and day set by SetSession, ignores change events for
 * any other pair, and sends its own edits to the command bus with a layout snapshot;
 * ActivityPanelHost hosts one FolderItem and saves its column widths on Refresh.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// List control with two item groups: group 1 holds Serving objects, including the special entries
/// Serving.Unspecified and Serving.Default, and group 2 holds CellFormat lines of a day. Commands
/// check the current item's group before casting its data.
/// </summary>
public sealed class ItemTreeView : ItemListControl, IActionSource
{
    /// <summary>
    /// Controls the Serving.Default entry; read and set through IncludeBottomItem.
    /// </summary>
    private bool _ShowNewProductItem;
    /// <summary>
    /// Controls the Serving.Unspecified entry; read and set through IncludeTopItem. When added,
    /// that entry comes before the Serving.Default entry.
    /// </summary>
    private bool _ShowNewExerciseItem;
    /// <summary>
    /// Handlers are added and removed through AddSelectionChanged2 and RemoveSelectionChanged2.
    /// ShowMatches raises it with null event arguments once a search result is in the list.
    /// </summary>
    private EventHandler IncrementalMatchingChanged;

    /// <summary>
    /// Starts with the Serving.Default entry shown and the Serving.Unspecified entry hidden, and
    /// repaints whenever the document manager reports a page change.
    /// </summary>
    public ItemTreeView()
    {
        SetPageSize(500);
        BackColor = Color.White;
        DiaryDocumentManager.AddPageChangedHandler(new PageChangedHandler(OnPageChanged));
        _ShowNewProductItem = true;
        _ShowNewExerciseItem = false;
    }

    /// <summary>
    /// Adds a handler without a lock. It combines the handler with the value last read, and
    /// CompareExchange stores the result only if the field still holds that value. If another
    /// thread changed the field meanwhile, the loop retries with the newer value, so no concurrent
    /// add or remove is lost.
    /// </summary>
    public void AddSelectionChanged2(EventHandler handler)
    {
        EventHandler current = IncrementalMatchingChanged;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref IncrementalMatchingChanged, combined, previous);
        }
        while (!ReferenceEquals(current, previous));
    }

    /// <summary>
    /// Uses the same compare-and-retry loop as AddSelectionChanged2, but with Delegate.Remove.
    /// Removing a handler that was never added leaves the field unchanged, and removing the last
    /// one sets it to null.
    /// </summary>
    public void RemoveSelectionChanged2(EventHandler handler)
    {
        EventHandler current = IncrementalMatchingChanged;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref IncrementalMatchingChanged, remaining, previous);
        }
        while (!ReferenceEquals(current, previous));
    }

    /// <summary>
    /// The serving argument is not used; the whole control is repainted.
    /// </summary>
    private void OnPageChanged(Serving serving)
    {
        Invalidate();
    }

    /// <summary>
    /// Whether the Serving.Default entry is offered when no existing exercise is named by the text,
    /// and no selected serving is passed to PopulateList or PopulateFrequent.
    /// </summary>
    public bool IncludeBottomItem()
    {
        return _ShowNewProductItem;
    }

    public void IncludeBottomItem(bool value)
    {
        _ShowNewProductItem = value;
    }

    /// <summary>
    /// Whether built lists start with the Serving.Unspecified entry. It is left out when a selected
    /// serving is passed to PopulateList or PopulateFrequent, and when ShowMatches finds an exact
    /// name.
    /// </summary>
    public bool IncludeTopItem()
    {
        return _ShowNewExerciseItem;
    }

    public void IncludeTopItem(bool value)
    {
        _ShowNewExerciseItem = value;
    }

    /// <summary>
    /// MatchItem is handed to the preferences object as the per-item matcher, and ShowMatches as
    /// the receiver of the keyed matches. How the run calls them is up to that object.
    /// </summary>
    public void FindAndSelect(string text, Control owner)
    {
        // text must not be null. One typed character searches only the exercises that have usage
        // counts; two or more search the whole exercise list.
        if (text.Length > 1)
            DiaryDocumentManager.GetPreferences().Run(DiaryDocumentManager.GetActiveDocument().GetExercises().GetEnumerator(), text, new IResultSink(ShowMatches), new IProgressSink(MatchItem), owner);
        else
            DiaryDocumentManager.GetPreferences().Run(DiaryDocumentManager.GetActiveDocument().GetExerciseUsage().GetEnumerator(), text, new IResultSink(ShowMatches), new IProgressSink(MatchItem), owner);
    }

    /// <summary>
    /// Returns a sort key for an exercise that matches every typed word, or null; both strings are
    /// lowercased, so case is ignored. For example, query "run fa" against label "Fast Running"
    /// splits into run, fa and fast, running. "run" occurs in the label, prefixes "running" at
    /// position 1, and "fa" prefixes "fast" at 0, so bestPosition is 0. With a usage count of 3 the
    /// rank is 9997.
    /// </summary>
    private string MatchItem(object item, object pattern)
    {
        Serving serving = (Serving)item;
        string label = serving.Label;
        string query = (string)pattern;
        query = query.ToLower();
        label = label.ToLower();
        ArrayList queryWords = new ArrayList();
        SplitWords(query, queryWords);
        // Text made only of spaces or punctuation has no words and matches nothing.
        if (queryWords.Count == 0)
            return null;
        // Cheap first filter: the first query word must occur somewhere in the label, even inside
        // a word, before the word-by-word test runs.
        if (label.IndexOf((string)queryWords[0]) != -1)
        {
            ArrayList labelWords = new ArrayList();
            SplitWords(label, labelWords);
            bool allFound = true;
            // Holds the smallest index of a label word that any query word prefixes. It starts at
            // 10, so matches at index 10 or later all count as 10.
            int bestPosition = 10;
            foreach (string word in queryWords)
            {
                bool found = false;
                int position = 0;
                foreach (string labelWord in labelWords)
                {
                    // Each query word only has to prefix some label word. Several query words may
                    // match the same label word, and word order is not checked.
                    if (labelWord.StartsWith(word))
                    {
                        bestPosition = Math.Min(bestPosition, position);
                        found = true;
                        break;
                    }
                    position++;
                }
                if (!found)
                {
                    allFound = false;
                    break;
                }
            }
            if (allFound)
            {
                // A larger usage count gives a smaller rank number. The usage table is looked up
                // by the serving's Quantity, the same value that lines store as their style id.
                int rank = 10000 - DiaryDocumentManager.GetActiveDocument().GetExerciseUsage().GetUsageCount(serving.Quantity);
                // The key joins rank, best position and label through a resource format string.
                // Because the label is part of the key, exercises with equal rank and position
                // still get distinct keys when their labels differ.
                string key = string.Format(Resources2.ResolveString(475924606), rank, bestPosition, label);
                return key;
            }
        }
        return null;
    }

    /// <summary>
    /// Clears the list, then adds each run of letters and digits in the text; everything else
    /// separates words. For example, "push-ups 2x" gives "push" (ended by the hyphen at index 4),
    /// "ups" (ended by the space at 8) and "2x". The last word is added after the loop because the
    /// text ends inside it.
    /// </summary>
    private void SplitWords(string text, ArrayList words)
    {
        words.Clear();
        int start = 0;
        bool inWord = false;
        int position = 0;
        foreach (char character in text)
        {
            if (!inWord)
            {
                if (char.IsLetterOrDigit(character))
                {
                    inWord = true;
                    start = position;
                }
            }
            else if (!char.IsLetterOrDigit(character))
            {
                inWord = false;
                words.Add(text.Substring(start, position - start));
            }
            position++;
        }
        if (inWord)
            words.Add(text.Substring(start));
    }

    /// <summary>
    /// Rebuilds the list from a finished search: optional special entries first, then the matches
    /// in the SortedList's key order. It then picks the current item and raises
    /// IncrementalMatchingChanged.
    /// </summary>
    private void ShowMatches(object pattern, SortedList matches)
    {
        ArrayList items = new ArrayList();
        string text = (string)pattern;
        bool exactMatch = false;
        int extraCount = 0;
        // When the typed text finds an existing exercise by name, no special entry is added, so
        // the matches start at index 0.
        if (DiaryDocumentManager.GetActiveDocument().GetExercises().GetItemByName(text) != null)
        {
            exactMatch = true;
        }
        else
        {
            if (_ShowNewExerciseItem)
            {
                items.Add(new ItemListControl.ListItem(Serving.Unspecified, 1));
                extraCount++;
            }
            if (_ShowNewProductItem)
            {
                items.Add(new ItemListControl.ListItem(Serving.Default, 1));
                extraCount++;
            }
        }
        foreach (Serving match in matches.Values)
        {
            items.Add(new ItemListControl.ListItem(match, 1));
        }
        GetItemAccessor().SetItems(items);
        // With an exact name, the first match becomes current, or nothing if there are no matches.
        // With special entries, the current item is the first match at index extraCount, or the
        // first special entry when nothing matched. For example, both entries on with two matches
        // gives extraCount 2, so items[2] becomes current. Otherwise the current item is the first
        // match.
        if (exactMatch)
        {
            if (matches.Count > 0)
                SetCurrentItem((ItemListControl.ListItem)items[0], true);
        }
        else if (extraCount > 0)
        {
            if (matches.Count > 0)
                SetCurrentItem((ItemListControl.ListItem)items[extraCount], true);
            else
                SetCurrentItem((ItemListControl.ListItem)items[0], true);
        }
        else if (matches.Count > 0)
        {
            SetCurrentItem((ItemListControl.ListItem)items[0], true);
        }
        // Raised only after the items and the current item are in place.
        if (IncrementalMatchingChanged != null)
            IncrementalMatchingChanged(this, null);
    }

    /// <summary>
    /// Paints the background, then for groups 1 and 2 a single-line label, vertically centred and
    /// trimmed with an ellipsis. The label uses highlight text color when the item is selected.
    /// Items of any other group get only their background.
    /// </summary>
    protected override void PaintItem(Graphics graphics, ItemListControl.ListItem item)
    {
        PaintItemBackground(graphics, item);
        Brush brush = SystemBrushes.ControlText;
        if (item.IsSelected())
            brush = SystemBrushes.HighlightText;
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags = StringFormatFlags.NoWrap;
        format.Trimming = StringTrimming.EllipsisCharacter;
        format.Alignment = StringAlignment.Near;
        format.LineAlignment = StringAlignment.Center;
        Rectangle bounds = item.GetBounds();
        // Keeps a 2-pixel margin left and right and a 1-pixel margin top and bottom.
        bounds.Inflate(-2, -1);
        switch (item.GetGroup())
        {
            case 1:
            case 2:
                Serving serving = null;
                string text = string.Empty;
                // A Serving shows its label. A CellFormat line shows its own prefix but takes the
                // Selected and Locked flags from its style definition.
                if (item.GetData() is Serving)
                {
                    serving = (Serving)item.GetData();
                    text = serving.Label;
                }
                else
                {
                    CellFormat line = (CellFormat)item.GetData();
                    serving = line.GetStyleDefinition();
                    text = line.GetPrefix();
                }
                // Resource strings are appended as markers for the Selected and Locked flags.
                if (serving.Selected)
                    text += Resources2.ResolveString(475924497);
                if (serving.Locked)
                    text += Resources2.ResolveString(475924504);
                graphics.DrawString(text, Font, brush, bounds, format);
                break;
        }
    }

    /// <summary>
    /// Opens the exercise editor modally for a group 1 serving unless it is Serving.Empty. For a
    /// group 2 line it edits the line's style definition, unless the style id equals
    /// DiaryDocumentManager.MinimumWidth. Any other case does nothing.
    /// </summary>
    public void EditSelectedItem()
    {
        if (GetCurrentItem() != null && GetCurrentItem().GetGroup() == 1)
        {
            Serving serving = (Serving)GetCurrentItem().GetData();
            if (serving != Serving.Empty)
            {
                EntryEditorForm editor = DiaryDocumentManager.GetMainFrame().ExerciseDialog;
                editor.LoadItem(serving, false);
                editor.ShowDialog(this);
            }
        }
        else if (GetCurrentItem() != null && GetCurrentItem().GetGroup() == 2)
        {
            CellFormat line = (CellFormat)GetCurrentItem().GetData();
            if (line.GetStyleId() != DiaryDocumentManager.MinimumWidth)
            {
                EntryEditorForm editor = DiaryDocumentManager.GetMainFrame().ExerciseDialog;
                editor.LoadItem(line.GetStyleDefinition(), false);
                editor.ShowDialog(this);
            }
        }
    }

    /// <summary>
    /// Opens tab 1 of the find dialog with the current item's exercise chosen. A group 2 line also
    /// passes its prefix text. A group 1 serving passes null and is skipped when its Quantity
    /// equals DiaryDocumentManager.MinimumWidth.
    /// </summary>
    public void FindSelectedItem()
    {
        if (GetCurrentItem() != null && GetCurrentItem().GetGroup() == 1)
        {
            Serving serving = (Serving)GetCurrentItem().GetData();
            if (serving.Quantity != DiaryDocumentManager.MinimumWidth)
            {
                ReplaceDialog dialog = DiaryDocumentManager.GetMainFrame().FindDialog;
                dialog.SetExerciseChoice(serving);
                dialog.OpenTab(1, null);
            }
        }
        else if (GetCurrentItem() != null && GetCurrentItem().GetGroup() == 2)
        {
            CellFormat line = (CellFormat)GetCurrentItem().GetData();
            ReplaceDialog dialog = DiaryDocumentManager.GetMainFrame().FindDialog;
            dialog.SetExerciseChoice(line.GetStyleDefinition());
            dialog.OpenTab(1, line.GetPrefix());
        }
    }

    /// <summary>
    /// Turns a picked entry into a new line inserted after the target's current line; returns false
    /// only when a dialog is cancelled. For the Serving.Default entry, the user first creates an
    /// exercise named name in the editor and is then asked whether to add it; answering No returns
    /// true without inserting anything. Any other serving is used directly, with text as the
    /// prefix.
    /// </summary>
    public bool PromptNewItem(string text, Serving serving, FolderItem target, bool askQuantity, string name)
    {
        bool result = true;
        if (serving == Serving.Default)
        {
            Serving created = new Serving();
            created.Label = name;
            EntryEditorForm editor = DiaryDocumentManager.GetMainFrame().ExerciseDialog;
            editor.LoadItem(created, true);
            editor.ShowDialog(this);
            if (editor.DialogResult == DialogResult.OK)
            {
                // Searches again with the new name so the list shows the exercise just created.
                FindAndSelect(name, this);
                DialogResult answer = MessageBox.Show(this, Resources2.ResolveString(475924487), Resources2.ResolveString(475924540), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (answer == DialogResult.Yes)
                {
                    CellFormat line = new CellFormat();
                    // The line refers to the exercise through its Quantity and shows its label as
                    // prefix.
                    line.SetStyleId(created.Quantity);
                    line.SetPrefix(created.Label);
                    if (askQuantity)
                    {
                        // With askQuantity, the line is inserted only if the quantity dialog ends
                        // with OK.
                        result = AskQuantity(line);
                        if (result)
                            target.InsertLineAfterCurrent(line);
                    }
                    else
                        target.InsertLineAfterCurrent(line);
                }
            }
            else
                result = false;
        }
        else
        {
            CellFormat line = new CellFormat();
            line.SetStyleId(serving.Quantity);
            line.SetPrefix(text);
            if (askQuantity)
            {
                result = AskQuantity(line);
                if (result)
                    target.InsertLineAfterCurrent(line);
            }
            else
                target.InsertLineAfterCurrent(line);
        }
        return result;
    }

    /// <summary>
    /// Builds one new line per selected group 1 or group 2 item, in list order, and inserts them
    /// all as a single batch. Nothing is inserted when no line was collected. A cancelled quantity
    /// dialog drops only that item's line.
    /// </summary>
    public void CollectSelected(FolderItem target, bool askQuantity)
    {
        ConditionList lines = new ConditionList();
        IEnumerator enumerator = GetItemAccessor().GetEnumerator();
        while (enumerator.MoveNext())
        {
            ItemListControl.ListItem item = (ItemListControl.ListItem)enumerator.Current;
            if (item.IsSelected() && item.GetGroup() == 1)
            {
                Serving serving = (Serving)item.GetData();
                CellFormat line = new CellFormat();
                // A line made from a serving gets only a style id, with no prefix.
                line.SetStyleId(serving.Quantity);
                if (!(askQuantity && !AskQuantity(line)))
                    lines.Add(line);
            }
            else if (item.IsSelected() && item.GetGroup() == 2)
            {
                // Prefix and style id are copied into a fresh line; the shown line itself is not
                // modified here.
                CellFormat source = (CellFormat)item.GetData();
                CellFormat line = new CellFormat();
                line.SetPrefix(source.GetPrefix());
                line.SetStyleId(source.GetStyleId());
                if (!(askQuantity && !AskQuantity(line)))
                    lines.Add(line);
            }
        }
        if (lines.GetCount() > 0)
        {
            target.InsertLinesFromList(lines);
        }
    }

    /// <summary>
    /// Shows the quantity dialog and returns whether it ended with OK. The line's amount is set
    /// from the dialog and recalculated for the current account and date even on cancel, so callers
    /// drop the line when false is returned.
    /// </summary>
    private bool AskQuantity(CellFormat line)
    {
        ReportForm dialog = DiaryDocumentManager.GetMainFrame().ExerciseQtyDialog;
        float amount = 0f;
        bool found = false;
        Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
        // Looks for a default amount by walking the entries from the highest index down, and the
        // transfers within each entry in order. The first transfer with the same style id and an
        // amount other than DiaryDocumentManager.ScaleFactor supplies it. A style id equal to
        // DiaryDocumentManager.MinimumWidth never matches, so the dialog then opens with 0 and
        // found false.
        for (int index = account.Entries().Count() - 1; index >= 0; index--)
        {
            foreach (CellFormat transfer in account.Entries().ItemAt(index).GetTransfers())
            {
                if (line.GetStyleId() != DiaryDocumentManager.MinimumWidth && transfer.GetStyleId() == line.GetStyleId() && transfer.GetAmount() != DiaryDocumentManager.ScaleFactor)
                {
                    amount = transfer.GetAmount();
                    found = true;
                    break;
                }
            }
            // The inner break leaves only the transfer loop; this one ends the entry loop too.
            if (found)
                break;
        }
        dialog.ShowResult(line.GetPrefix(), amount, found);
        dialog.ShowDialog();
        line.SetAmount(dialog.GetAccumulator());
        line.UpdateAmount(DiaryDocumentManager.GetActiveDocument().GetCurrentAccount(), DiaryDocumentManager.GetActiveDocument().GetCurrentDate());
        return dialog.DialogResult == DialogResult.OK;
    }

    /// <summary>
    /// Fills the list with the active document's exercises. A selected serving other than
    /// Serving.Empty goes first, with no special entries. Otherwise the Serving.Unspecified entry
    /// comes first if enabled, followed by either the exercise named by text or, if there is none,
    /// the Serving.Default entry if enabled. All other exercises follow in the document's order,
    /// and the first item becomes current.
    /// </summary>
    public void PopulateList(string text, Serving selected)
    {
        Serving match = null;
        ArrayList items = new ArrayList();
        int selectedIndex = 0;
        if (selected != null && selected != Serving.Empty)
        {
            if (selected.Label == text)
            {
                items.Add(new ItemListControl.ListItem(selected, 1));
            }
            else
            {
                items.Add(new ItemListControl.ListItem(selected, 1));
            }
        }
        else
        {
            if (_ShowNewExerciseItem)
                items.Add(new ItemListControl.ListItem(Serving.Unspecified, 1));
            if (text != null)
            {
                match = DiaryDocumentManager.GetActiveDocument().GetExercises().GetItemByName(text);
                if (match == null)
                {
                    if (_ShowNewProductItem)
                        items.Add(new ItemListControl.ListItem(Serving.Default, 1));
                }
                else
                {
                    items.Add(new ItemListControl.ListItem(match, 1));
                }
            }
            else
            {
                if (_ShowNewProductItem)
                    items.Add(new ItemListControl.ListItem(Serving.Default, 1));
            }
        }
        IEnumerator enumerator = DiaryDocumentManager.GetActiveDocument().GetExercises().GetEnumerator();
        while (enumerator.MoveNext())
        {
            Serving serving = (Serving)enumerator.Current;
            // Reference comparison keeps the selected and matched exercises from appearing twice.
            if (serving != selected && serving != match)
                items.Add(new ItemListControl.ListItem(serving, 1));
        }
        GetItemAccessor().SetItems(items);
        if (GetItemAccessor().Count() > 0)
            SetCurrentItem(GetItemAccessor().GetAt(selectedIndex), true);
    }

    /// <summary>
    /// Shows the lines of the given date as group 2 items and makes the first one current. The list
    /// is emptied when the account has no record for that date.
    /// </summary>
    public void ShowDay(Account account, DateTime date)
    {
        DayRecord day = account.Entries().Find(date);
        if (day == null)
            GetItemAccessor().Clear();
        else
        {
            ArrayList items = new ArrayList();
            foreach (CellFormat line in day.GetTransfers())
            {
                items.Add(new ItemListControl.ListItem(line, 2));
            }
            GetItemAccessor().SetItems(items);
            if (GetItemAccessor().Count() > 0)
                SetCurrentItem(GetItemAccessor().GetAt(0), true);
        }
    }

    /// <summary>
    /// Same layout as PopulateList, except that the trailing exercises are at most 50 of the
    /// most-used ones from the usage table, sorted by label.
    /// </summary>
    public void PopulateFrequent(string text, Serving selected)
    {
        SortedList byUsage = new SortedList();
        UsageTable usage = DiaryDocumentManager.GetActiveDocument().GetExerciseUsage();
        foreach (Serving serving in usage)
        {
            if (serving != null)
                byUsage.Add(usage.GetUsageCount(serving.Quantity) * 1000000 + serving.Quantity, serving);
        }
        SortedList byLabel = new SortedList();
        int taken = 0;
        // Walks from the largest key down, so the most-used servings are taken first, and stops
        // after 50.
        for (int index = byUsage.Count - 1; index >= 0; index--)
        {
            Serving serving = (Serving)byUsage.GetByIndex(index);
            // Re-sorts the taken servings by label; an equal label on a second serving makes
            // SortedList.Add throw.
            byLabel.Add(serving.Label, serving);
            taken++;
            if (taken == 50)
                break;
        }
        Serving match = null;
        ArrayList items = new ArrayList();
        int selectedIndex = 0;
        if (selected != null && selected != Serving.Empty)
        {
            if (selected.Label == text)
            {
                items.Add(new ItemListControl.ListItem(selected, 1));
            }
            else
            {
                items.Add(new ItemListControl.ListItem(selected, 1));
            }
        }
        else
        {
            if (_ShowNewExerciseItem)
                items.Add(new ItemListControl.ListItem(Serving.Unspecified, 1));
            if (text != null)
            {
                match = DiaryDocumentManager.GetActiveDocument().GetExercises().GetItemByName(text);
                if (match == null)
                {
                    if (_ShowNewProductItem)
                        items.Add(new ItemListControl.ListItem(Serving.Default, 1));
                }
                else
                {
                    items.Add(new ItemListControl.ListItem(match, 1));
                }
            }
            else
            {
                if (_ShowNewProductItem)
                    items.Add(new ItemListControl.ListItem(Serving.Default, 1));
            }
        }
        IEnumerator enumerator = byLabel.Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Serving serving = (Serving)enumerator.Current;
            if (serving != selected && serving != match)
                items.Add(new ItemListControl.ListItem(serving, 1));
        }
        GetItemAccessor().SetItems(items);
        if (GetItemAccessor().Count() > 0)
            SetCurrentItem(GetItemAccessor().GetAt(selectedIndex), true);
    }

    /// <summary>
    /// Returns the current item's data, either a Serving or a CellFormat, only while focus is
    /// inside the control. Without focus, without a current item, or for any other group it returns
    /// null.
    /// </summary>
    public object GetSelectedItem()
    {
        object result = null;
        if (ContainsFocus && GetCurrentItem() != null)
        {
            if (GetCurrentItem().GetGroup() == 1)
            {
                result = GetCurrentItem().GetData();
            }
            else
            {
                if (GetCurrentItem().GetGroup() == 2)
                {
                    result = GetCurrentItem().GetData();
                }
            }
        }
        return result;
    }
}

/// <summary>
/// Plain holder for a code number, a food description and a note, with public fields and no
/// behaviour.
/// </summary>
public sealed class Ingredient
{
    public int Code;
    public string FoodDescription;
    public string note;

    public Ingredient()
    {
    }
}

/// <summary>
/// Plain holder for a food code, an amount, a description and a calorie value, with public fields
/// and no behaviour.
/// </summary>
public sealed class Routine
{
    public int FoodCode;
    public float Amount;
    public string Description;
    public float Calories;

    public Routine()
    {
    }
}

/// <summary>
/// Grid of one day's lines for the account and day set by SetSession. It reacts only to
/// document-wide line events for that account and day. Its own adds, removals, flag changes and
/// replacements go to the command bus as commands.
/// </summary>
public class FolderItem : ExerciseGrid
{
    /// <summary>
    /// Both stay null until SetSession runs; the event handlers compare them by reference.
    /// </summary>
    private Account account;
    private DayRecord day;

    /// <summary>
    /// Takes its font from the profile, registers handlers with the document manager and adds
    /// NameEditor to the plugin list.
    /// </summary>
    public FolderItem()
    {
        Font = DiaryDocumentManager.GetProfile().GetFont(ChangeKind.ExerciseFont);
        DiaryDocumentManager.AddMealAddedHandler(new MealAddedHandler(OnRecordAdded));
        DiaryDocumentManager.AddNoteAddedHandler(new NoteAddedHandler(OnItemAdded));
        DiaryDocumentManager.AddNoteRemovedHandler(new NoteRemovedHandler(OnItemRemoved));
        DiaryDocumentManager.AddNoteChangedHandler(new NoteChangedHandler(OnItemAddedWithFlag));
        DiaryDocumentManager.GetPlugins().Add(NameEditor);
        DiaryDocumentManager.AddResetHandler(new ActionHandler(ReloadLayout));
        DiaryDocumentManager.AddChangedHandler(new ChangedHandler(OnSelfChanged));
    }

    /// <summary>
    /// Fresh delegate instances can remove the earlier subscriptions because delegates to the same
    /// method on the same object compare equal.
    /// </summary>
    public void UnsubscribeEvents()
    {
        DiaryDocumentManager.RemoveMealAddedHandler(new MealAddedHandler(OnRecordAdded));
        DiaryDocumentManager.RemoveNoteAddedHandler(new NoteAddedHandler(OnItemAdded));
        DiaryDocumentManager.RemoveNoteRemovedHandler(new NoteRemovedHandler(OnItemRemoved));
        DiaryDocumentManager.RemoveNoteChangedHandler(new NoteChangedHandler(OnItemAddedWithFlag));
        DiaryDocumentManager.RemoveChangedHandler(new ChangedHandler(OnSelfChanged));
    }

    /// <summary>
    /// Only acts when the event names this grid as sender. The state must then be a LayoutInfo,
    /// like those captured before each command, or the cast throws.
    /// </summary>
    public void OnSelfChanged(object sender, object state)
    {
        if (ReferenceEquals(sender, this))
        {
            DropDownListControl.LayoutInfo layout = (DropDownListControl.LayoutInfo)state;
            layout.Restore(this);
        }
    }

    /// <summary>
    /// Events for another account or day are ignored; matching is by reference, not by equal
    /// content.
    /// </summary>
    public void OnRecordAdded(Account changedAccount, DayRecord changedDay, CellFormat line)
    {
        if (ReferenceEquals(changedAccount, account) && ReferenceEquals(changedDay, day))
        {
            RedrawOnLineChange(line);
        }
    }

    public void OnItemAdded(Account changedAccount, DayRecord changedDay, ItemSequence lines)
    {
        if (ReferenceEquals(changedAccount, account) && ReferenceEquals(changedDay, day))
        {
            RefreshAfterBatch(lines);
        }
    }

    public void OnItemRemoved(Account changedAccount, DayRecord changedDay, ItemSequence lines)
    {
        if (ReferenceEquals(changedAccount, account) && ReferenceEquals(changedDay, day))
        {
            RefreshAfterBatchUpdate(lines);
        }
    }

    public void OnItemAddedWithFlag(Account changedAccount, DayRecord changedDay, ItemSequence lines, bool flag)
    {
        if (ReferenceEquals(changedAccount, account) && ReferenceEquals(changedDay, day))
        {
            RefreshAfterBatchFlag(lines, flag);
        }
    }

    /// <summary>
    /// Runs on the reset event: rebuilds columns and rows from the profile, then reloads the font.
    /// </summary>
    private void ReloadLayout()
    {
        BuildColumns();
        Font = DiaryDocumentManager.GetProfile().GetFont(ChangeKind.ExerciseFont);
        Invalidate();
    }

    /// <summary>
    /// Rebuilds the columns and the two row templates from the profile's exercise column list.
    /// Columns 0 and 1 are fixed. Each index from 2 on is a food category looked up by id and uses
    /// the same index for its SubItem, so config entry, column and cell line up. Every such id must
    /// be found in the registry, or GetDisplayName fails on null.
    /// </summary>
    public void BuildColumns()
    {
        timeScale.GetColumns().Clear();
        DietDiary.Data.ConfigColumnList columns = DiaryDocumentManager.GetProfile().GetColumnList(ChangeKind.ExerciseColumns);
        ChartTitle title = new ChartTitle(Resources2.ResolveString(475927922));
        title.HorizontalAlign = Alignment.Near;
        timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(title, columns.GetWidth(0), true));
        timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475924705), columns.GetWidth(1), true));
        int index = 2;
        while (index < columns.Count)
        {
            FoodCategory category = (FoodCategory)FoodCategory.Registry.FindByKey(columns.GetId(index));
            ColumnModel.ColumnSpec column = new ColumnModel.ColumnSpec(category.GetDisplayName(), columns.GetWidth(index), true);
            timeScale.GetColumns().AddColumn(column);
            index++;
        }
        GetRows().Clear();
        // First row template: a marker cell, a text cell and one value cell per category, each
        // tagged with its category.
        TimelineGrid.Row row = new TimelineGrid.Row(0, 20);
        row.AddCell(1, ChangeKind.MarkerCell, new DropDownListControl.SubItem(0));
        row.AddCell(1, ChangeKind.TextCell, new DropDownListControl.SubItem(1));
        index = 2;
        while (index < columns.Count)
        {
            FoodCategory category = (FoodCategory)FoodCategory.Registry.FindByKey(columns.GetId(index));
            TimelineGrid.Cell cell = row.AddCell(1, ChangeKind.ValueCell, new DropDownListControl.SubItem(index));
            cell.SetTag(category);
            index++;
        }
        GetRows().Add(row);
        // Second row template: marker and total cells without sub items, plus one category-tagged
        // total cell per configured category.
        row = new TimelineGrid.Row(1, 20);
        row.AddCell(1, ChangeKind.MarkerCell, null);
        row.AddCell(1, ChangeKind.TotalCell, null);
        index = 2;
        while (index < columns.Count)
        {
            FoodCategory category = (FoodCategory)FoodCategory.Registry.FindByKey(columns.GetId(index));
            TimelineGrid.Cell cell = row.AddCell(1, ChangeKind.TotalCell, null);
            cell.SetTag(category);
            index++;
        }
        GetRows().Add(row);
        ((BorderedControl)this).RefreshLayout();
    }

    /// <summary>
    /// Calls ToggleDropDown first. Day and account must be set before OnSelectionChanged2 reads the
    /// day's transfers; a null day makes that rebuild fail.
    /// </summary>
    public void SetSession(Account newAccount, DayRecord newDay)
    {
        ToggleDropDown();
        day = newDay;
        account = newAccount;
        OnSelectionChanged2();
    }

    /// <summary>
    /// Recomputes a new line's amount for the shown account and the day's date.
    /// </summary>
    public override void OnLineAdded(CellFormat line)
    {
        line.UpdateAmount(account, day.GetDate());
    }

    /// <summary>
    /// The layout is captured before the change and passed, together with this grid, to a command
    /// run on the command bus. OnSelfChanged restores such a snapshot when a change event names
    /// this grid.
    /// </summary>
    protected override void OnLinesAdded(ItemSequence lines)
    {
        CommandBus commands = DiaryDocumentManager.GetReminders();
        DropDownListControl.LayoutInfo layout = new DropDownListControl.LayoutInfo();
        layout.Capture(this);
        commands.Execute(new AddLinesCommand(account, day, lines, this, layout));
    }

    /// <summary>
    /// Same capture-then-execute steps as OnLinesAdded, with a remove command.
    /// </summary>
    protected override void OnLinesRemoved(ItemSequence lines)
    {
        CommandBus commands = DiaryDocumentManager.GetReminders();
        DropDownListControl.LayoutInfo layout = new DropDownListControl.LayoutInfo();
        layout.Capture(this);
        commands.Execute(new RemoveLinesCommand(account, day, lines, this, layout));
    }

    /// <summary>
    /// Same capture-then-execute steps as OnLinesAdded, with a flag command carrying the flag
    /// value.
    /// </summary>
    protected override void OnLinesFlagged(ItemSequence lines, bool flag)
    {
        CommandBus commands = DiaryDocumentManager.GetReminders();
        DropDownListControl.LayoutInfo layout = new DropDownListControl.LayoutInfo();
        layout.Capture(this);
        commands.Execute(new FlagLinesCommand(account, day, lines, flag, this, layout));
    }

    /// <summary>
    /// Same capture-then-execute steps, with a command holding both the old and the new line.
    /// </summary>
    public override void OnLineReplaced(CellFormat oldLine, CellFormat newLine)
    {
        CommandBus commands = DiaryDocumentManager.GetReminders();
        DropDownListControl.LayoutInfo layout = new DropDownListControl.LayoutInfo();
        layout.Capture(this);
        commands.Execute(new ReplaceLineCommand(account, day, oldLine, newLine, this, layout));
    }

    /// <summary>
    /// Adds one group 0 item per transfer, each holding the line in both slots, and then a final
    /// group 1 item for the day itself with no line.
    /// </summary>
    public override void OnSelectionChanged2()
    {
        ArrayList items = new ArrayList();
        foreach (CellFormat line in day.GetTransfers())
        {
            items.Add(new ItemListControl.ListItem(new ExerciseGrid.GridItem(line, line), 0));
        }
        items.Add(new ItemListControl.ListItem(new ExerciseGrid.GridItem(day, null), 1));
        GetItemAccessor().SetItems(items);
    }
}

/// <summary>
/// Panel holding one multi-select FolderItem; Refresh also saves its column widths.
/// </summary>
public sealed class ActivityPanelHost : HostPanel
{
    public ActivityPanelHost()
    {
        Host = new FolderItem();
        Attach(Host);
        Host.SetMultiSelect(true);
    }

    public FolderItem GetFolder()
    {
        return (FolderItem)Host;
    }

    /// <summary>
    /// Refreshes the layout, then copies each shown column's width into the profile's exercise
    /// column list, mapping the column id through GetId. It then stores the list back in the
    /// profile so the widths persist.
    /// </summary>
    public override void Refresh()
    {
        ((BorderedControl)Host).RefreshLayout();
        DietDiary.Data.ConfigColumnList columns = DiaryDocumentManager.GetProfile().GetColumnList(ChangeKind.ExerciseColumns);
        foreach (ColumnModel.ColumnSpec column in GetContentPanel().GetColumns())
        {
            columns.SetWidth(columns.GetId(column.GetId()), column.Width);
        }
        DiaryDocumentManager.GetProfile().SetValue(ChangeKind.ExerciseColumns, columns);
    }
}
