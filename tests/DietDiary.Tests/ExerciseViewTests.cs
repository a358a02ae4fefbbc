/*
 * Runs the exercise side of the diary as a user would, mostly in a real window made by ShowView.
 * NewDiary builds a diary and makes it the active document through DiaryDocumentManager, which the
 * views, dialogs and undo stack all read, so each test calls it first. Modal windows are answered
 * by WhenShown and AnswerMessages, whose timers tick on the UI thread and so run inside the modal
 * loop. They must therefore be armed before the action that opens the window.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using DietDiary.Dialogs;
using Xunit;

public class ExerciseViewTests
{
    // A diary with two exercises (600 and 480 kcal per 60 min at 150 lb) and a person who weighed
    // 75 kg yesterday and ran 30 minutes then, made the active document.
    static DiaryDocument NewDiary()
    {
        // No date is set, so the day on show is the document's own current day and yesterday is
        // the day before it.
        DiaryDocument doc = new DiaryDocument();
        DiaryDocumentManager.SetActiveDocument(doc);
        Serving running = AddExercise(doc, "Running", 600f);
        AddExercise(doc, "Rowing", 480f);
        DayRecord yesterday = doc.GetCurrentAccount().GetOrCreateEntry(doc.GetCurrentDate().AddDays(-1));
        // This is the latest weight on record, so the view's target label and every computed
        // energy below use 75 kg.
        yesterday.GetBalances().AddAllocation(new Allocation(Definition.Preset01, 75f, "kg"));
        yesterday.GetTransfers().Add(NewLine(doc, running, 30f));
        return doc;
    }

    static Serving AddExercise(DiaryDocument doc, string name, float energy)
    {
        Serving exercise = new Serving();
        // Quantity holds the exercise id, which a line's style id points at, as NewLine shows.
        exercise.Quantity = doc.GetNewExerciseId();
        exercise.Label = name;
        exercise.Weight = energy;
        exercise.BaseWeight = 60f;
        exercise.Factor = 150f;
        doc.GetExercises().AddItem(exercise);
        return exercise;
    }

    static CellFormat NewLine(DiaryDocument doc, Serving exercise, float minutes)
    {
        CellFormat line = new CellFormat();
        line.SetStyleId(exercise.Quantity);
        line.SetPrefix(exercise.Label);
        line.SetAmount(minutes);
        // UpdateAmount computes the line's energy for the current person on the current day,
        // before the line is added anywhere.
        line.UpdateAmount(doc.GetCurrentAccount(), doc.GetCurrentDate());
        return line;
    }

    static ConditionList Today(DiaryDocument doc)
    {
        // GetOrCreateEntry makes the day if it is missing, so the list returned is the day's own
        // and lines added to it show in the view.
        return doc.GetCurrentAccount().GetOrCreateEntry(doc.GetCurrentDate()).GetTransfers();
    }

    // The exercise view as the main window shows it: MainView's control in a window, activated.
    static MainView ShowView(out Form window)
    {
        // The main frame is shared by every test; Init runs only while it has no views yet.
        if (DiaryDocumentManager.GetMainFrame().Views == null) DiaryDocumentManager.GetMainFrame().Init();
        MainView view = new MainView();
        window = new Form();
        window.Size = new System.Drawing.Size(900, 600);
        view.GetControl().Dock = DockStyle.Fill;
        window.Controls.Add(view.GetControl());
        // Show, Activate and DoEvents let handles, layout and activation happen before the test
        // reads the controls.
        window.Show();
        view.Activate();
        Application.DoEvents();
        return view;
    }

    /// <summary>
    /// The main view's control is the diary view, whose model is the grid of the day's lines.
    /// </summary>
    static FolderItem Grid(MainView view)
    {
        return ((MainDiaryView)view.GetControl()).GetDiaryModel();
    }

    static T Find<T>(Control parent, string name) where T : Control
    {
        // Searches every level by control name and takes the first match; with none, indexing the
        // empty array throws.
        return (T)parent.Controls.Find(name, true)[0];
    }

    static T FindOfType<T>(Control parent) where T : Control
    {
        // Depth first: a child of the type wins before anything below it.
        foreach (Control child in parent.Controls)
        {
            if (child is T) return (T)child;
            T found = FindOfType<T>(child);
            if (found != null) return found;
        }
        return null;
    }

    // Answers the next window of type T that the job opens, as the user would.
    static void WhenShown<T>(Action<T> answer) where T : Form
    {
        // A Windows Forms timer ticks on the UI thread, so it runs while ShowDialog, or a click
        // that opens a modal window, is still waiting.
        Timer timer = new Timer();
        timer.Interval = 50;
        timer.Tick += delegate
        {
            foreach (Form form in Application.OpenForms)
            {
                // Waits until the form is visible, so the answer comes after the form has been
                // shown.
                if (form is T && form.Visible)
                {
                    // The timer stops before answering, so it answers one window only, even when
                    // the answer opens another of the same type.
                    timer.Stop();
                    answer((T)form);
                    return;
                }
            }
        };
        timer.Start();
    }

    // Brings the side panel's tab to the front, as the user does before using it.
    static T ShowTab<T>(Form window) where T : Control
    {
        T panel = FindOfType<T>(window);
        // The panel's parent must be a TabPage of the first TabControl found.
        FindOfType<TabControl>(window).SelectedTab = (TabPage)panel.Parent;
        return panel;
    }

    // Answers the next message boxes in turn.
    static void AnswerMessages(params DialogResult[] answers)
    {
        Queue queue = new Queue(answers);
        Timer timer = new Timer();
        timer.Interval = 50;
        timer.Tick += delegate
        {
            foreach (Form form in Application.OpenForms)
            {
                // Message boxes are found by the name of their form type; the DialogResult check
                // skips a box already answered but not yet closed.
                if (form.GetType().Name == "MessageBoxForm" && form.Visible && form.DialogResult == DialogResult.None)
                {
                    // Setting DialogResult closes the modal box with that answer; the timer stops
                    // once the queue is empty.
                    form.DialogResult = (DialogResult)queue.Dequeue();
                    if (queue.Count == 0) timer.Stop();
                    return;
                }
            }
        };
        timer.Start();
    }

    /// <summary>
    /// Clicks the accept button as the user would, so the dialog runs its own OK handling.
    /// </summary>
    static void ClickOk(Form dialog)
    {
        ((Button)dialog.AcceptButton).PerformClick();
    }

    static void SelectLines(FolderItem grid, params int[] lines)
    {
        grid.ClearSelection();
        // Every listed line is selected and the first becomes current; indexes count the grid's
        // rows, which include the empty row after the lines.
        foreach (int line in lines) grid.GetItemAccessor().GetAt(line).SetSelected(true);
        grid.SetCurrentItem(grid.GetItemAccessor().GetAt(lines[0]), false);
    }

    static ActionMenuItem MenuItemOf(Menu menu, ActionId action)
    {
        foreach (MenuItem item in menu.MenuItems)
        {
            // Searches submenus depth first, since a MenuItem is itself a Menu.
            ActionMenuItem found = item is ActionMenuItem && ((ActionMenuItem)item).GetAction() == action ? (ActionMenuItem)item : MenuItemOf(item, action);
            if (found != null) return found;
        }
        return null;
    }

    [Fact]
    public void TheViewMenuGoesToThePreviousAndTheNextDay()
    {
        DiaryDocument doc = NewDiary();
        DateTime today = doc.GetCurrentDate();
        Form window;
        MainView view = ShowView(out window);
        Menu menu = DiaryDocumentManager.GetMainFrame().Menu;

        // The grid shows one empty row after the day's lines: yesterday's one line gives 2 rows,
        // and today, with none, gives 1.
        MenuItemOf(menu, ActionId.PreviousDay).PerformClick();
        Assert.Equal(today.AddDays(-1), doc.GetCurrentDate());
        Assert.Equal(2, Grid(view).GetItemAccessor().Count());
        MenuItemOf(menu, ActionId.NextDay).PerformClick();
        Assert.Equal(today, doc.GetCurrentDate());
        Assert.Equal(1, Grid(view).GetItemAccessor().Count());
        window.Close();
    }

    [Fact]
    public void TheViewShowsTheDayAndThePersonsWeightAsTarget()
    {
        DiaryDocument doc = NewDiary();
        Today(doc).Add(NewLine(doc, doc.GetExercises().GetItemByName("Rowing"), 15f));
        Form window;
        MainView view = ShowView(out window);

        Assert.Equal(2, Grid(view).GetItemAccessor().Count());
        // The target shows the 75 kg weighed yesterday.
        Assert.Equal("Target: 75 kg", Find<Label>(window, "m_unregfoodlistview_label").Text);
        window.Close();
    }

    [Fact]
    public void TheExerciseEditorCreatesAnExerciseAndEditsItUndoably()
    {
        DiaryDocument doc = NewDiary();
        EntryEditorForm editor = new EntryEditorForm();
        Serving created = new Serving();
        // True loads the new exercise for adding; false, below, loads it for editing.
        editor.LoadItem(created, true);
        editor.Show();
        Find<TextBox>(editor, "nameTextBox").Text = "Cycling";
        Find<TextBox>(editor, "unitsTextBox").Text = "500";
        Find<TextBox>(editor, "moneyTextBox").Text = "60";
        Find<TextBox>(editor, "centsTextBox").Text = "150";
        // OK adds the exercise under its typed name.
        ClickOk(editor);
        Assert.Same(created, doc.GetExercises().GetItemByName("Cycling"));

        editor.LoadItem(created, false);
        Find<TextBox>(editor, "nameTextBox").Text = "Cycling uphill";
        // Renaming changes the same object, and the old name no longer finds it.
        ClickOk(editor);
        Assert.Same(created, doc.GetExercises().GetItemByName("Cycling uphill"));
        Assert.Null(doc.GetExercises().GetItemByName("Cycling"));

        // One undo brings the old name back and makes it findable again.
        DiaryDocumentManager.GetReminders().DoAction(this, ActionId.Undo, null);
        Assert.Equal("Cycling", created.Label);
        Assert.Same(created, doc.GetExercises().GetItemByName("Cycling"));

        // Asked to delete it while a line of today uses it, the editor refuses.
        Today(doc).Add(NewLine(doc, created, 20f));
        editor.LoadItem(created, false);
        // The earlier OK left DialogResult at OK, so it is reset to let the last assert see only
        // what the delete did.
        editor.DialogResult = DialogResult.None;
        // The first message box is answered Yes and the next OK; the exercise stays because
        // today's line uses it.
        AnswerMessages(DialogResult.Yes, DialogResult.OK);
        editor.GetDeleteButton().PerformClick();
        Assert.Same(created, doc.GetExercises().GetItemByName("Cycling"));
        Assert.NotEqual(DialogResult.OK, editor.DialogResult);
        editor.Close();
    }

    [Fact]
    public void FindingAnExerciseAndAddingItGivesALineWithTheEnergyForThePersonsWeight()
    {
        DiaryDocument doc = NewDiary();
        Form window;
        MainView view = ShowView(out window);
        SearchPanel search = FindOfType<SearchPanel>(window);
        ItemTreeView matches = FindOfType<ItemTreeView>(search);

        Find<TextBox>(search, "bit").Text = "run";
        // The search results arrive while messages are pumped; this waits up to about ten seconds,
        // 500 rounds of 20 ms, for at least three matches.
        for (int i = 0; i < 500 && matches.GetItemAccessor().Count() < 3; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
        // The quantity dialog offers the minutes of the last time this exercise was done.
        WhenShown<ReportForm>(ClickOk);
        Find<Button>(search, "bix").PerformClick();

        Assert.Equal(1, Today(doc).GetCount());
        Assert.Equal("Running", Today(doc).GetAt(0).GetPrefix());
        Assert.Equal(30f, Today(doc).GetAt(0).GetAmount());
        // 600 kcal per 60 min at 150 lb, for 30 min and scaled to 75 kg (about 165.35 lb): 300 ×
        // 165.35 / 150 ≈ 330.7, rounded to 331.
        Assert.Equal(331f, Today(doc).GetAt(0).GetComputedAmount());
        Assert.Equal(2, Grid(view).GetItemAccessor().Count());
        // The 14-day chart's last bar is today's energy.
        ChartLabel energy = FindOfType<PrintableGridControl>(window).Table().GetLabel(0);
        // The chart's bar for the day holds the same 331 as the line.
        Assert.Equal(331.0, energy.GetGroup(0).GetSegment(13).GetValue());
        window.Close();
    }

    [Fact]
    public void TheQuantityDialogTakesItsDecimalPointWhereTheCultureWritesAComma()
    {
        System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        // This culture writes a comma as its decimal separator; the culture is thread-wide, so it
        // is put back in finally for the tests that follow.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        ReportForm dialog = new ReportForm();
        try
        {
            dialog.ShowResult("Running", 30f, false);
            // The keys are sent one by one through OnKeyPress; 1.5 times 2 gives 3 only if the '.'
            // key is read as a decimal point.
            foreach (char key in "1.5*2=")
                typeof(Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(dialog, new object[] { new KeyPressEventArgs(key) });
            Assert.Equal(3f, dialog.GetAccumulator());
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            dialog.Dispose();
        }
    }

    [Fact]
    public void ALineIsEditedInPlaceAndInTheLineDialog()
    {
        DiaryDocument doc = NewDiary();
        Today(doc).Add(NewLine(doc, doc.GetExercises().GetItemByName("Running"), 30f));
        Form window;
        FolderItem grid = Grid(ShowView(out window));
        CellFormat line = Today(doc).GetAt(0);

        grid.SetCurrentItem(grid.GetItemAccessor().GetAt(0), true);
        // Right moves to the minutes cell, and SetDropped(false) opens its text editor.
        grid.HandleNavigationKey(Keys.Right, false, false);
        grid.SetDropped(false);
        FindOfType<BorderlessTextBox>(grid).GetTextBox().Text = "45";
        // Return commits 45 minutes: 450 kcal at 150 lb becomes 450 × 165.35 / 150 ≈ 496.
        grid.HandleNavigationKey(Keys.Return, false, false);
        Assert.Equal(45f, line.GetAmount());
        Assert.Equal(496f, line.GetComputedAmount());

        // The name cell looks the typed words up among the exercises.
        grid.SetCurrentItem(grid.GetItemAccessor().GetAt(0), true);
        grid.HandleNavigationKey(Keys.Left, false, false);
        // Left goes back to the name cell, and SetDropped(true) opens it with its list.
        grid.SetDropped(true);
        AutoCompleteBox name = FindOfType<AutoCompleteBox>(grid);
        name.GetInputBox().Text = "row";
        // The lookup is answered while messages are pumped; this waits up to about ten seconds for
        // the box's state to be Rowing.
        for (int i = 0; i < 500 && name.GetState() != doc.GetExercises().GetItemByName("Rowing"); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
        grid.HandleNavigationKey(Keys.Return, false, false);
        Assert.Equal("Rowing", line.GetPrefix());
        // Rowing at 480 kcal per hour for the same 45 minutes: 360 × 165.35 / 150 ≈ 397.
        Assert.Equal(397f, line.GetComputedAmount());

        // The event args are kept so that the test can check afterwards whether the number box let
        // a digit through.
        KeyPressEventArgs digit = new KeyPressEventArgs('3');
        WhenShown<ExerciseEntryDialog>(delegate(ExerciseEntryDialog dialog)
        {
            typeof(FilteredTextBox).GetMethod("OnKeyPress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Find<TextBox>(dialog, "numberEntry"), new object[] { digit });
            Find<TextBox>(dialog, "numberEntry").Text = "20";
            Find<TextBox>(dialog, "notesEntry").Text = "easy";
            ClickOk(dialog);
        });
        // EditEntry opens the line dialog modally, and the timer armed above answers it.
        grid.DoAction(this, ActionId.EditEntry, null);
        Assert.Same(line, Today(doc).GetAt(0));
        Assert.Equal(20f, line.GetAmount());
        // 20 minutes of rowing: 160 × 165.35 / 150 ≈ 176.
        Assert.Equal(176f, line.GetComputedAmount());
        Assert.Equal("easy", line.GetSuffix());
        // The digit keypress was not swallowed, so the number box accepts digits.
        Assert.False(digit.Handled);

        // One undo takes back the dialog's edit, so the minutes return to 45.
        DiaryDocumentManager.GetReminders().DoAction(this, ActionId.Undo, null);
        Assert.Equal(45f, line.GetAmount());
        window.Close();
    }

    [Fact]
    public void TheNameCellsListOpensWithTheFocusLeftInItsBox()
    {
        DiaryDocument doc = NewDiary();
        Today(doc).Add(NewLine(doc, doc.GetExercises().GetItemByName("Running"), 30f));
        Form window;
        FolderItem grid = Grid(ShowView(out window));

        grid.SetCurrentItem(grid.GetItemAccessor().GetAt(0), true);
        // Right and then Left leave the name cell active before its editor is opened.
        grid.HandleNavigationKey(Keys.Right, false, false);
        grid.HandleNavigationKey(Keys.Left, false, false);
        grid.SetDropped(false);
        // DoEvents lets the drop-down appear and the focus settle before they are checked.
        Application.DoEvents();
        AutoCompleteBox name = FindOfType<AutoCompleteBox>(grid);
        Assert.True(name.DropDown().Visible);
        Assert.True(name.GetInputBox().Focused);
        window.Close();
    }

    [Fact]
    public void ReturnWithTheRoutineGridsNameListOpenTakesTheExerciseAndLeavesTheDialogOpen()
    {
        DiaryDocument doc = NewDiary();
        MealPlan plan = new MealPlan();
        plan.Portions().Add(NewLine(doc, doc.GetExercises().GetItemByName("Running"), 10f));
        ExerciseRoutineDialog dialog = new ExerciseRoutineDialog();
        // True loads the plan as a new routine.
        dialog.LoadRoutine(plan, true);
        dialog.Show();
        Find<TextBox>(dialog, "nameEntry").Text = "Evening";
        RoutineEditorPanel.RoutineGrid grid = FindOfType<RoutineEditorPanel.RoutineGrid>(dialog);
        grid.SetCurrentItem(grid.GetItemAccessor().GetAt(0), true);
        grid.HandleNavigationKey(Keys.Right, false, false);
        grid.HandleNavigationKey(Keys.Left, false, false);
        grid.SetDropped(false);
        AutoCompleteBox name = FindOfType<AutoCompleteBox>(grid);
        name.GetInputBox().Text = "Row";
        // Pumps messages until the lookup has settled on Rowing.
        for (int i = 0; i < 500 && name.GetState().Label != "Rowing"; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }

        // Return as the message loop hands it on: first offered to the dialog, then to the box.
        Message key = Message.Create(name.GetInputBox().Handle, 0x100, (IntPtr)Keys.Return, IntPtr.Zero);
        // PreProcessMessage is where the dialog could take Return as its accept key; only when the
        // key is not consumed there does the box get it through OnKeyDown.
        if (!name.GetInputBox().PreProcessMessage(ref key))
            name.GetInputBox().GetType().GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(name.GetInputBox(), new object[] { new KeyEventArgs(Keys.Return) });
        // Return went to the list and not to the dialog's accept button, so the dialog is still
        // open.
        Assert.Equal(DialogResult.None, dialog.DialogResult);
        ClickOk(dialog);
        // OK saves the routine under its typed name, with the exercise that Return picked.
        Assert.Equal("Rowing", doc.GetRoutines().GetByName("Evening").Portions().GetAt(0).GetPrefix());
        dialog.Dispose();
    }

    [Fact]
    public void EditExercisesEmptyBoxListsTheExercisesOnceEntered()
    {
        NewDiary();
        ExerciseSelectDialog dialog = new ExerciseSelectDialog();
        dialog.Show();
        // DoEvents lets the box fill its list once the dialog is shown.
        Application.DoEvents();
        // "New exercise" and the two exercises.
        Assert.Equal(3, FindOfType<AutoCompleteBox>(dialog).GetLookupList().GetItemAccessor().Count());
        dialog.Close();
    }

    [Fact]
    public void LinesAreCutPastedMovedAndDeletedUndoably()
    {
        DiaryDocument doc = NewDiary();
        Serving running = doc.GetExercises().GetItemByName("Running");
        Serving rowing = doc.GetExercises().GetItemByName("Rowing");
        Today(doc).Add(NewLine(doc, running, 10f));
        Today(doc).Add(NewLine(doc, rowing, 20f));
        Today(doc).Add(NewLine(doc, running, 30f));
        Form window;
        FolderItem grid = Grid(ShowView(out window));

        SelectLines(grid, 0);
        grid.DoAction(this, ActionId.Cut, null);
        Assert.Equal(new float[] { 20f, 30f }, Amounts(doc));
        SelectLines(grid, 2);
        // Index 2 is the empty row after the two lines, so the cut line is pasted at the end.
        grid.DoAction(this, ActionId.Paste, null);
        Assert.Equal(new float[] { 20f, 30f, 10f }, Amounts(doc));
        SelectLines(grid, 2);
        // Move up on the last line swaps it with the one above; move down on the first swaps it
        // with the next.
        grid.DoAction(this, ActionId.MoveUp, null);
        Assert.Equal(new float[] { 20f, 10f, 30f }, Amounts(doc));
        SelectLines(grid, 0);
        grid.DoAction(this, ActionId.MoveDown, null);
        Assert.Equal(new float[] { 10f, 20f, 30f }, Amounts(doc));
        SelectLines(grid, 0, 2);
        // The first and the last line go in one delete.
        grid.DoAction(this, ActionId.DeleteRows, null);
        Assert.Equal(new float[] { 20f }, Amounts(doc));

        // Each undo takes back one step: first the delete, then the move down.
        DiaryDocumentManager.GetReminders().DoAction(this, ActionId.Undo, null);
        Assert.Equal(new float[] { 10f, 20f, 30f }, Amounts(doc));
        DiaryDocumentManager.GetReminders().DoAction(this, ActionId.Undo, null);
        Assert.Equal(new float[] { 20f, 10f, 30f }, Amounts(doc));
        // Three lines plus the empty row.
        Assert.Equal(4, grid.GetItemAccessor().Count());
        window.Close();
    }

    static float[] Amounts(DiaryDocument doc)
    {
        return Amounts(Today(doc));
    }

    static float[] Amounts(ConditionList lines)
    {
        // Collects the amounts in list order; ToArray with typeof(float) unboxes them into a float
        // array for comparing.
        ArrayList amounts = new ArrayList();
        foreach (CellFormat line in lines) amounts.Add(line.GetAmount());
        return (float[])amounts.ToArray(typeof(float));
    }

    [Fact]
    public void SelectedLinesAreSavedAsARoutineThatTheSidePanelPutsIntoAnotherDay()
    {
        DiaryDocument doc = NewDiary();
        Today(doc).Add(NewLine(doc, doc.GetExercises().GetItemByName("Running"), 10f));
        Today(doc).Add(NewLine(doc, doc.GetExercises().GetItemByName("Rowing"), 20f));
        Form window;
        MainView view = ShowView(out window);
        FolderItem grid = Grid(view);

        SelectLines(grid, 0, 1);
        WhenShown<ExerciseRoutineDialog>(delegate(ExerciseRoutineDialog dialog)
        {
            Find<TextBox>(dialog, "nameEntry").Text = "Warm-up";
            ClickOk(dialog);
        });
        // SaveRoutine opens the routine dialog, which the timer above names and accepts.
        grid.DoAction(this, ActionId.SaveRoutine, null);
        MealPlan routine = doc.GetRoutines().GetByName("Warm-up");
        Assert.Equal(2, routine.Portions().GetCount());
        // The routine holds copies, not the day's line objects.
        Assert.NotSame(Today(doc).GetAt(0), routine.Portions().GetAt(0));

        // Running's energy has changed since: the inserted line gets the day's value.
        doc.SetDate(doc.GetCurrentDate().AddDays(1));
        doc.GetExercises().GetItemByName("Running").Weight = 660f;
        Find<Button>(ShowTab<ExercisePanel>(window), "importBtn").PerformClick();
        Assert.Equal(new float[] { 10f, 20f }, Amounts(doc));
        // The inserted line's energy equals that of a line computed now, so it is worked out again
        // and not taken from the routine.
        Assert.Equal(NewLine(doc, doc.GetExercises().GetItemByName("Running"), 10f).GetComputedAmount(), Today(doc).GetAt(0).GetComputedAmount());
        Assert.NotSame(routine.Portions().GetAt(0), Today(doc).GetAt(0));

        // The grid's Insert Routine picks it in the routine chooser.
        WhenShown<ExerciseRoutineChooser>(ClickOk);
        // The chooser's OK adds the routine's two lines again, giving four.
        grid.DoAction(this, ActionId.InsertRoutine, null);
        Assert.Equal(4, Today(doc).GetCount());
        window.Close();
    }

    [Fact]
    public void TheRoutineListAddsANewRoutineAndEditsTheSelectedOne()
    {
        DiaryDocument doc = NewDiary();
        MealPlan morning = new MealPlan();
        morning.SetName("Morning");
        morning.Portions().Add(NewLine(doc, doc.GetExercises().GetItemByName("Running"), 10f));
        doc.GetRoutines().Add(morning);
        ExerciseRoutineMaintenance maintenance = new ExerciseRoutineMaintenance();
        maintenance.Show();
        ListBox routines = Find<ListBox>(maintenance, "exrRoutines");
        // A routine is selected first, which shows that Add still starts a new one and does not
        // edit the selected one.
        routines.SelectedIndex = 0;

        string title = null;
        WhenShown<ExerciseRoutineDialog>(delegate(ExerciseRoutineDialog dialog)
        {
            title = dialog.Text;
            Find<TextBox>(dialog, "nameEntry").Text = "Evening";
            ClickOk(dialog);
        });
        Find<Button>(maintenance, "exrAdd").PerformClick();
        // The add dialog has its own title; the new routine joins the list and Morning stays.
        Assert.Equal("Add Exercise Routine", title);
        Assert.NotNull(doc.GetRoutines().GetByName("Evening"));
        Assert.NotNull(doc.GetRoutines().GetByName("Morning"));

        // The list holds names, so the routine is selected by its name.
        routines.SelectedItem = "Morning";
        WhenShown<ExerciseRoutineDialog>(delegate(ExerciseRoutineDialog dialog)
        {
            title = dialog.Text;
            Find<TextBox>(dialog, "nameEntry").Text = "Early";
            // Editing the last line makes the grid append an empty line, which is not saved.
            RoutineEditorPanel.RoutineGrid grid = FindOfType<RoutineEditorPanel.RoutineGrid>(dialog);
            grid.SetCurrentItem(grid.GetItemAccessor().GetAt(0), true);
            grid.HandleNavigationKey(Keys.Right, false, false);
            grid.SetDropped(false);
            FindOfType<BorderlessTextBox>(grid).GetTextBox().Text = "15";
            grid.HandleNavigationKey(Keys.Return, false, false);
            ClickOk(dialog);
        });
        Find<Button>(maintenance, "exrEdit").PerformClick();
        Assert.Equal("Edit Exercise Routine", title);
        // Renaming in the edit dialog changes Morning itself, so its old name is gone.
        Assert.Null(doc.GetRoutines().GetByName("Morning"));
        // Only the edited line is saved, with 15 minutes; the appended empty line is dropped.
        Assert.Equal(new float[] { 15f }, Amounts(doc.GetRoutines().GetByName("Early").Portions()));
        maintenance.Close();
    }

    [Fact]
    public void LinesAreCopiedFromAPastDay()
    {
        DiaryDocument doc = NewDiary();
        Form window;
        MainView view = ShowView(out window);
        FoodPanel pastDays = ShowTab<FoodPanel>(window);
        // Unticking the option on one panel unticks it on the search panel too.
        Find<CheckBox>(pastDays, "addToMealCheckBox").Checked = false;
        Assert.False(Find<CheckBox>(FindOfType<SearchPanel>(window), "biy").Checked);

        // Setting the panel's date bar to yesterday and refreshing the view lists that day's
        // lines.
        FindOfType<DateBar>(pastDays).SetDate(doc.GetCurrentDate().AddDays(-1));
        view.RefreshView();
        ItemTreeView lines = FindOfType<ItemTreeView>(pastDays);
        lines.GetItemAccessor().GetAt(0).SetSelected(true);
        // Importing copies the selected line into the day on show.
        Find<Button>(pastDays, "importBtn").PerformClick();

        Assert.Equal(1, Today(doc).GetCount());
        Assert.Equal("Running", Today(doc).GetAt(0).GetPrefix());
        window.Close();
    }

    [Fact]
    public void ANewExerciseMadeInTheLineDialogGivesBackTheEnergyTypedForThePersonsWeight()
    {
        DiaryDocument doc = NewDiary();
        ExerciseEntryDialog dialog = new ExerciseEntryDialog();
        // An empty line is loaded, so the dialog starts with no exercise.
        dialog.LoadExerciseLine(new CellFormat());
        string calories = null;
        WhenShown<ExerciseEntryDialog>(delegate(ExerciseEntryDialog shown)
        {
            Find<TextBox>(shown, "exerciseNameSearchTextBox").Text = "Hiking";
            Find<TextBox>(shown, "numberEntry").Text = "60";
            Find<TextBox>(shown, "caloriesEntry").Text = "300";
            // Armed before the help button is clicked, this accepts the exercise editor that the
            // button opens with the typed values.
            WhenShown<EntryEditorForm>(ClickOk);
            Find<Button>(shown, "descriptorHelpButton").PerformClick();
            Find<TextBox>(shown, "numberEntry").Text = "30";
            // The calories are read after the minutes have changed to 30.
            calories = Find<TextBox>(shown, "caloriesEntry").Text;
            ClickOk(shown);
        });
        // ShowDialog waits in its modal loop, where the timer runs the answers above.
        dialog.ShowDialog();

        // The new exercise keeps the person's weight, 75, as its Factor, so the typed 300 kcal per
        // 60 minutes applies at that weight, and 30 minutes then gives 150.
        Assert.Equal(75f, doc.GetExercises().GetItemByName("Hiking").Factor);
        Assert.Equal("150", calories);
    }
}
