/// <summary>
/// Tool bar button that sends its action and tag to a handler; AppToolBar forwards the click.
/// An inverted button shows as pushed while its action is not checked.
/// </summary>
public sealed class ActionToolBarButton : System.Windows.Forms.ToolBarButton
{
	private ActionId action;
	private IActionHandler handler;
	private bool inverted;
	public ActionToolBarButton(ActionId action, IActionHandler handler, bool inverted)
	{
		this.action = action;
		this.handler = handler;
		this.inverted = inverted;
	}
	public ActionId GetActionId()
	{
		return action;
	}
	public IActionHandler GetHandler()
	{
		return handler;
	}
	public bool IsInverted()
	{
		return inverted;
	}
}
