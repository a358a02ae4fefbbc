/*
 * Shows foods, diary entries and meal category headers as rows of one list, and turns the user's
 * choice into diary entries. A search goes from ShowFoodMatches to the preferences' Run call,
 * which is given MatchFood to build a sort key for each food and MatchesFound to fill the rows
 * from the resulting candidates and raise the completed event. ShowFoods and ShowDayEntries fill
 * the rows directly, from usage counts or from one day's entries. AddFood and CommitItems build
 * ActivityEntry objects from the chosen rows, optionally through AskQuantity, and hand them to a
 * BatchSink. Two flags decide whether the NewItem and Other placeholder rows go above the real
 * foods.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

// the food list
public sealed class FoodListControl : ItemListControl, IActionSource
{
    // row kinds
    private const int FoodKind = 1;
    /// <summary>
    /// Each ListItem carries one of these kinds as its group. PaintItem, EditSelected,
    /// FindSelected, CommitItems and GetSelectedItem branch on it, and CommitItems reads a
    /// CategoryKind row as the category for the rows below it.
    /// </summary>
    private const int EntryKind = 2;
    private const int CategoryKind = 3;

    // used to decide
    private bool otherItemShown;
    /// <summary>
    /// Both flags are read only when rows are built in MatchesFound and ShowFoods, where they add
    /// the FoodItem.Other and FoodItem.NewItem placeholder rows. The constructor starts with Other
    /// shown and NewItem hidden.
    /// </summary>
    private bool newItemShown;

    // searching completed
    private EventHandler completedEvent;

    // constructor
    public FoodListControl()
    {
        // Once registered, each entry update reported through this handler repaints the list, so
        // the names and the good/ok marks drawn in PaintItem stay current.
        this.SetPageSize(500);
        this.BackColor = Color.White;
        DiaryDocumentManager.AddEntryUpdatedHandler(new EntryUpdatedHandler(this.EntryUpdated));
        this.otherItemShown = true;
        this.newItemShown = false;
    }

    // add completed event
    public void AddChanged(EventHandler h)
    {
        // The handlers added here are raised with null event arguments as the last step of
        // MatchesFound, after the rows and the current row are set.
        this.completedEvent += h;
    }

    // remove completed event
    public void RemoveChanged(EventHandler h)
    {
        this.completedEvent -= h;
    }

    // entry updated
    private void EntryUpdated(FoodItem item)
    {
        this.Invalidate();
    }

    // other item checker
    public bool OtherItemShown()
    {
        return this.otherItemShown;
    }

    // other item setter
    public void SetOtherItemShown(bool on)
    {
        this.otherItemShown = on;
    }

    // new item checker
    public bool NewItemShown()
    {
        return this.newItemShown;
    }

    // new item setter
    public void SetNewItemShown(bool on)
    {
        this.newItemShown = on;
    }


    // search the foods matching the start string
    public void ShowFoodMatches(string startString, Control parentControl)
    {
        // A search text of two or more characters is matched against the document's food items; a
        // shorter one only against the foods the usage counter enumerates. Both cases use the same
        // MatchFood and MatchesFound callbacks.
        if (startString.Length > 1)
            DiaryDocumentManager.GetPreferences().Run(DiaryDocumentManager.GetActiveDocument().GetFoodItems().GetEnumerator(),
                startString, new IResultSink(MatchesFound),
                new IProgressSink(MatchFood), parentControl);
        else
            DiaryDocumentManager.GetPreferences().Run(DiaryDocumentManager.GetActiveDocument().GetUsageCounter().GetEnumerator(),
                startString, new IResultSink(MatchesFound),
                new IProgressSink(MatchFood), parentControl);
    }

    // food matching
    private string MatchFood(object nextItemObj, object searchObj)
    {
        FoodItem nextItem = (FoodItem)nextItemObj;

        // A null item in the enumerated collection returns null, the same result as a non-match.
        if (nextItem == null) return null;
        
        string nextString = nextItem.GetName();
        string pattern = (string)searchObj;

        // first lower
        pattern = pattern.ToLower();
        // Both sides are lowercased, so matching ignores case.
        nextString = nextString.ToLower();

        // compile pattern
        ArrayList PatternWords = new ArrayList();
        // SplitWords keeps only runs of letters and digits, so a search made only of spaces or
        // punctuation gives no words.
        SplitWords(pattern, PatternWords);
        // empty means no output
        if (PatternWords.Count == 0) return null;

        // first word in string cannot be found
        if (nextString.IndexOf((string)(PatternWords[0])) == -1) return null;

        // compile string
        ArrayList StringWords = new ArrayList();
        // The IndexOf test above is only a quick substring check on the first word. The rule below
        // needs every pattern word to be the start of some name word. For example, "own" passes
        // IndexOf against "brown rice", but no word starts with it, so it fails here; "br ri"
        // matches "brown" at 0 and "rice" at 1.
        SplitWords(nextString, StringWords);
        
        // every pattern word found
        bool allFound = true;
        // bestPosition starts at 10 and keeps the lowest word position at which any pattern word
        // matched, so a match on a food's first word gives 0.
        int bestPosition = 10;
        foreach (string word in PatternWords)
        {
            bool found = false;
            int position = 0;
            foreach (string nameWord in StringWords)
            {
                if (nameWord.StartsWith(word))
                {
                    // For each pattern word only its first matching name word counts, so "rice"
                    // against "rice and brown rice" records position 0.
                    bestPosition = Math.Min(bestPosition, position);
                    found = true;
                    break;
                }
                position++;
            }
            // One unmatched pattern word rejects the food, and the remaining words are not
            // checked.
            if (!found) { allFound = false; break; }
        }
        
        if (allFound)
        {
            // A higher usage count gives a smaller rank, so more-used foods get smaller keys and
            // sort first in ascending key order.
            int rank = 10000 - DiaryDocumentManager.GetActiveDocument().GetUsageCounter().GetCount(nextItem.GetId());
            // The result is the sort key: usage, earliest matched word, word count, name length,
            // then the name. With usage 3, bestPosition 0, two words and "brown rice" it reads "H
            // 0999702L10 brown rice". Usage is padded to five digits, so the textual order is its order.
            string key = String.Format("H {0:D5}{1}{2}L{3} {4}",
                rank, bestPosition, StringWords.Count, nextString.Length, nextString);
            return key;
        }

        // failed
        return null;
    }

    // split into words
    private void SplitWords(string textboxData, ArrayList Words)
    {
        // Splits on every character that is not a letter or digit. Separators are dropped, and a
        // run of several yields no empty words, e.g. "low-fat  milk 2%" gives "low", "fat",
        // "milk", "2". The caller's list is cleared first and reused as the output.
        Words.Clear();

        int start = 0;
        bool inWord = false;
        int off = 0;
        foreach (char c in textboxData)
        {
            if (inWord)
            {
                if (!Char.IsLetterOrDigit(c))
                {
                    inWord = false;
                    Words.Add(textboxData.Substring(start, off - start));
                }
            }
            else
            {
                if (Char.IsLetterOrDigit(c))
                {
                    inWord = true;
                    start = off;
                }
            }
            off++;
        }
        // A word that runs to the end of the text has no closing separator, so it is added here.
        if (inWord) Words.Add(textboxData.Substring(start));
    }

    // matches found handler
    private void MatchesFound(object search, SortedList candidates)
    {
        ArrayList tempRows = new ArrayList();
        string conditional = (string)search;
        bool flag = false;
        // Counts the placeholder rows put before the candidates, which is also the index of the
        // first real food row.
        int numberOfDups = 0;

        // add all
        if (DiaryDocumentManager.GetActiveDocument().GetFoodItems().FindByName(conditional) != null)
            flag = true;
        else
        {
            // Placeholders are added only when the search text is not already the exact name of a
            // food, and NewItem goes before Other.
            if (this.newItemShown)
            {
                tempRows.Add(new ListItem(FoodItem.NewItem, FoodKind));
                numberOfDups++;
            }
            if (this.otherItemShown)
            {
                tempRows.Add(new ListItem(FoodItem.Other, FoodKind));
                numberOfDups++;
            }
        }

        int upTo = 0;
        foreach (FoodItem candidateFood in candidates.Values)
        {
            tempRows.Add(new ListItem(candidateFood, FoodKind));
            upTo++;
            // At most 200 candidates are listed, taken in the SortedList's ascending key order, so
            // those with the lowest keys are kept.
            if (upTo == 200) break;
        }
        
        // set indexes
        this.GetItemAccessor().SetItems(tempRows);

        // select row with conditional if possible
        if (flag)
        {
            // With an exact name match, row 0 (the first candidate) is chosen if there is one.
            // Otherwise the first candidate after the placeholders is chosen, e.g. index 2 when
            // both placeholders are shown, or the first placeholder when nothing matched. With no
            // rows at all, nothing is selected.
            if (candidates.Count > 0)
                this.SetCurrentItem((ListItem)tempRows[0], true);
        }
        else
        {
            if (numberOfDups > 0)
            {
                if (candidates.Count > 0)
                    this.SetCurrentItem((ListItem)tempRows[numberOfDups], true);
                else
                    this.SetCurrentItem((ListItem)tempRows[0], true);
            }
            else
            {
                if (candidates.Count > 0)
                    this.SetCurrentItem((ListItem)tempRows[0], true);
            }
        }

        // done
        if (this.completedEvent != null) this.completedEvent(this, null);
    }

    // draws rows
    protected override void PaintItem(Graphics g, ListItem row)
    {
        // first do preparation
        this.PaintItemBackground(g, row);
        // Selected rows switch to the highlight text brush; the background itself comes from
        // PaintItemBackground.
        Brush TextColor = SystemBrushes.ControlText;

        // color with selected
        if (row.IsSelected()) TextColor = SystemBrushes.HighlightText;

        StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
        sf.FormatFlags = StringFormatFlags.NoWrap;
        sf.Trimming = StringTrimming.EllipsisCharacter;
        sf.Alignment = StringAlignment.Near;
        sf.LineAlignment = StringAlignment.Center;
        Rectangle rt = row.GetBounds();
        // Text is drawn on one line, trimmed with an ellipsis and centred vertically, inside the
        // row bounds shrunk by 2 pixels left and right and by 1 pixel top and bottom.
        rt.Inflate(-2, -1);

        // Food or entry
        switch (row.GetGroup())
        {
            case FoodKind:
            case EntryKind:
                FoodItem fOb = null;
                string aString = string.Empty;
                // Entry rows get their FoodItem from GetDay and show the entry's notes instead of
                // the food name.
                if (row.GetGroup() == FoodKind)
                {
                    fOb = (FoodItem)row.GetData();
                    aString = fOb.GetName();
                }
                else
                {
                    ActivityEntry pOb = (ActivityEntry)row.GetData();
                    fOb = pOb.GetDay();
                    aString = pOb.GetNotes();
                }

                // Foods with a source get a 16x16 icon, centred vertically at the left. The text
                // rectangle then moves 18 pixels right, leaving a 2-pixel gap.
                if (fOb.GetSource() != null)
                {
                    Image methodImage = DiaryDocumentManager.LoadImage(
                        DietOrganizerForm.GetMethodImage);
                    int off = rt.Y + (rt.Height - methodImage.Height) / 2;
                    g.DrawImage(methodImage, rt.X, off, 16, 16);
                    rt.X += 18;
                    rt.Width -= 18;
                }
                // Both marks are appended when both checks are true.
                if (fOb.IsCommentGood())
                    aString += " (good)";
                if (fOb.IsCommentOk())
                    aString += " (ok)";
                g.DrawString(aString, this.Font, TextColor, rt, sf);
                break;

            case CategoryKind:
                EntryCategory header = (EntryCategory)row.GetData();
                // A category header is filled with the profile's MenuBar colour only when it is
                // not selected, so a selected header keeps the selection background.
                if (!row.IsSelected())
                    g.FillRectangle(new SolidBrush(DiaryDocumentManager.
                        GetProfile().GetColor(ChangeKind.MenuBar)), rt);
                g.DrawString(header.GetDisplayName(), this.Font, TextColor, rt, sf);
                break;
        }
    }

    // show the food dialog
    public void EditSelected()
    {
        ListItem currentRow = this.GetCurrentItem();
        // Only food and entry rows open the formula editor; category rows and an empty selection
        // do nothing. The FoodItem.Empty placeholder, and entries whose day id equals
        // DiaryDocumentManager.MinimumWidth, are skipped.
        if (currentRow != null)
        {
            if (currentRow.GetGroup() == FoodKind)
            {
                FoodItem fOb = (FoodItem)currentRow.GetData();
                if ((object)fOb != (object)FoodItem.Empty)
                {
                    FormulaEditorForm fd = DiaryDocumentManager.GetMainFrame().FoodDialog;
                    fd.LoadFormula(fOb, false);
                    fd.ShowDialog(this);
                }
            }
            else if (currentRow.GetGroup() == EntryKind)
            {
                ActivityEntry pOb = (ActivityEntry)currentRow.GetData();
                if (pOb.GetDayId() != DiaryDocumentManager.MinimumWidth)
                {
                    FormulaEditorForm fd = DiaryDocumentManager.GetMainFrame().FoodDialog;
                    fd.LoadFormula(pOb.GetDay(), false);
                    fd.ShowDialog(this);
                }
            }
        }
    }

    // shows the find dialog
    public void FindSelected()
    {
        ListItem currentRow = this.GetCurrentItem();
        if (currentRow != null)
        {
            // Opens the find dialog on its first tab. Food rows whose id equals
            // DiaryDocumentManager.MinimumWidth are skipped, while entry rows are not checked and
            // also pass their notes.
            if (currentRow.GetGroup() == FoodKind)
            {
                FoodItem fOb = (FoodItem)currentRow.GetData();
                if (fOb.GetId() != DiaryDocumentManager.MinimumWidth)
                {
                    ReplaceDialog fd = DiaryDocumentManager.GetMainFrame().FindDialog;
                    fd.SetFoodChoice(fOb);
                    fd.OpenTab(0, null);
                }
            }
            else if (currentRow.GetGroup() == EntryKind)
            {
                ActivityEntry pOb = (ActivityEntry)currentRow.GetData();
                ReplaceDialog fd = DiaryDocumentManager.GetMainFrame().FindDialog;
                fd.SetFoodChoice(pOb.GetDay());
                fd.OpenTab(0, pOb.GetNotes());
            }
        }
    }

    // add a food
    public bool AddFood(string pn, FoodItem f, BatchSink de, bool addProductName, string newName)
    {
        // Returns false when the food dialog or the quantity dialog is not confirmed. Answering No
        // to the nutrition question still returns true, with nothing added to the sink.
        bool returnValue = true;

        // add new food if it does not exist
        if ((object)f == (object)FoodItem.Other)
        {
            // display food dialog
            FoodItem newFood = new FoodItem();
            newFood.SetName(newName);
            FormulaEditorForm fd = DiaryDocumentManager.GetMainFrame().FoodDialog;
            // The new food is loaded with true as the second argument, unlike the false used when
            // editing existing foods.
            fd.LoadFormula(newFood, true);
            fd.ShowDialog(this);

            // add if ok
            if (fd.DialogResult == DialogResult.OK)
            {
                // Refreshes the matches for the new name before the question box, which this
                // control owns, is shown.
                this.ShowFoodMatches(newName, this);
                DialogResult result = MessageBox.Show(this,
                    "Add Nutritional Facts?", "New Food",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    ActivityEntry addMe = new ActivityEntry();
                    // The entry points at the new food's id and uses the food's name as its notes.
                    addMe.SetDayId(newFood.GetId());
                    addMe.SetNotes(newFood.GetName());
                    if (addProductName)
                    {
                        returnValue = AskQuantity(addMe);
                        if (returnValue)
                            de.AddEntry(addMe);
                    }
                    else de.AddEntry(addMe);
                }
            }
            else
                returnValue = false;
        }

        // add the new entry
        else
        {
            ActivityEntry addMe = new ActivityEntry();
            addMe.SetDayId(f.GetId());
            addMe.SetNotes(pn);
            // When addProductName is set, the entry reaches the sink only if the quantity dialog
            // ends with OK. Otherwise it is added without asking for a quantity.
            if (addProductName)
            {
                returnValue = AskQuantity(addMe);
                if (returnValue)
                    de.AddEntry(addMe);
            }
            else de.AddEntry(addMe);
        }
        return returnValue;
    }

    // hand the selected rows over
    public void CommitItems(BatchSink sink, bool askQuantity, bool flag)
    {
        // Rows above the first category header go into the document's first category, so index 0
        // must exist. Each CategoryKind row, selected or not, sets the category for the selected
        // rows below it.
        EntryCategory category = (EntryCategory)DiaryDocumentManager.GetActiveDocument().GetCategories()[0];
        ElementList entries = new ElementList();

        IEnumerator rows = this.GetItemAccessor().GetEnumerator();
        while (rows.MoveNext())
        {
            ListItem row = (ListItem)rows.Current;
            if (row.IsSelected() && row.GetGroup() == FoodKind)
            {
                FoodItem food = (FoodItem)row.GetData();
                ActivityEntry entry = new ActivityEntry();
                entry.SetDayId(food.GetId());
                entry.SetCategory(category);
                // With askQuantity set, each selected row shows its own quantity dialog. A
                // cancelled row is left out and the others are kept.
                if (!askQuantity || AskQuantity(entry))
                    entries.AddItem(entry);
            }
            else if (row.IsSelected() && row.GetGroup() == EntryKind)
            {
                ActivityEntry existing = (ActivityEntry)row.GetData();
                // A selected entry row is copied into a new entry with the same notes and day id,
                // not reused, and filed under the current category.
                ActivityEntry entry = new ActivityEntry();
                entry.SetNotes(existing.GetNotes());
                entry.SetDayId(existing.GetDayId());
                entry.SetCategory(category);
                if (!askQuantity || AskQuantity(entry))
                    entries.AddItem(entry);
            }
            else if (row.GetGroup() == CategoryKind)
            {
                category = (EntryCategory)row.GetData();
            }
        }

        // The sink is called once with all entries, and not at all when nothing was selected or
        // every dialog was cancelled.
        if (entries.Count() > 0)
            sink.AddEntries(entries, flag);
    }

    // ask the quantity
    private bool AskQuantity(ActivityEntry p)
    {
        // create the dialog
        FoodPickerDialog fqd = DiaryDocumentManager.GetMainFrame().FoodQtyDialog;
        float defaultQty = 0f;
        string defaultMetric = null;
        bool foundOne = false;
        // Looks for a default quantity. Days are scanned from the last index back, and entries
        // within a day in enumeration order, for the first entry with p's day id whose amount
        // differs from DiaryDocumentManager.ScaleFactor; its amount and unit become the defaults.
        // When p's day id equals DiaryDocumentManager.MinimumWidth nothing matches, so the
        // defaults stay 0 and null.
        Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();

        // traverse all days
        for (int i = account.Entries().Count() - 1; i >= 0; i--)
        {
            System.Collections.IEnumerator mealEnum = 
                account.Entries().ItemAt(i).GetTransactions().GetEnumerator();
            while (mealEnum.MoveNext())
            {
                ActivityEntry productEntry = (ActivityEntry)mealEnum.Current;
                if (p.GetDayId() != DiaryDocumentManager.MinimumWidth &&
                    productEntry.GetDayId() == p.GetDayId() &&
                    productEntry.GetAmount() != DiaryDocumentManager.ScaleFactor)
                {
                    defaultQty = productEntry.GetAmount();
                    defaultMetric = productEntry.GetUnit();
                    foundOne = true;
                    break;
                }
            }
            if (foundOne) break;
        }

        // trigger dialog
        fqd.BindItems(p.GetNotes(), p.GetDay(), defaultQty, defaultMetric, foundOne);
        // Shown without an owner, unlike the other dialogs in this control.
        fqd.ShowDialog();

        // ok
        p.SetAmount(fqd.GetAccumulator());
        // Amount and unit are written into p even when the dialog is cancelled. AddFood and
        // CommitItems discard the entry when this returns false.
        p.SetUnit(fqd.GetSelectedEntry());
        p.Recalculate();
        return fqd.DialogResult == DialogResult.OK;
    }

    // refresh and redraw 
    public void ShowDayEntries(Account d, System.DateTime dayAt)
    {
        // A missing day empties the list. Otherwise the first row is made current once the rows
        // are set.
        DayRecord day = d.Entries().Find(dayAt);
        if (day == null) this.GetItemAccessor().Clear();
        else
        {
            ArrayList _insertHere = new ArrayList();
            EntryCategory lastMeal = null;
            foreach (ActivityEntry p in day.GetTransactions())
            {
                // add to meal
                if ((object)p.GetCategory() != (object)lastMeal)
                {
                    // A header row goes before each run of entries whose category reference
                    // differs from the previous entry's, so a category that appears again after
                    // another one gets a second header.
                    lastMeal = p.GetCategory();
                    _insertHere.Add(new ListItem(lastMeal, CategoryKind));
                }
                _insertHere.Add(new ListItem(p, EntryKind));
            }
            this.GetItemAccessor().SetItems(_insertHere);
            if (this.GetItemAccessor().Count() > 0)
                this.SetCurrentItem(this.GetItemAccessor().GetAt(0), true);
        }
    }

    // refresh and redraw with the most used foods
    public void ShowFoods(string productName, FoodItem f)
    {
        // order by usage
        SortedList byUsage = new SortedList();
        // The usage key is count × 1,000,000 + food id, e.g. count 3 and id 42 give 3000042. Ties
        // in count are broken by id, and keys stay distinct while ids are below 1,000,000.
        ItemUsageCounter counter = DiaryDocumentManager.GetActiveDocument().GetUsageCounter();
        foreach (FoodItem food in counter)
        {
            if (food != null)
                byUsage.Add(counter.GetCount(food.GetId()) * 1000000 + food.GetId(), food);
        }

        // take the most used by name
        SortedList byName = new SortedList();
        int taken = 0;
        // Walking byUsage from its end takes the 50 most-used foods, which byName then re-sorts by
        // name. Names must be distinct among them, since SortedList.Add throws on a duplicate key.
        for (int i = byUsage.Count - 1; i >= 0; i--)
        {
            FoodItem food = (FoodItem)byUsage.GetByIndex(i);
            byName.Add(food.GetName(), food);
            taken++;
            if (taken == 50) break;
        }

        FoodItem found = null;
        ArrayList _insertHere = new ArrayList();
        // A given food other than FoodItem.Empty goes alone at the top. Otherwise NewItem goes
        // first if enabled, then the food whose name equals productName, or the Other placeholder
        // when there is no such food.
        if (f != null && (object)f != (object)FoodItem.Empty)
        {
            _insertHere.Add(new ListItem(f, FoodKind));
        }
        else
        {
            if (this.newItemShown)
                _insertHere.Add(new ListItem(FoodItem.NewItem, FoodKind));
            if (productName != null)
            {
                found = DiaryDocumentManager.GetActiveDocument().GetFoodItems().FindByName(productName);
                if (found == null)
                {
                    if (this.otherItemShown)
                        _insertHere.Add(new ListItem(FoodItem.Other, FoodKind));
                }
                else
                    _insertHere.Add(new ListItem(found, FoodKind));
            }
            else
            {
                if (this.otherItemShown)
                    _insertHere.Add(new ListItem(FoodItem.Other, FoodKind));
            }
        }

        foreach (FoodItem food in byName.Values)
        {
            // f and found are skipped here so that neither is listed twice.
            if ((object)food != (object)f && (object)food != (object)found)
                _insertHere.Add(new ListItem(food, FoodKind));
        }

        this.GetItemAccessor().SetItems(_insertHere);
        // The first row becomes current, which is the top placeholder or chosen food when one was
        // added.
        if (this.GetItemAccessor().Count() > 0)
            this.SetCurrentItem(this.GetItemAccessor().GetAt(0), true);
    }

    // the selected item
    public object GetSelectedItem()
    {
        object fd = null;
        // Returns the current row's data only while the control contains focus. Category rows, or
        // no current row, give null.
        if (this.ContainsFocus && this.GetCurrentItem() != null)
        {
            if (this.GetCurrentItem().GetGroup() == FoodKind)
                fd = this.GetCurrentItem().GetData();
            else if (this.GetCurrentItem().GetGroup() == EntryKind)
                fd = this.GetCurrentItem().GetData();
        }
        return fd;
    }

}
