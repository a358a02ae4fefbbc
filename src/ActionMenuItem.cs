/*
 * A menu item that hands its action and argument to a handler. A click runs the action when the
 * handler allows it. Opening its submenu also refreshes each action child's enabled and checked
 * marks from that child's own handler.
 */
using System;

public sealed class ActionMenuItem : System.Windows.Forms.MenuItem
{
	private ActionId action;
	private object argument;
	private IActionHandler handler;
	public ActionMenuItem(ActionId action,IActionHandler handler,object argument)
	{
		this.action=action;
		this.handler=handler;
		this.argument=argument;
	}
	public ActionId GetAction()
	{
		return action;
	}
	public void SetAction(ActionId value)
	{
		action=value;
	}
	public object GetArgument()
	{
		return argument;
	}
	public void SetArgument(object value)
	{
		argument=value;
	}
	public IActionHandler GetHandler()
	{
		return handler;
	}
	public void SetHandler(IActionHandler value)
	{
		handler=value;
	}
	protected override void OnClick(System.EventArgs e)
	{
		// The handler is asked at click time, so the outcome does not depend on the item's Enabled
		// flag.
		if(handler.IsActionEnabled(this,action,argument)) handler.DoAction(this,action,argument);
	}
	protected override void OnPopup(System.EventArgs e)
	{
		if (handler.IsActionEnabled(this, action, argument)) handler.DoAction(this, action, argument);
		// Children that are not ActionMenuItem keep their state.
		foreach (System.Windows.Forms.MenuItem menuItem in this.MenuItems)
		{
			if (menuItem is ActionMenuItem)
			{
				ActionMenuItem child = (ActionMenuItem)menuItem;
				child.Enabled = child.GetHandler().IsActionEnabled(child, child.GetAction(), child.GetArgument());
				child.Checked = child.GetHandler().IsActionChecked(child, child.GetAction(), child.GetArgument());
			}
		}
	}
}
