/*
 * A plain-text menu item whose submenu, when opened, refreshes each ActionMenuItem child's Enabled
 * and Checked state from that child's handler; unlike ActionMenuItem, it runs no action itself.
 */
using System;

public sealed class PopupMenuItem : System.Windows.Forms.MenuItem
{
	public PopupMenuItem(string text) : base(text) {}
	protected override void OnPopup(System.EventArgs e)
	{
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
