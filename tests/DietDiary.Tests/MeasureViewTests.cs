/*
 * Tests that run the diary's views, commands and find-and-replace dialog against a document set as
 * the active one, so each test starts from NewDiary or a fresh document. Values are entered
 * through the same key handlers and buttons a user would use, and the shared command bus is used
 * for undo and redo. The tests check measurements, computed energy need and body fat, note editing
 * with caret placement on undo, searching food entries, exercise lines and notes across days, and
 * replacing found text with undo.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class MeasureViewTests
{
    static readonly DateTime Day1 = new DateTime(2026, 3, 2);

    // Ann (female, 30, 165 cm, 60 kg a week before Day1) is the current person on Day1.
    static Account NewDiary()
    {
        // Removes the new document's current account and adds one person whose only weight, 60 kg,
        // is logged a week before Day1, then makes that person current and shows Day1.
        DiaryDocument doc = new DiaryDocument();
        DiaryDocumentManager.SetActiveDocument(doc);
        doc.GetAccounts().Remove(doc.GetCurrentAccount());
        Account ann = new Account();
        ann.Name("Ann");
        ann.Quantity(30);
        ann.Rate(165f);
        ann.Unit(Amount.Centimeters);
        ann.GetOrCreateEntry(Day1.AddDays(-7)).GetBalances().AddAllocation(new Allocation(Definition.Preset01, 60f, "kg"));
        doc.GetAccounts().Add(ann);
        doc.SetCurrentAccount(ann);
        doc.SetDate(Day1);
        return ann;
    }

    static void EnterValue(DailyEntryView view, Definition definition, string value, string unit)
    {
        // Makes current the row whose entry is the definition, opens its editor and fills it: a
        // definition of rank IsEqualTo takes only an amount; any other gets a combo box whose unit
        // item is picked by value. Return then commits the value.
        foreach (ItemListControl.ListItem row in view.GetItemAccessor())
            if (((DailyEntryView.DayEntryRow)row.GetData()).Entry == definition)
                view.SetCurrentItem(row, true);
        view.SetDropped(true);
        if (definition.GetRank() == EntryTypeKind.IsEqualTo)
            ((AmountBox)view.GetDropDownControl()).GetTextBox().Text = value;
        else
        {
            ComboBoxEditor box = (ComboBoxEditor)view.GetDropDownControl();
            box.GetEditor().Text = value;
            box.SelectItemByValue(unit);
        }
        view.HandleNavigationKey(Keys.Return, false, false);
    }

    /// <summary>
    /// Sends each character as a key press through the control's non-public OnKeyPress, as typing
    /// would.
    /// </summary>
    static void Type(Control box, string keys)
    {
        MethodInfo press = box.GetType().GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (char c in keys)
            press.Invoke(box, new object[] { new KeyPressEventArgs(c) });
    }

    static void Press(Control control, Keys key)
    {
        MethodInfo down = control.GetType().GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
        down.Invoke(control, new object[] { new KeyEventArgs(key) });
    }

    [Fact]
    public void MeasurementsAreEnteredChangedAndCleared()
    {
        Account ann = NewDiary();
        DiaryModule module = new DiaryModule();
        module.RefreshView();
        DailyEntryView view = ((DiaryContainerPanel)module.GetControl()).GetEntryView();
        DayRecord day = ann.Entries().Find(Day1);
        string kg = Amount.Kilograms.GetDisplayName(), cm = Amount.Centimeters.GetDisplayName(), inch = Amount.Inches.GetDisplayName();

        EnterValue(view, Definition.Preset01, "62.5", kg);
        EnterValue(view, Definition.Preset05, "80", cm);
        Assert.Equal(62.5f, day.GetBalances().GetAllocation(Definition.Preset01).GetValue());
        Assert.Equal(kg, day.GetBalances().GetAllocation(Definition.Preset01).GetUnitName());
        Assert.Equal(80f, day.GetBalances().GetAllocation(Definition.Preset05).GetValue());

        // Changing the unit to inches replaces the stored measurement; Delete on the current row
        // then clears it, and one undo brings back 31.5.
        EnterValue(view, Definition.Preset05, "31.5", inch);
        Assert.Equal(inch, day.GetBalances().GetAllocation(Definition.Preset05).GetUnitName());
        Press(view, Keys.Delete);
        Assert.Null(day.GetBalances().GetAllocation(Definition.Preset05));
        DiaryDocumentManager.GetReminders().DoAction(this, ActionId.Undo, null);
        Assert.Equal(31.5f, day.GetBalances().GetAllocation(Definition.Preset05).GetValue());
    }

    // The button panel's Enter (tab 0) and Calculate (tab 1) buttons.
    static Button ButtonAt(Control parent, int tabIndex)
    {
        foreach (Control child in parent.Controls)
        {
            if (child is Button && child.TabIndex == tabIndex) return (Button)child;
            Button found = ButtonAt(child, tabIndex);
            if (found != null) return found;
        }
        return null;
    }

    [Fact]
    public void EnergyNeedAndBodyFatAreComputedAndStored()
    {
        Account ann = NewDiary();
        DayRecord day = ann.GetOrCreateEntry(Day1);
        day.GetBalances().AddAllocation(new Allocation(Definition.Preset05, 80f, "cm"));
        DiaryContainerPanel panel = new DiaryContainerPanel();
        Form form = new Form();
        form.Controls.Add(panel);
        form.Show();
        // Closes each PaymentDialog with OK every 50 ms, since the Enter button opens it modally
        // and PerformClick would not return otherwise.
        Timer ok = new Timer();
        ok.Interval = 50;
        ok.Tick += delegate
        {
            foreach (Form open in Application.OpenForms)
                if (open is PaymentDialog) { open.DialogResult = DialogResult.OK; break; }
        };
        ok.Start();
        ButtonAt(panel, 0).PerformClick();
        ok.Stop();
        ButtonAt(panel, 1).PerformClick();
        form.Dispose();

        // Day1 has no weight, so the 60 kg from a week before is used: (655 + 576 + 297 - 141) *
        // 1.2 = 1664.4, stored rounded as 1664.
        Assert.Equal(Math.Round((655 + 9.6 * 60 + 1.8 * 165 - 4.7 * 30) * 1.2), day.GetBalances().GetAllocation(Definition.Preset02).GetValue());
        // 60 kg is about 132.28 lb and 80 cm about 31.50 in; (-76.76 + 130.71 - 10.85) * 100 /
        // 132.28 is about 32.6, stored as 33 with the percent unit.
        double pounds = 60000 / 453.59237, inches = 80 / 2.54;
        Assert.Equal(Math.Round((-76.76 + 4.15 * inches - 0.082 * pounds) * 100 / pounds), day.GetBalances().GetAllocation(Definition.Preset15).GetValue());
        Assert.Equal(Amount.Percent.GetDisplayName(), day.GetBalances().GetAllocation(Definition.Preset15).GetUnitName());
    }

    [Fact]
    public void NoteIsTypedUndoneAndRedone()
    {
        Account ann = NewDiary();
        TextView view = new TextView();
        view.RefreshView();
        Control box = view.GetControl();
        // The typed '\r' is stored as a single "\n", so the note and the box both read "ok\nfine".
        Type(box, "ok\rfine");
        DayRecord day = ann.Entries().Find(Day1);
        Assert.Equal("ok\nfine", day.GetNote());
        Assert.Equal(day.GetNote(), box.Text);

        // Backspace after Enter takes the lone "\n" only.
        ((TextBox)box).Select(3, 0);
        Type(box, "\b");
        Assert.Equal("okfine", day.GetNote());

        CommandBus bus = DiaryDocumentManager.GetReminders();
        bus.DoAction(this, ActionId.Undo, null);
        Assert.Equal("ok\nfine", day.GetNote());
        Assert.Equal("ok\nfine", box.Text);
        // Undo puts the caret at the edit's start, 2, where the removed character stood.
        Assert.Equal(2, ((TextBox)box).SelectionStart);
        bus.DoAction(this, ActionId.Redo, null);
        Assert.Equal("okfine", box.Text);

        // Replaces the 4 characters from index 2 ("fine") with "good", as one undoable step.
        view.ReplaceText(ann, day, 2, 4, "good");
        Assert.Equal("okgood", day.GetNote());
        bus.DoAction(this, ActionId.Undo, null);
        Assert.Equal("okfine", day.GetNote());
    }

    [Fact]
    public void FindGoesThroughFoodEntriesExerciseLinesAndNotesOfAllDays()
    {
        Account ann = NewDiary();
        DiaryDocument doc = DiaryDocumentManager.GetActiveDocument();
        FoodItem apple = new FoodItem();
        apple.SetId(doc.GetNewFoodId());
        apple.SetName("Apple");
        doc.GetFoodItems().AddItem(apple);
        Serving run = new Serving();
        run.Quantity = doc.GetNewExerciseId();
        run.Label = "Running";
        doc.GetExercises().AddItem(run);
        ActivityEntry entry = new ActivityEntry();
        entry.SetDayId(apple.GetId());
        entry.SetNotes("Apple");
        entry.SetCategory((EntryCategory)doc.GetCategories()[1]);
        ann.GetOrCreateEntry(Day1).GetTransactions().AddItem(entry);
        ann.GetOrCreateEntry(Day1).SetNote("Long walk");
        ann.GetOrCreateEntry(Day1.AddDays(1)).SetNote("rest");
        ann.GetOrCreateEntry(Day1.AddDays(2)).SetNote("walk, then a WALK");
        ann.GetOrCreateEntry(Day1.AddDays(2)).GetTransactions().AddItem((ActivityEntry)entry.Clone());
        CellFormat line = new CellFormat();
        line.SetStyleId(run.Quantity);
        line.SetPrefix(run.Label);
        ann.GetOrCreateEntry(Day1.AddDays(1)).GetTransfers().Add(line);
        if (DiaryDocumentManager.GetMainFrame().Views == null) DiaryDocumentManager.GetMainFrame().Init();
        ReplaceDialog dialog = new ReplaceDialog();

        // Tab 0 searches food entries: the apple entries on Day1 and two days later are found in
        // order, and a third search fails rather than wrapping.
        dialog.OpenTab(0, null);
        dialog.SetFoodChoice(apple);
        Assert.True(dialog.SearchWithDirection(false, 1));
        Assert.Equal(Day1, doc.GetCurrentDate());
        Assert.True(dialog.SearchWithDirection(false, 1));
        Assert.Equal(Day1.AddDays(2), doc.GetCurrentDate());
        Assert.False(dialog.SearchWithDirection(false, 1));

        // Tab 1 searches exercise lines; the only line is on the day after Day1.
        dialog.OpenTab(1, null);
        dialog.SetExerciseChoice(run);
        Assert.True(dialog.SearchWithDirection(false, 1));
        Assert.Equal(Day1.AddDays(1), doc.GetCurrentDate());
        Assert.False(dialog.SearchWithDirection(false, 1));

        // Notes match without case; Find Previous walks back over the same hits.
        dialog.OpenTab(2, "walk");
        Assert.True(dialog.SearchWithDirection(false, 1));
        Assert.Equal(Day1, doc.GetCurrentDate());
        Assert.True(dialog.SearchWithDirection(false, 1));
        Assert.Equal(Day1.AddDays(2), doc.GetCurrentDate());
        Assert.True(dialog.SearchWithDirection(false, 1));
        Assert.True(dialog.SearchWithDirection(false, -1));
        Assert.True(dialog.SearchWithDirection(false, -1));
        Assert.Equal(Day1, doc.GetCurrentDate());
        Assert.False(dialog.SearchWithDirection(false, -1));
        dialog.Dispose();
    }

    [Fact]
    public void FoundNotesAreShownOnTheirDayAndReplacedThereWithUndo()
    {
        Account ann = NewDiary();
        ann.GetOrCreateEntry(Day1.AddDays(1)).SetNote("a walk");
        ann.GetOrCreateEntry(Day1.AddDays(3)).SetNote("long walk");
        DietDiary.MainFrame frame = DiaryDocumentManager.GetMainFrame();
        if (frame.Views == null) frame.Init();
        ReplaceDialog dialog = new ReplaceDialog();
        dialog.OpenTab(2, "walk");
        dialog.SetReplaceText("stroll");

        // The found note is shown in the text view with the match selected; Replace changes it and
        // moves on to the next hit, three days after Day1.
        Assert.True(dialog.SearchWithDirection(false, 1));
        TextBox box = (TextBox)frame.CurrentView.GetControl();
        Assert.Equal("a walk", box.Text);
        Assert.Equal("walk", box.SelectedText);
        foreach (Control button in dialog.Controls)
            if (button.Name == "replaceBtn") ((Button)button).PerformClick();
        Assert.Equal("a stroll", ann.Entries().Find(Day1.AddDays(1)).GetNote());
        Assert.Equal("long walk", box.Text);
        Assert.Equal(Day1.AddDays(3), DiaryDocumentManager.GetActiveDocument().GetCurrentDate());
        DiaryDocumentManager.GetReminders().DoAction(this, ActionId.Undo, null);
        Assert.Equal("a walk", ann.Entries().Find(Day1.AddDays(1)).GetNote());

        // Replace All going back steps over the text that it put in.
        ((RadioButton)dialog.Controls.Find("backRadio", true)[0]).Checked = true;
        dialog.SetReplaceText("walkway");
        StartTests.WhenShown(delegate(Form f) { return f.GetType().Name == "MessageBoxForm"; }, delegate(Form f) { StartTests.Press(f, "OK"); });
        ((Button)dialog.Controls.Find("replaceAllBtn", true)[0]).PerformClick();
        Assert.Equal("a walkway", ann.Entries().Find(Day1.AddDays(1)).GetNote());
        Assert.Equal("long walkway", ann.Entries().Find(Day1.AddDays(3)).GetNote());
        dialog.Dispose();
    }

    [Fact]
    public void AReplacedNoteIsTheFoundDaysWhileAnotherDayIsShown()
    {
        Account ann = NewDiary();
        ann.GetOrCreateEntry(Day1).SetNote("walk in the park");
        ann.GetOrCreateEntry(Day1.AddDays(2)).SetNote("walk day");
        ann.GetOrCreateEntry(Day1.AddDays(4)).SetNote("walk");
        if (DiaryDocumentManager.GetMainFrame().Views == null) DiaryDocumentManager.GetMainFrame().Init();
        ReplaceDialog dialog = new ReplaceDialog();
        dialog.OpenTab(2, "walk");
        dialog.SetReplaceText("stroll");

        Assert.True(dialog.SearchWithDirection(false, 1));
        // Another day with "walk" is shown before Replace, yet the change goes to Day1's note,
        // where the match was found, and undo restores it.
        DiaryDocumentManager.GetActiveDocument().SetDate(Day1.AddDays(2));
        ((Button)dialog.Controls.Find("replaceBtn", true)[0]).PerformClick();
        Assert.Equal("stroll in the park", ann.Entries().Find(Day1).GetNote());
        Assert.Equal("walk day", ann.Entries().Find(Day1.AddDays(2)).GetNote());
        DiaryDocumentManager.GetReminders().DoAction(this, ActionId.Undo, null);
        Assert.Equal("walk in the park", ann.Entries().Find(Day1).GetNote());
        dialog.Dispose();
    }

    [Fact]
    public void AnExercisePickedFromTheReplaceListNamesTheReplacedLine()
    {
        Account ann = NewDiary();
        DiaryDocument doc = DiaryDocumentManager.GetActiveDocument();
        Serving run = new Serving();
        run.Quantity = doc.GetNewExerciseId();
        run.Label = "Running";
        doc.GetExercises().AddItem(run);
        Serving cycling = new Serving();
        cycling.Quantity = doc.GetNewExerciseId();
        cycling.Label = "Cycling";
        doc.GetExercises().AddItem(cycling);
        CellFormat line = new CellFormat();
        line.SetStyleId(run.Quantity);
        line.SetPrefix(run.Label);
        ann.GetOrCreateEntry(Day1).GetTransfers().Add(line);
        ann.GetOrCreateEntry(Day1.AddDays(1)).GetTransfers().Add((CellFormat)line.Clone());
        if (DiaryDocumentManager.GetMainFrame().Views == null) DiaryDocumentManager.GetMainFrame().Init();
        ReplaceDialog dialog = new ReplaceDialog();
        dialog.OpenTab(1, null);
        dialog.SetExerciseChoice(run);

        AutoCompleteBox box = (AutoCompleteBox)dialog.Controls.Find("replaceDurationCtrl", true)[0];
        // Typing "cy" is matched to Cycling after events are processed; the loop polls up to 500
        // times, 20 ms apart, until the box holds that exercise.
        box.GetInputBox().Text = "cy";
        for (int i = 0; i < 500 && box.GetState() != cycling; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
        // The user clicks Replace: the box is left with the matched exercise chosen.
        box.GetInputBox().GetType().GetMethod("OnLeave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box.GetInputBox(), new object[] { EventArgs.Empty });
        Assert.True(dialog.SearchWithDirection(false, 1));
        ((Button)dialog.Controls.Find("replaceBtn", true)[0]).PerformClick();
        // The replaced line takes both the new exercise's name and its id; undo brings back
        // Running.
        CellFormat replaced = ann.Entries().Find(Day1).GetTransfers().GetAt(0);
        Assert.Equal("Cycling", replaced.GetPrefix());
        Assert.Equal(cycling.Quantity, replaced.GetStyleId());
        DiaryDocumentManager.GetReminders().DoAction(this, ActionId.Undo, null);
        Assert.Equal("Running", ann.Entries().Find(Day1).GetTransfers().GetAt(0).GetPrefix());
        dialog.Dispose();
    }

    [Fact]
    public void FindOnADiaryWithNoEntriesFindsNothing()
    {
        // A new document with no entries: searching notes fails in both directions.
        DiaryDocumentManager.SetActiveDocument(new DiaryDocument());
        ReplaceDialog dialog = new ReplaceDialog();
        dialog.OpenTab(2, "walk");
        Assert.False(dialog.SearchWithDirection(false, 1));
        Assert.False(dialog.SearchWithDirection(false, -1));
        dialog.Dispose();
    }
}
