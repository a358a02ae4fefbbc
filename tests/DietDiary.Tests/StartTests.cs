/*
 * Tests that drive the diary program's main frame and dialogs through WinForms, reaching private
 * fields, handlers and methods by reflection. Each test starts from Frame(), which reports any
 * failure stored by an earlier dialog answer and resets the active diary so a leftover change
 * cannot raise a save prompt. A modal window is answered by calling WhenShown before the action
 * that opens it; the answer runs from Application.Idle, which keeps firing while the modal loop
 * waits. Diaries come from NewDiaryFile as temporary .dbx files saved at a chosen view index.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DietDiary;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Reads a non-public instance field declared on the target's runtime type, so tests can reach
    /// a dialog's controls by their field names.
    /// </summary>
    static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// Calls a non-public click handler directly with a null sender and EventArgs.Empty, so the
    /// button need not be shown or enabled; any exception comes back wrapped in
    /// TargetInvocationException.
    /// </summary>
    static void Click(Form dialog, string handler)
    {
        dialog.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });
    }

    /// <summary>
    /// Depth-first search: each child is tested before its own descendants, the first match in that
    /// order wins, and null comes back when nothing matches.
    /// </summary>
    static Control Find(Control parent, Predicate<Control> match)
    {
        foreach (Control child in parent.Controls)
        {
            if (match(child)) return child;
            Control found = Find(child, match);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>
    /// The caption must match exactly, including any ampersand; PerformClick raises the button's
    /// normal Click event.
    /// </summary>
    internal static void Press(Form form, string text)
    {
        ((Button)Find(form, delegate(Control c) { return c is Button && c.Text == text; })).PerformClick();
    }

    /// <summary>
    /// Static, so a failure inside one test's answer is reported when the next Frame or WhenShown
    /// call runs, possibly in a later test.
    /// </summary>
    static Exception answerFailure;

    /// <summary>Answers the next modal window that matches, once it is shown. If the answer
    /// fails, the window is cancelled and the failure is thrown by the next WhenShown or Frame.</summary>
    internal static void WhenShown(Predicate<Form> match, Action<Form> answer)
    {
        // Reporting first keeps an earlier answer's failure from being overwritten by this one.
        Rethrow();
        EventHandler idle = null;
        // Scans every open form on each idle moment, so the window is found whoever owns it; an
        // answer whose window never appears stays hooked.
        idle = delegate
        {
            foreach (Form form in Application.OpenForms)
                if (form.Visible && match(form))
                {
                    // Unhooking before answering makes the answer run at most once, even if it
                    // lets further idle events fire.
                    Application.Idle -= idle;
                    // Cancelling the window on failure ends its modal loop, so a failed answer or
                    // a failed assertion inside it cannot leave the action blocked.
                    try { answer(form); }
                    catch (Exception e) { answerFailure = e; form.DialogResult = DialogResult.Cancel; }
                    // Only the first visible matching form is answered; return leaves the scan of
                    // Application.OpenForms.
                    return;
                }
        };
        Application.Idle += idle;
    }

    static void Rethrow()
    {
        // The stored failure is cleared before throwing, so each one is reported once, kept as the
        // InnerException.
        Exception failure = answerFailure;
        answerFailure = null;
        if (failure != null) throw new Exception("the answer to a dialog failed", failure);
    }

    static MainFrame Frame()
    {
        Rethrow();
        // Init runs only while the frame has no views, and a splash screen is created when
        // missing; the start-up test later checks that it ends hidden.
        MainFrame frame = DiaryDocumentManager.GetMainFrame();
        if (frame.Views == null) frame.Init();
        if (frame.SplashScreen == null) frame.SplashScreen = new SplashScreen();
        // A diary that other tests opened without the frame, or left changed, would stop the
        // next action (the frame asks about changes, with the diary's view).
        if (frame.CurrentView == null) DiaryDocumentManager.SetActiveDocument(null);
        else DiaryDocumentManager.GetActiveDocument().SetModified(false);
        return frame;
    }

    /// <summary>
    /// Saves an empty new diary with its current view index set, so opening the file shows that
    /// view: NewDiaryFile(3) makes Views[3] current after OPEN_RECENT. The files stay in the temp
    /// folder.
    /// </summary>
    static string NewDiaryFile(int viewIndex)
    {
        DiaryDocument diary = new DiaryDocument();
        diary.SetCurrentViewIndex(viewIndex);
        // The "N" format gives 32 hex digits without hyphens, giving each call a fresh name.
        string path = Path.Combine(Path.GetTempPath(), "diary-" + Guid.NewGuid().ToString("N") + ".dbx");
        diary.Save(path, true);
        return path;
    }

    static string MenuTexts(Menu menu)
    {
        // Each top-level caption is followed by "|", so a whole menu bar compares as one string
        // such as "&File|&View|&Help|".
        string texts = "";
        foreach (MenuItem item in menu.MenuItems) texts += item.Text + "|";
        return texts;
    }

    [Fact]
    public void TheProgramStartsWithTheDiaryGivenAtTheViewItWasSavedIn()
    {
        MainFrame frame = Frame();
        string path = NewDiaryFile(2);
        // Closing any open diary brings back the frame's no-diary state, which has three menus and
        // two toolbar buttons.
        if (frame.CurrentView != null) frame.DoAction(frame, ActionId.CLOSE, null);
        Assert.Equal("&File|&View|&Help|", MenuTexts(frame.Menu));
        Assert.Equal(2, frame.ToolBar.Buttons.Count);
        // Puts the new file's path into the private static start-up field, then runs the Load
        // handler by reflection, so loading opens that file without starting the program.
        typeof(MainFrame).GetField("_startupFileName", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, path);
        frame.GetType().GetMethod("MainFrame_Load", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(frame, new object[] { frame, EventArgs.Empty });
        Assert.Equal(path, DiaryDocumentManager.GetActiveDocument().GetFilePath());
        // The diary was saved at view index 2, so loading must make Views[2] current and add the
        // Profile menu.
        Assert.Same(frame.Views[2], frame.CurrentView);
        Assert.Contains("&Profile", MenuTexts(frame.Menu));
        Assert.False(frame.SplashScreen.Visible);
    }

    [Fact]
    public void NewAsksForTheFirstPersonAndSaveAsWritesTheDiary()
    {
        MainFrame frame = Frame();
        // Registered before NEW because the person dialog is modal and DoAction does not return
        // until it closes.
        WhenShown(delegate(Form f) { return f is UserEditDialog; }, delegate(Form f)
        {
            ((TextBox)Field(f, "nameBox")).Text = "Ann";
            Click(f, "OkButton_Click");
        });
        frame.DoAction(frame, ActionId.NEW, null);
        // A new diary is marked new, shows the second view and puts the first person's name in the
        // sub-header.
        Assert.True(DiaryDocumentManager.GetActiveDocument().IsNew());
        Assert.Same(frame.Views[1], frame.CurrentView);
        Assert.Equal("Ann", frame.HeaderPanel.GetSubHeaderLabel().Text);

        // A fresh folder gives Save As a full path to a file that does not exist yet.
        string folder = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, "Diary.dbx");
        // The answer finds the file-name box by its default text "Diary.dbx"; comparing GetType()
        // exactly passes over controls derived from ComboBox.
        WhenShown(delegate(Form f) { return f.Text == "Save As"; }, delegate(Form f)
        {
            Find(f, delegate(Control c) { return c.GetType() == typeof(ComboBox) && c.Text == "Diary.dbx"; }).Text = path;
            Press(f, "Save");
        });
        frame.DoAction(frame, ActionId.SAVE, null);
        Assert.True(File.Exists(path));
        Assert.False(DiaryDocumentManager.GetActiveDocument().IsModified());
        // A successful save puts the path first in the recent-files history and clears the changed
        // flag.
        Assert.Equal(path, DiaryDocumentManager.GetFileHistory().GetRecentFiles()[0]);
    }

    [Fact]
    public void ARecentDiaryOpensAndClosesAndExitAsksFirstWhenItWasChanged()
    {
        MainFrame frame = Frame();
        string path = NewDiaryFile(3);
        // OPEN_RECENT takes the path as its argument and restores the view index saved in the
        // file.
        frame.DoAction(frame, ActionId.OPEN_RECENT, path);
        Assert.Same(frame.Views[3], frame.CurrentView);
        MenuItem recent = new MenuItem();
        // RECENT_FILES fills the menu item passed as sender; entries show the file name without
        // folder or extension.
        frame.DoAction(recent, ActionId.RECENT_FILES, null);
        Assert.Equal(Path.GetFileNameWithoutExtension(path), recent.MenuItems[0].Text);

        DiaryDocumentManager.GetActiveDocument().SetModified(true);
        string asked = null;
        // The message box is matched by type name; its caption is kept to prove a question was
        // asked, and Cancel stops the exit with the diary still open.
        WhenShown(delegate(Form f) { return f.GetType().Name == "MessageBoxForm"; }, delegate(Form f) { asked = f.Text; Press(f, "Cancel"); });
        frame.DoAction(frame, ActionId.EXIT, null);
        Assert.NotNull(asked);
        Assert.NotNull(DiaryDocumentManager.GetActiveDocument());

        // With the changed flag cleared, CLOSE asks nothing, so no answer is registered before it.
        DiaryDocumentManager.GetActiveDocument().SetModified(false);
        frame.DoAction(frame, ActionId.CLOSE, null);
        Assert.Null(DiaryDocumentManager.GetActiveDocument());
        Assert.Null(frame.CurrentView);
        Assert.Equal("&File|&View|&Help|", MenuTexts(frame.Menu));
    }

    [Fact]
    public void ABackupIsACopyOfTheSavedDiary()
    {
        MainFrame frame = Frame();
        string path = NewDiaryFile(1);
        frame.DoAction(frame, ActionId.OPEN_RECENT, path);
        // The new name exists only in memory; matching file and copy that both contain it show
        // that Backup saved the diary before copying.
        DiaryDocumentManager.GetActiveDocument().GetCurrentAccount().Name("Bob");
        string backup = Path.ChangeExtension(path, ".bak");
        frame.Backup(backup);
        Assert.Equal(File.ReadAllText(path), File.ReadAllText(backup));
        Assert.Contains("Bob", File.ReadAllText(backup));

        // A copy that fails leaves the diary's file held open again; a save that fails makes none.
        Assert.ThrowsAny<Exception>(delegate { frame.Backup(Path.GetTempPath()); });
        Assert.NotNull(typeof(DiaryDocumentManager).GetField("logFile", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
        File.Delete(backup);
        // The diary is pointed at a file inside a folder that does not exist, so saving fails; its
        // message box is answered with OK, and Backup must return false without making the copy.
        DiaryDocumentManager.GetActiveDocument().SetFilePath(Path.Combine(path + ".gone", "diary.dbx"));
        WhenShown(delegate(Form f) { return f.GetType().Name == "MessageBoxForm"; }, delegate(Form f) { Press(f, "OK"); });
        Assert.False(frame.Backup(backup));
        Assert.False(File.Exists(backup));
    }

    [Fact]
    public void ImportBringsBackTheChosenBackupThoughItIsTodaysDefaultOne()
    {
        MainFrame frame = Frame();
        frame.DoAction(frame, ActionId.OPEN_RECENT, NewDiaryFile(1));
        DiaryDocumentManager.GetActiveDocument().GetCurrentAccount().Name("Bob");
        // GetBackupPath gives the default backup name; the backup stores "Bob" before the name is
        // changed to "Carl" in memory only.
        string backup = frame.GetBackupPath();
        frame.Backup(backup);
        DiaryDocumentManager.GetActiveDocument().GetCurrentAccount().Name("Carl");
        WhenShown(delegate(Form f) { return f.Text == "Open old database"; }, delegate(Form f)
        {
            // The full backup path is typed into the open dialog's file-name box, then Open is
            // pressed.
            Find(f, delegate(Control c) { return c.GetType() == typeof(ComboBox) && c.Text == ""; }).Text = backup;
            Press(f, "Open");
        });
        // Both answers are hooked before the action; each unhooks after its own window, so the
        // open dialog and then the message box are answered in turn.
        WhenShown(delegate(Form f) { return f.GetType().Name == "MessageBoxForm"; }, delegate(Form f) { Press(f, "OK"); });
        frame.DoAction(frame, ActionId.IMPORT_OLD_DB, null);
        // Deleting before the assertion removes the backup even when the name check fails.
        File.Delete(backup);
        Assert.Equal("Bob", DiaryDocumentManager.GetActiveDocument().GetCurrentAccount().Name());
    }

    [Fact]
    public void TheViewsSwitchFromTheMenuAndTheShortcutBar()
    {
        MainFrame frame = Frame();
        frame.Show();
        frame.DoAction(frame, ActionId.OPEN_RECENT, NewDiaryFile(1));
        // VIEWS takes the view to show; the diary records its index, so the index read back must
        // point at the same view.
        frame.DoAction(frame, ActionId.VIEWS, frame.Views[0]);
        Assert.Same(frame.Views[0], frame.CurrentView);
        Assert.Equal(frame.Views[0], frame.Views[DiaryDocumentManager.GetActiveDocument().GetCurrentViewIndex()]);
        ((HorizontalTabStrip)frame.ShortCutPanel.Controls[0]).SetSelectedIndex(6);
        Assert.Same(frame.Views[6], frame.CurrentView);
        Assert.Equal(Shortcut.CtrlF3, ((DiaryView)frame.Views[2]).GetShortcut());
    }

    [Fact]
    public void CloseAfterTheChartViewsWereShownLeavesNoViewPaintingTheClosedDiary()
    {
        MainFrame frame = Frame();
        Exception failure = null;
        // Exceptions thrown by handlers during the message loop, such as painting, go to
        // Application.ThreadException; recording them lets the test assert none happened.
        System.Threading.ThreadExceptionEventHandler record = delegate(object sender, System.Threading.ThreadExceptionEventArgs e) { failure = e.Exception; };
        Application.ThreadException += record;
        frame.Show();
        try
        {
            // The chart views are shown in turn before CLOSE, and DoEvents then runs any pending
            // painting against the closed diary.
            frame.DoAction(frame, ActionId.OPEN_RECENT, NewDiaryFile(2));
            frame.DoAction(frame, ActionId.VIEWS, frame.Views[3]);
            frame.DoAction(frame, ActionId.VIEWS, frame.Views[0]);
            frame.DoAction(frame, ActionId.CLOSE, null);
            Application.DoEvents();
        }
        finally
        {
            // Hiding and unhooking in finally keeps the shown frame and the handler out of later
            // tests even when a step throws.
            frame.Hide();
            Application.ThreadException -= record;
        }
        Assert.Null(failure);
    }

    [Fact]
    public void TheDateHeaderIsAsTallAsTheHeaderBarGivesItAndZoomInMakesBothTaller()
    {
        MainFrame frame = Frame();
        frame.Show();
        frame.DoAction(frame, ActionId.OPEN_RECENT, NewDiaryFile(1));
        // DoEvents lets pending layout run, so heights are read after the header bar has sized its
        // children.
        Application.DoEvents();
        Control userHeader = frame.HeaderPanel.GetUserHeader();
        // The first child of the user header is measured before and after ZoomIn; it must fill the
        // header's client height both times and grow.
        dh header = (dh)userHeader.Controls[0];
        int height = header.Height;
        Assert.Equal(userHeader.ClientSize.Height, height);
        header.DoAction(header, ActionId.ZoomIn, null);
        Application.DoEvents();
        Assert.Equal(userHeader.ClientSize.Height, header.Height);
        int zoomed = header.Height;
        frame.DoAction(frame, ActionId.VIEWS, frame.Views[0]);
        HeaderBar bar = frame.HeaderPanel;
        // After switching to Views[0] the bar's height must equal its taller label's preferred
        // height plus vertical padding.
        int labels = Math.Max(bar.GetHeaderLabel().PreferredHeight, bar.GetSubHeaderLabel().PreferredHeight);
        // ZoomReset and Hide come before the assertions, so a failure leaves no zoom or shown
        // frame behind.
        header.DoAction(header, ActionId.ZoomReset, null);
        frame.Hide();
        Assert.True(zoomed > height);
        Assert.Equal(labels + bar.Padding.Vertical, bar.Height);
    }

    [Fact]
    public void ANewPersonBecomesTheCurrentOneAndSwitchingPersonsFollowsInTheHeader()
    {
        MainFrame frame = Frame();
        frame.DoAction(frame, ActionId.OPEN_RECENT, NewDiaryFile(1));
        Account first = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
        WhenShown(delegate(Form f) { return f is UserEditDialog; }, delegate(Form f)
        {
            ((TextBox)Field(f, "nameBox")).Text = "Carl";
            Click(f, "OkButton_Click");
        });
        // NEW_USER opens the person dialog; the new person becomes current and its name replaces
        // the sub-header.
        frame.DoAction(frame, ActionId.NEW_USER, null);
        Assert.Equal("Carl", DiaryDocumentManager.GetActiveDocument().GetCurrentAccount().Name());
        Assert.Equal("Carl", frame.HeaderPanel.GetSubHeaderLabel().Text);
        MenuItem persons = new MenuItem();
        // SWITCH_USER fills the passed menu item with one entry per person: the first plus the new
        // one make two.
        frame.DoAction(persons, ActionId.SWITCH_USER, null);
        Assert.Equal(2, persons.MenuItems.Count);
        // SELECT_USER takes the Account itself as argument and updates the header to its name.
        frame.DoAction(frame, ActionId.SELECT_USER, first);
        Assert.Same(first, DiaryDocumentManager.GetActiveDocument().GetCurrentAccount());
        Assert.Equal(first.Name(), frame.HeaderPanel.GetSubHeaderLabel().Text);
    }

    [Fact]
    public void OptionsSetTheAutosaveIntervalAndAboutShowsTheProgram()
    {
        MainFrame frame = Frame();
        frame.DoAction(frame, ActionId.OPEN_RECENT, NewDiaryFile(1));
        Definition neck = new Definition("Neck", "Neck", "Neck", new Amount[] { Amount.Centimeters }, EntryTypeKind.IsEqualTo, false);
        // Loading a single definition makes it the only entry, at index 0, of the options dialog's
        // measurement list.
        Definition.LoadFrom(new System.Collections.ArrayList(new Definition[] { neck }));
        object listed = null;
        WhenShown(delegate(Form f) { return f is OptionsForm; }, delegate(Form f)
        {
            ListBox measurements = (ListBox)Field(f, "measurementList");
            listed = measurements.Items[0];
            measurements.SelectedIndex = 0;
            Click(f, "RemoveButton_Click");
            ((ComboBox)Field(f, "autoSaveBox")).SelectedItem = IntervalOption.Every30Minutes;
            // An assertion failing inside the answer is stored and reported by the next WhenShown,
            // and the dialog is cancelled.
            Assert.Equal("30 min", ((ComboBox)Field(f, "autoSaveBox")).Text);
            Click(f, "OkButton_Click");
        });
        frame.DoAction(frame, ActionId.Options, null);
        Assert.Same(neck, listed);
        Assert.Empty(Definition.GetVisible());
        // Changing options marks the diary as changed and stores the chosen autosave interval on
        // it.
        Assert.True(DiaryDocumentManager.GetActiveDocument().IsModified());
        Assert.Same(IntervalOption.Every30Minutes, DiaryDocumentManager.GetActiveDocument().GetAutoSaveInterval());
        string title = null;
        // The About window's caption is kept and checked after OK closes it.
        WhenShown(delegate(Form f) { return f is AboutDialog; }, delegate(Form f) { title = f.Text; Press(f, "OK"); });
        frame.DoAction(frame, ActionId.ABOUT, null);
        Assert.Equal("About Diet Organizer", title);
    }

    [Fact]
    public void AMeasurementUnitThatIsNoUnitStopsTheDialogBeforeAnythingIsAdded()
    {
        ListBox measurements = new ListBox();
        ItemEditDialog dialog = new ItemEditDialog(measurements, true);
        ((TextBox)Field(dialog, "nameTextBox")).Text = "Waist";
        ((TextBox)Field(dialog, "valueTextBox")).Text = "xyz";
        // A value that is not a number makes the OK handler throw FormatException, which
        // reflection wraps; nothing reaches the list and the dialog result stays other than OK.
        Exception failure = Assert.Throws<TargetInvocationException>(delegate { Click(dialog, "okButton_Click"); });
        Assert.IsType<FormatException>(failure.InnerException);
        Assert.Empty(measurements.Items);
        Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
    }

    /// <summary>
    /// Minimal IActionSource whose selected item the test sets; once in the plugin list, the
    /// frame's OnIdle reads it.
    /// </summary>
    class Selection : IActionSource
    {
        public object Item;
        public object GetSelectedItem() { return Item; }
    }

    [Fact]
    public void TheStatusBarDescribesTheSelectedItem()
    {
        MainFrame frame = Frame();
        frame.DoAction(frame, ActionId.OPEN_RECENT, NewDiaryFile(1));
        Serving run = new Serving();
        run.Label = "Running";
        run.Description = "outdoors";
        Selection selection = new Selection();
        selection.Item = run;
        DiaryDocumentManager.GetPlugins().Add(selection);
        MethodInfo onIdle = typeof(MainFrame).GetMethod("OnIdle", BindingFlags.Instance | BindingFlags.NonPublic);
        // OnIdle is called directly; the status text is the label with the description in
        // parentheses, and a null selection clears it.
        onIdle.Invoke(frame, new object[] { null, EventArgs.Empty });
        Assert.Equal("Running (outdoors)", frame.StatusBar.Panels[0].Text);
        selection.Item = null;
        onIdle.Invoke(frame, new object[] { null, EventArgs.Empty });
        DiaryDocumentManager.GetPlugins().Remove(selection);
        Assert.Equal("", frame.StatusBar.Panels[0].Text);
    }

    [Fact]
    public void ANewPersonIsAddedToTheDiaryAndARenamedOneIsFoundUnderItsNewNameOnly()
    {
        // The diary opened here already has one person, so adding one gives the count of two
        // checked at the end.
        DiaryDocumentManager.OpenDocument(null);
        AccountList accounts = DiaryDocumentManager.GetActiveDocument().GetAccounts();
        Account person = new Account();
        UserEditDialog dialog = new UserEditDialog();
        dialog.SetAccount(person, true);
        ((TextBox)Field(dialog, "nameBox")).Text = " Ann ";
        ((TextBox)Field(dialog, "ageBox")).Text = "40";
        ((TextBox)Field(dialog, "heightBox")).Text = "170";
        ((ComboBox)Field(dialog, "heightUnitBox")).SelectedItem = Amount.Centimeters;
        ((TextBox)Field(dialog, "carbsBox")).Text = "50";
        Click(dialog, "OkButton_Click");
        Assert.Equal(DialogResult.OK, dialog.DialogResult);
        Assert.Same(person, accounts.GetByName("ann"));
        // Age ends up in Quantity, height in Rate, the height unit in Unit and carbs in
        // QuarterRate.
        Assert.Equal(40, person.Quantity());
        Assert.Equal(170f, person.Rate());
        Assert.Same(Amount.Centimeters, person.Unit());
        Assert.Equal(50f, person.QuarterRate());

        dialog = new UserEditDialog();
        // False edits an existing person: renaming leaves the old name unfound and the person
        // count unchanged.
        dialog.SetAccount(person, false);
        ((TextBox)Field(dialog, "nameBox")).Text = "Anna";
        Click(dialog, "OkButton_Click");
        Assert.Null(accounts.GetByName("Ann"));
        Assert.Same(person, accounts.GetByName("Anna"));
        Assert.Equal(2, accounts.Count());
    }

    /// <summary>
    /// Returns the top-level item whose caption matches exactly, or null.
    /// </summary>
    static MenuItem MenuItemOf(Menu menu, string text)
    {
        foreach (MenuItem item in menu.MenuItems)
            if (item.Text == text) return item;
        return null;
    }

    /// <summary>The food view of a diary whose person ate an apple on the shown day.</summary>
    static MainFrame FoodViewWithAnApple()
    {
        MainFrame frame = Frame();
        frame.DoAction(frame, ActionId.OPEN_RECENT, NewDiaryFile(1));
        DiaryDocument diary = DiaryDocumentManager.GetActiveDocument();
        FoodItem apple = new FoodItem();
        apple.SetName("Apple");
        // The food gets its id from the command, which the entry then uses as its day id.
        DiaryDocumentManager.GetReminders().Execute(new OpenListCommand(apple));
        ActivityEntry entry = new ActivityEntry();
        entry.SetDayId(apple.GetId());
        entry.SetNotes("Apple");
        // The entry takes the diary's second category and joins the current person's entry for the
        // shown date, creating that entry if needed.
        entry.SetCategory((EntryCategory)diary.GetCategories()[1]);
        diary.GetCurrentAccount().GetOrCreateEntry(diary.GetCurrentDate()).GetTransactions().AddItem(entry);
        return frame;
    }

    [Fact]
    public void EditFindInTheFoodViewOpensTheFoodFindOnTheSelectedEntry()
    {
        MainFrame frame = FoodViewWithAnApple();
        BatchSink grid = (BatchSink)Find(frame.CurrentView.GetControl(), delegate(Control c) { return c is BatchSink; });
        // The frame is not shown, so the view leaves its grid to the test to load.
        DiaryDocument diary = DiaryDocumentManager.GetActiveDocument();
        grid.LoadDay(diary.GetCurrentAccount(), diary.GetCurrentAccount().GetOrCreateEntry(diary.GetCurrentDate()));
        // Item 2 of the grid's rows becomes current, giving Find a selected entry.
        grid.SetCurrentItem(grid.GetItemAccessor().GetAt(2), true);

        // Clicking the menu item goes through its normal Click event, as a user's choice would.
        MenuItemOf(MenuItemOf(frame.Menu, "&Edit"), "&Find...").PerformClick();

        Assert.True(frame.FindDialog.Visible);
        // The food find opens on its first tab with the selected entry's food chosen.
        Assert.Equal(0, ((TabControl)Field(frame.FindDialog, "findReplaceTabCtrl")).SelectedIndex);
        Assert.Equal("Apple", frame.FindDialog.GetFoodChoice().GetName());
        // The find dialog is modeless, so it is hidden to keep it out of later tests.
        frame.FindDialog.Hide();
    }

    [Fact]
    public void TheDateButtonShowsTheDayPickedInItsCalendar()
    {
        MainFrame frame = Frame();
        frame.DoAction(frame, ActionId.OPEN_RECENT, NewDiaryFile(2));
        DateTime day = DiaryDocumentManager.GetActiveDocument().GetCurrentDate().AddDays(-3);
        // The toolbar's protected OnButtonClick raises ButtonClick for the Select Date button as a
        // real click would, opening a drop-down form that holds the calendar.
        foreach (ToolBarButton button in frame.ToolBar.Buttons)
            if (button.Text == "Select Date...")
                typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(frame.ToolBar, new object[] { new ToolBarButtonClickEventArgs(button) });
        CalendarControl calendar = null;
        foreach (Form form in Application.OpenForms)
            if (form is DropDownForm && form.Visible && form.Controls[0] is CalendarControl) calendar = (CalendarControl)form.Controls[0];

        calendar.SetDisplayedDate(day);
        // Activating the displayed date must set the diary's date to that day and hide the
        // drop-down.
        calendar.GetType().GetMethod("OnGridDateActivated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(calendar, new object[] { null, EventArgs.Empty });

        Assert.Equal(day.Date, DiaryDocumentManager.GetActiveDocument().GetCurrentDate());
        Assert.False(calendar.Parent.Visible);
    }

    [Fact]
    public void SendByEmailMailsTheDayReportWithTheDaysRows()
    {
        MainFrame frame = FoodViewWithAnApple();
        string outbox = Path.Combine(Path.GetTempPath(), "day-outbox-" + Guid.NewGuid().ToString("N"));
        // The test reads the sent message from this folder, named in the MAPI_OUTBOX environment
        // variable.
        Environment.SetEnvironmentVariable("MAPI_OUTBOX", outbox);

        MenuItemOf(MenuItemOf(frame.Menu, "&File"), "Send by E-mail...").PerformClick();

        string message = File.ReadAllText(Path.Combine(outbox, "message1.eml"));
        Assert.Contains("Subject: Daily Nutritional Report", message);
        // One entry row (its template's placeholder) for the apple.
        Assert.Equal(2, message.Split(new string[] { "S" + 475938751.ToString("X") }, StringSplitOptions.None).Length);
        // Recursive delete removes the folder with the message in it.
        Directory.Delete(outbox, true);
    }
}
