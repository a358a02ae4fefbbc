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

    static void Press(Control control, Keys key)
    {
        MethodInfo down = control.GetType().GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
        down.Invoke(control, new object[] { new KeyEventArgs(key) });
    }

    [Fact]
    public void MeasurementsAreEnteredChangedAndCleared()
    {
        Account ann = NewDiary();
        DailyEntryView view = new EntryPanelHost().GetEntryView();
        DayRecord day = ann.GetOrCreateEntry(Day1);
        view.LoadDay(ann, day);
        string kg = Amount.Kilograms.GetDisplayName(), cm = Amount.Centimeters.GetDisplayName(), inch = Amount.Inches.GetDisplayName();

        EnterValue(view, Definition.Preset01, "62.5", kg);
        EnterValue(view, Definition.Preset05, "80", cm);
        Assert.Equal(62.5f, day.GetBalances().GetAllocation(Definition.Preset01).GetValue());
        Assert.Equal(kg, day.GetBalances().GetAllocation(Definition.Preset01).GetUnitName());
        Assert.Equal(80f, day.GetBalances().GetAllocation(Definition.Preset05).GetValue());

        EnterValue(view, Definition.Preset05, "31.5", inch);
        Assert.Equal(inch, day.GetBalances().GetAllocation(Definition.Preset05).GetUnitName());
        Press(view, Keys.Delete);
        Assert.Null(day.GetBalances().GetAllocation(Definition.Preset05));
        DiaryDocumentManager.GetReminders().DoAction(this, ActionId.Undo, null);
        Assert.Equal(31.5f, day.GetBalances().GetAllocation(Definition.Preset05).GetValue());
    }
}
