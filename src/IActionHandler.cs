/// <summary>
/// Receives the actions of menu items and tool bar buttons, and tells whether each is enabled
/// and checked. The sender is the item or button; the argument is the item's tag.
/// </summary>
public interface IActionHandler
{
	void DoAction(object sender, ActionId action, object argument);
	bool IsActionEnabled(object sender, ActionId action, object argument);
	bool IsActionChecked(object sender, ActionId action, object argument);
}
