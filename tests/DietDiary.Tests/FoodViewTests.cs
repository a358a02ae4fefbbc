/*
 * Drives the diary's dialogs and main food view as a user would, then checks the document they
 * change. Each case starts with NewDiary, which makes a new DiaryDocument active. The views,
 * dialogs and commands reach that document through DiaryDocumentManager, and GetReminders also
 * holds the undo history. Helpers reach private controls by reflection and pump the message loop
 * until a condition holds. Modal dialogs are answered from a timer, and text is typed into the
 * active cell of a grid editor. The cases cover creating and editing foods and menus, searching
 * and logging food, copying and moving entries with undo, and replacing the food of a found entry.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DietDiary.Dialogs;
using Xunit;

public class FoodViewTests
{
    static DiaryDocument NewDiary()
    {
        // A new document per case keeps foods, menus and entries from earlier cases out.
        DiaryDocument document = new DiaryDocument();
        DiaryDocumentManager.SetActiveDocument(document);
        return document;
    }

    static FoodItem AddFood(DiaryDocument document, string name, string unit, float energy)
    {
        FoodItem food = new FoodItem();
        food.SetName(name);
        food.SetServingUnit(unit);
        food.GetNutrients().SetValue(Metric2.Metric208, energy);
        // The food is added by running an OpenListCommand through GetReminders rather than by
        // adding it to the list directly.
        DiaryDocumentManager.GetReminders().Execute(new OpenListCommand(food));
        return food;
    }

    /// <summary>
    /// Walks up the base types because GetField does not return private fields declared on a base
    /// class; throws ArgumentException with the name if no type has the field.
    /// </summary>
    static T Field<T>(object owner, string name)
    {
        for (Type type = owner.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null) return (T)field.GetValue(owner);
        }
        throw new ArgumentException(name);
    }

    /// <summary>
    /// Depth-first in Controls order; returns the first match below parent (never parent itself) or
    /// null.
    /// </summary>
    static T Find<T>(Control parent) where T : Control
    {
        foreach (Control child in parent.Controls)
        {
            if (child is T) return (T)child;
            T found = Find<T>(child);
            if (found != null) return found;
        }
        return null;
    }

    static void Pump(Func<bool> done)
    {
        // At most 200 rounds of 10 ms, about two seconds; the final assert makes a timeout fail
        // instead of passing silently.
        for (int i = 0; i < 200 && !done(); i++)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
        }
        Assert.True(done());
    }

    /// <summary>Answers each modal form (dialog or message box) that opens, in turn.</summary>
    static Timer Answer(params Action<Form>[] answers)
    {
        // A Windows Forms timer ticks on the UI thread, so it keeps firing while a modal dialog
        // runs its own message loop.
        Timer timer = new Timer();
        timer.Interval = 50;
        int next = 0;
        timer.Tick += delegate
        {
            foreach (Form form in Application.OpenForms)
            {
                // Only visible modal forms are answered, one per tick, so a form opened by an
                // earlier answer gets the next action; once all actions are used, ticks do
                // nothing.
                if (!form.Modal || !form.Visible || next >= answers.Length) continue;
                answers[next++](form);
                return;
            }
        };
        timer.Start();
        return timer;
    }

    static void Type(Form form, string keys)
    {
        // OnKeyPress is protected, so it is invoked by reflection on the form itself, one
        // character at a time.
        MethodInfo press = typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (char key in keys) press.Invoke(form, new object[] { new KeyPressEventArgs(key) });
    }

    /// <summary>Types text into the cell that the grid's current row has active, as a user would.</summary>
    static void EditCell(DropDownListControl grid, string text)
    {
        grid.SetDropped(false);
        Control editor = grid.GetDropDownControl();
        // Only these two editor kinds receive the text; any other editor is left as it is.
        if (editor is BorderlessTextBox) ((BorderlessTextBox)editor).GetTextBox().Text = text;
        else if (editor is AutoCompleteBox2) ((AutoCompleteBox2)editor).TextBoxControl().Text = text;
        Assert.True(grid.IsDropDownOpen());
        grid.OpenDropDown();
    }

    static MainView2 ShowFoodView(out Form window)
    {
        MainView2 view = new MainView2();
        window = new Form();
        window.Size = new Size(900, 600);
        view.GetControl().Dock = DockStyle.Fill;
        // The view's control fills a 900×600 window; RefreshView runs after Show, and the window
        // is returned so the caller can close it.
        window.Controls.Add(view.GetControl());
        window.Show();
        view.RefreshView();
        return view;
    }

    [Fact]
    public void FoodDialogCreatesAFoodWithAUnitConversionEditsItAndRefusesToDeleteAUsedFood()
    {
        DiaryDocument diary = NewDiary();
        FormulaEditorForm dialog = new FormulaEditorForm();
        // true loads the dialog for a new food.
        dialog.LoadFormula(new FoodItem(), true);
        dialog.Show();
        Field<TextBox>(dialog, "m_Name").Text = "Rye bread";
        Field<TextBox>(dialog, "m_ServingSize").Text = "100";
        Field<ComboBox>(dialog, "m_ServingSizeUnits").Text = "g";
        NutritionEditor nutrients = (NutritionEditor)Field<HostPanel>(dialog, "m_MetricPanel").GetHost();
        foreach (ItemListControl.ListItem line in nutrients.GetItemAccessor())
            if (((NutritionEditor.NutrientLine)line.GetData()).Metric == Metric2.Metric208) nutrients.SetCurrentItem(line, true);
        EditCell(nutrients, "250");
        FieldGridEditor units = (FieldGridEditor)Field<HostPanel>(dialog, "m_NutrientPanel").GetHost();
        // The unit grid's first row takes four cells in turn, moving right after each: 1 cup
        // equals 120 g.
        units.SetCurrentItem(units.GetItemAccessor().GetAt(0), true);
        foreach (string cell in new string[] { "1", "cup", "120", "g" })
        {
            EditCell(units, cell);
            units.HandleNavigationKey(Keys.Right, false, false);
        }
        ((Button)dialog.AcceptButton).PerformClick();

        FoodItem bread = diary.GetFoodItems().FindByName("Rye bread");
        Assert.Equal(250f, bread.GetNutrients().GetValue(Metric2.Metric208));
        ActivityEntry slice = new ActivityEntry();
        slice.SetDayId(bread.GetId());
        slice.SetAmount(1f);
        slice.SetUnit("cup");
        slice.Recalculate();
        // Energy is 250 per 100 g and a cup is 120 g, so one cup gives 250 × 120 / 100 = 300.
        Assert.Equal(300f, slice.GetDetails().GetValue(Metric2.Metric208), 3);

        dialog.LoadFormula(bread, false);
        Field<TextBox>(dialog, "m_ServingSize").Text = "50";
        ((Button)dialog.AcceptButton).PerformClick();
        // Editing with false updates the same FoodItem object; the list does not get a new one.
        Assert.Same(bread, diary.GetFoodItems().FindByName("Rye bread"));
        Assert.Equal(50f, bread.GetServingSize());

        // Logging the slice today makes the food used before deletion is tried.
        diary.GetCurrentAccount().GetOrCreateEntry(DateTime.Today).GetTransactions().AddItem(slice);
        dialog.LoadFormula(bread, false);
        int boxes = 0;
        // Two modal boxes are expected: the first is answered Yes and the second OK; afterwards
        // the food is still in the list.
        Timer answers = Answer(box => { boxes++; box.DialogResult = DialogResult.Yes; }, box => { boxes++; box.DialogResult = DialogResult.OK; });
        dialog.GetDeleteButton().PerformClick();
        // Stopped so later modal forms in the run are not answered by it.
        answers.Stop();
        Assert.Equal(2, boxes);
        Assert.Same(bread, diary.GetFoodItems().FindByName("Rye bread"));
        dialog.Close();
    }

    [Fact]
    public void SearchingAWordAndAddingTheFoodWithAQuantityLogsItInTheGridAndTheTotals()
    {
        DiaryDocument diary = NewDiary();
        FoodItem flakes = AddFood(diary, "Oat flakes", "g", 370f);
        flakes.GetNutrients().SetValue(Metric2.Metric204, 7f);
        AddFood(diary, "Oat bran", "g", 250f);
        for (int i = 0; i < 3; i++) diary.GetUsageCounter().Increment(flakes.GetId());
        Form window;
        MainView2 view = ShowFoodView(out window);
        SearchBox search = Find<SearchBox>(window);
        // "oat" matches both Oat flakes and Oat bran.
        Field<TextBox>(search, "teSearchText").Text = "oat";
        FoodListControl list = Field<FoodListControl>(search, "clObjectsList");
        // The used food is ranked before the one never used.
        Pump(() => list.GetCurrentItem() != null && list.GetCurrentItem().GetData() == flakes);

        // The quantity dialog gets "50g" typed as key presses, then its accept button.
        Timer answers = Answer(quantity => { Type(quantity, "50g"); ((Button)quantity.AcceptButton).PerformClick(); });
        search.DoAction(search, ActionId.Add, null);
        answers.Stop();

        BatchSink grid = ((WorkspaceControl)view.GetControl()).GetController();
        ActivityEntry entry = grid.GetDay().GetTransactions().GetItem(0);
        Assert.Equal("Oat flakes", entry.GetNotes());
        Assert.Equal(50f, entry.GetAmount());
        Assert.Equal("g", entry.GetUnit());
        // 370 energy for 100 g, scaled to 50 g, gives 185.
        Assert.Equal(185f, entry.GetDetails().GetValue(Metric2.Metric208), 3);
        // Group 1 rows in the grid carry entries; the new entry must have such a row.
        Assert.Contains(grid.GetItemAccessor().Cast<ItemListControl.ListItem>(), row => row.GetGroup() == 1 && ((ColumnPanelBase.EntryRow)row.GetData()).GetEntry() == entry);
        Assert.Equal(185f, grid.GetDay().GetTotals().GetTotal().GetValue(Metric2.Metric208), 3);
        // The chart shows the fat's share of the day's energy: 3.5 g at 9 kcal of 185 kcal.
        ChartSeries fat = Field<ChartSeries>(Find<ChartView>(window), "series1");
        Assert.Equal(3.5 * 9 * 100 / 185, fat.GetSegment(1).GetValue(), 2);
        window.Close();
    }

    [Fact]
    public void EntriesAreCopiedFromAnotherDayAndASavedMenuIsAppliedToTheDay()
    {
        DiaryDocument diary = NewDiary();
        FoodItem milk = AddFood(diary, "Milk", "ml", 64f);
        DayRecord yesterday = diary.GetCurrentAccount().GetOrCreateEntry(DateTime.Today.AddDays(-1));
        ActivityEntry glass = new ActivityEntry();
        glass.SetDayId(milk.GetId());
        glass.SetNotes("Milk");
        // Yesterday's entry is in category 0, while the menu line below uses category 2.
        glass.SetCategory((EntryCategory)diary.GetCategories()[0]);
        yesterday.GetTransactions().AddItem(glass);
        ItemGroup menu = new ItemGroup();
        menu.SetLabel("Supper");
        ActivityEntry cup = (ActivityEntry)glass.Clone();
        cup.SetCategory((EntryCategory)diary.GetCategories()[2]);
        menu.GetItems().AddItem(cup);
        diary.GetItemGroups().AddItem(menu);
        Form window;
        MainView2 view = ShowFoodView(out window);
        BatchSink grid = ((WorkspaceControl)view.GetControl()).GetController();

        SchedulePanel days = Find<SchedulePanel>(window);
        days.SetAutoCheck(false);
        // The date bar is moved to yesterday so the panel's list shows yesterday's entries.
        Field<DateBar>(days, "dateBar").SetDate(DateTime.Today.AddDays(-1));
        FoodListControl entries = Field<FoodListControl>(days, "foodList");
        // Only group 2 rows are selected before Add, and Add yields exactly one copied entry with
        // milk's id in today's grid.
        foreach (ItemListControl.ListItem row in entries.GetItemAccessor()) row.SetSelected(row.GetGroup() == 2);
        days.DoAction(days, ActionId.Add, null);
        Assert.Equal(1, grid.GetDay().GetTransactions().Count());
        Assert.Equal(milk.GetId(), grid.GetDay().GetTransactions().GetItem(0).GetDayId());

        FoodListView menus = Find<FoodListView>(window);
        menus.RefreshFoodList();
        ItemListControl list = Field<ItemListControl>(menus, "m_list");
        list.SetCurrentItem(list.GetItemAccessor().GetAt(0), true);
        // Applying the menu adds a copy that keeps the menu line's category, not the menu's own
        // entry object.
        menus.DoAction(menus, ActionId.FoodListUse, null);
        ActivityEntry added = grid.GetDay().GetTransactions().GetItem(1);
        Assert.Equal(diary.GetCategories()[2], added.GetCategory());
        Assert.NotSame(cup, added);
        window.Close();
    }

    [Fact]
    public void MenuDialogCreatesAMenuFromItsGridAndEditsIt()
    {
        DiaryDocument diary = NewDiary();
        FoodItem milk = AddFood(diary, "Milk", "ml", 64f);
        FoodMenuDialog dialog = new FoodMenuDialog();
        dialog.LoadMenu(new ItemGroup(), true);
        dialog.Show();
        Field<TextBox>(dialog, "textBox1").Text = "Breakfast";
        DiaryColumnPage page = Field<DiaryPageHost>(dialog, "foodMapView2").GetDiaryPage();
        page.SetCurrentItem(page.GetItemAccessor().GetAt(0), true);
        page.SetDropped(false);
        ((LookupBox)page.GetDropDownControl()).SetState(milk);
        page.OpenDropDown();
        page.HandleNavigationKey(Keys.Right, false, false);
        EditCell(page, "200");
        // A line to type the next food into follows the filled one; it is not saved.
        page.SetCurrentItem(page.GetItemAccessor().GetAt(1), true);
        page.HandleNavigationKey(Keys.Left, false, false);
        page.SetDropped(false);
        ((LookupBox)page.GetDropDownControl()).SetState(AddFood(diary, "Toast", "g", 260f));
        page.OpenDropDown();
        Assert.Equal(3, page.GetItemAccessor().Count());
        ((Button)dialog.AcceptButton).PerformClick();

        // Menus are looked up by their label.
        ItemGroup breakfast = diary.GetItemGroups().GetByKey("Breakfast");
        Assert.Equal(2, breakfast.GetItems().Count());
        Assert.Equal("Toast", breakfast.GetItems().GetItem(1).GetNotes());
        ActivityEntry line = breakfast.GetItems().GetItem(0);
        Assert.Equal(milk.GetId(), line.GetDayId());
        Assert.Equal(200f, line.GetAmount());
        // 64 energy for 100 ml, scaled to 200 ml, gives 128.
        Assert.Equal(128f, line.GetDetails().GetValue(Metric2.Metric208), 3);

        dialog.LoadMenu(breakfast, false);
        Field<TextBox>(dialog, "textBox1").Text = "Early breakfast";
        ((Button)dialog.AcceptButton).PerformClick();
        // After the rename, the old label no longer finds the menu, and its lines move with the
        // new label.
        Assert.Null(diary.GetItemGroups().GetByKey("Breakfast"));
        Assert.Equal(200f, diary.GetItemGroups().GetByKey("Early breakfast").GetItems().GetItem(0).GetAmount());
        dialog.Close();
    }

    [Fact]
    public void MenuDialogStaysOpenOnABadAmount()
    {
        DiaryDocument diary = NewDiary();
        FoodMenuDialog dialog = new FoodMenuDialog();
        dialog.LoadMenu(new ItemGroup(), true);
        dialog.Show();
        Field<TextBox>(dialog, "textBox1").Text = "Supper";
        DiaryColumnPage page = Field<DiaryPageHost>(dialog, "foodMapView2").GetDiaryPage();
        page.SetCurrentItem(page.GetItemAccessor().GetAt(0), true);
        page.HandleNavigationKey(Keys.Right, false, false);
        page.SetDropped(false);
        ((BorderlessTextBox)page.GetDropDownControl()).GetTextBox().Text = "5C";
        ((Button)dialog.AcceptButton).PerformClick();
        Assert.True(page.GetDropped());
        Assert.Null(diary.GetItemGroups().GetByKey("Supper"));
        dialog.Close();
    }

    [Fact]
    public void GridDeletesAndMovesEntriesToAnotherMealAndUndoesBoth()
    {
        DiaryDocument diary = NewDiary();
        FoodItem milk = AddFood(diary, "Milk", "ml", 64f);
        Form window;
        MainView2 view = ShowFoodView(out window);
        BatchSink grid = ((WorkspaceControl)view.GetControl()).GetController();
        foreach (string name in new string[] { "Milk", "More milk" })
        {
            ActivityEntry entry = new ActivityEntry();
            entry.SetDayId(milk.GetId());
            entry.SetNotes(name);
            // AddEntry puts each entry on the grid's current day, in order.
            grid.AddEntry(entry);
        }
        ElementList log = grid.GetDay().GetTransactions();
        ActivityEntry first = log.GetItem(0);
        ActivityEntry second = log.GetItem(1);

        // The asserts show that Delete removed the second entry, the one added last, and left the
        // first.
        grid.DoAction(grid, ActionId.Delete, null);
        Assert.Equal(1, log.Count());
        Assert.Same(first, log.GetItem(0));
        // Undo puts the deleted entry back at its old position.
        DiaryDocumentManager.GetReminders().DoAction(this, ActionId.Undo, null);
        Assert.Same(second, log.GetItem(1));

        grid.ClearSelection();
        foreach (ItemListControl.ListItem row in grid.GetItemAccessor())
            if (row.GetGroup() == 1 && ((ColumnPanelBase.EntryRow)row.GetData()).GetEntry() == first) grid.SetCurrentItem(row, true);
        grid.DoAction(grid, ActionId.MoveToNextCategory, null);
        // Moving to the next category takes index 0 to 1 and puts the entry after the other one in
        // the log; the grid gets a group 0 row for the new category.
        Assert.Equal(1, first.GetCategory().GetIndex());
        Assert.Same(first, log.GetItem(1));
        Assert.Contains(grid.GetItemAccessor().Cast<ItemListControl.ListItem>(), row => row.GetGroup() == 0 && ((ColumnPanelBase.EntryRow)row.GetData()).GetCategory() == first.GetCategory());
        // One undo restores both the category and the position.
        DiaryDocumentManager.GetReminders().DoAction(this, ActionId.Undo, null);
        Assert.Equal(0, first.GetCategory().GetIndex());
        Assert.Same(first, log.GetItem(0));
        window.Close();
    }
    [Fact]
    public void FoundEntryIsShownOnItsDayAndItsFoodReplaced()
    {
        DiaryDocument diary = NewDiary();
        FoodItem milk = AddFood(diary, "Milk", "ml", 64f);
        FoodItem kefir = AddFood(diary, "Kefir", "ml", 50f);
        DayRecord yesterday = diary.GetCurrentAccount().GetOrCreateEntry(DateTime.Today.AddDays(-1));
        foreach (string name in new string[] { "Milk", "Warm milk" })
        {
            ActivityEntry glass = new ActivityEntry();
            glass.SetDayId(milk.GetId());
            glass.SetNotes(name);
            glass.SetAmount(100f);
            glass.SetUnit("ml");
            glass.SetCategory((EntryCategory)diary.GetCategories()[0]);
            yesterday.GetTransactions().AddItem(glass);
        }
        Form window;
        MainView2 view = ShowFoodView(out window);
        BatchSink grid = ((WorkspaceControl)view.GetControl()).GetController();

        diary.SetDate(DateTime.Today.AddDays(-1));
        // Command 1 shows the day set on the document and makes its second entry, Warm milk, the
        // current row.
        view.RunCommand(1);
        Assert.Same(yesterday, grid.GetDay());
        ActivityEntry found = yesterday.GetTransactions().GetItem(1);
        Assert.Same(found, ((ColumnPanelBase.EntryRow)grid.GetCurrentItem().GetData()).GetEntry());

        // Replacing the food with Kefir recalculates the entry: 50 energy for 100 ml at 100 ml
        // gives 50.
        view.RunCommand(diary.GetCurrentAccount(), yesterday, found, kefir, "Kefir");
        Assert.Equal(kefir.GetId(), found.GetDayId());
        Assert.Equal(50f, found.GetDetails().GetValue(Metric2.Metric208), 3);
        DiaryDocumentManager.GetReminders().DoAction(this, ActionId.Undo, null);
        // After undo the entry still carries its note.
        Assert.Equal("Warm milk", found.GetNotes());
        window.Close();
    }
}
