/*
 * Checks three pieces of form and menu behaviour without a running application. A dialog's OK
 * button closes the form unless an OK handler was registered. A unit combo box picks an item from
 * a typed letter and takes a digit as its text. A context menu's popup asks each item's handler
 * whether the item is checked.
 */
using System.Windows.Forms;
using Xunit;

public class FrameActionTests
{
    [Fact]
    public void DialogOkClosesWithOkUnlessAHandlerTakesIt()
    {
        HelpEnabledForm plain = new HelpEnabledForm();
        HelpEnabledForm handled = new HelpEnabledForm();
        int clicks = 0;
        handled.AddOkClickedHandler(delegate { clicks++; });
        // Both forms are shown first because Button.PerformClick raises Click only when the button
        // can be selected, and that needs a visible form.
        plain.Show();
        handled.Show();

        ((Button)plain.AcceptButton).PerformClick();
        ((Button)handled.AcceptButton).PerformClick();

        Assert.Equal(DialogResult.OK, plain.DialogResult);
        Assert.Equal(1, clicks);
        Assert.Equal(DialogResult.None, handled.DialogResult);
        Assert.False(handled.GetDeleteButton().Visible);
        plain.Close();
        handled.Close();
    }

    [Fact]
    public void TheUnitComboSelectsByTheTypedLetterAndTakesDigitsAsTheAmount()
    {
        ComboBoxEditor units = new ComboBoxEditor();
        // Typed while the list is still empty, so there is no item for the letter to select.
        units.TypeCharacter('k');
        units.AddItem("kg", "kg");
        units.AddItem("lb", "lb");

        // An upper-case L still picks "lb", so the letter match ignores case; the digit then
        // becomes the text and the selection stays.
        units.TypeCharacter('L');
        units.TypeCharacter('7');

        Assert.Equal("lb", units.GetSelectedValue());
        Assert.Equal("7", units.Text);
    }

    [Fact]
    public void AContextMenuMarksTheCheckedAction()
    {
        ActionContextMenu menu = new ActionContextMenu();
        ActionMenuItem views = new ActionMenuItem(ActionId.VIEWS, new CheckedViews(), "food");
        menu.MenuItems.Add(views);

        // OnPopup is protected, so it is invoked by reflection; the call is virtual, so
        // ActionContextMenu's handling runs and hands the item's "food" argument to CheckedViews.
        typeof(ContextMenu).GetMethod("OnPopup", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(menu, new object[] { System.EventArgs.Empty });

        Assert.True(views.Checked);
    }

    class CheckedViews : IActionHandler
    {
        public void DoAction(object sender, ActionId action, object argument) { }
        public bool IsActionEnabled(object sender, ActionId action, object argument) { return true; }
        public bool IsActionChecked(object sender, ActionId action, object argument) { return (string)argument == "food"; }
    }
}
