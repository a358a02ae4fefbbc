/*
 * Shows and edits the note of the current account and date in a multiline EditTextBox. It also
 * supplies the menu, tool bar and header panel that the main frame shows while this view is
 * active. RefreshView rebinds the text box to the day's record whenever the view is activated or
 * DiaryDocumentManager runs its closing handlers. Find, selection and replacement requests are
 * passed straight to the text box.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// The day's note: the view around EditTextBox, whose edits go through the undoable note
/// commands. MainFrame opens its find tab and goes to and replaces the hits of ReplaceDialog here.
/// </summary>
public sealed class TextView : DiaryView
{
	EditTextBox _textBox;
	dh _header;

	public TextView()
	{
		_textBox = new EditTextBox();
		_textBox.Multiline = true;
		// Tab is typed into the note instead of moving focus.
		_textBox.AcceptsTab = true;
		_textBox.ScrollBars = ScrollBars.Vertical;
		label = "Note";
		control = _textBox;
		_header = new dh();
		// RefreshView also runs whenever DiaryDocumentManager calls its closing handlers, not only
		// on Activate.
		DiaryDocumentManager.AddClosingHandler(new ActionHandler(RefreshView));
	}

	public override void Activate()
	{
		// Refreshing first makes the header text and the note current before the frame shows the
		// panels. The menu and tool bar are built anew on each activation.
		RefreshView();
		DiaryDocumentManager.GetMainFrame().SetPanels(BuildMenu(), BuildToolBar(), _header);
	}

	public override void RefreshView()
	{
		DateTime date = DiaryDocumentManager.GetActiveDocument().GetCurrentDate();
		Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
		// The record comes from account.GetOrCreateEntry(date), and SetRecord binds it before
		// ReloadText. The reload therefore works on this day's record, not the one shown before.
		_textBox.SetRecord(account, account.GetOrCreateEntry(date));
		_textBox.ReloadText();
		// The profile's format string receives the date as argument {0}.
		_header.Text = string.Format(DiaryDocumentManager.GetProfile().GetString(ChangeKind.HeaderDateFormat), date);
		((BorderedControl) _header).RefreshLayout();
	}

	public void ShowFind()
	{
		_textBox.DoAction(this, ActionId.Find, null);
	}

	public void SelectText(int start, int length)
	{
		_textBox.SelectRange(start, length);
	}

	public void ReplaceText(Account account, DayRecord day, int start, int length, string text)
	{
		// Takes the hit's account and day rather than the shown ones, and passes them unchanged to
		// EditTextBox.ReplaceText.
		_textBox.ReplaceText(account, day, start, length, text);
	}

	private MainMenu BuildMenu()
	{
		MainMenu menu = new MainMenu();
		MenuItem item = new PopupMenuItem(Resources2.ResolveString(475928223));
		// MergeItems with MergeOrder 0 here and 5 below makes these popups join the main frame's
		// menus of the same order instead of adding new top-level menus. The separator's
		// MergeOrder 90 places it among the merged items by that order.
		item.MergeOrder = 0;
		item.MergeType = MenuMerge.MergeItems;
		menu.MenuItems.Add(item);
		MenuItem separator = new MenuItem(Resources2.ResolveString(475928203));
		separator.MergeOrder = 90;
		item.MenuItems.Add(separator);
		// Print, print preview and mail are handled by the main frame, while the edit commands
		// below are handled by the text box.
		item.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Print, (IActionHandler) DiaryDocumentManager.GetMainFrame()));
		item.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.PrintPreview, (IActionHandler) DiaryDocumentManager.GetMainFrame()));
		item.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SendByMail, (IActionHandler) DiaryDocumentManager.GetMainFrame()));

		item = new PopupMenuItem(Resources2.ResolveString(475926231));
		item.MergeOrder = 5;
		item.MergeType = MenuMerge.MergeItems;
		menu.MenuItems.Add(item);
		item.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Cut, _textBox, 51));
		item.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Copy, _textBox, 52));
		item.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Paste, _textBox, 53));
		item.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SelectAll, _textBox, 54));
		return menu;
	}

	private ToolBar BuildToolBar()
	{
		AppToolBar toolBar = new AppToolBar();
		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Print, (IActionHandler) DiaryDocumentManager.GetMainFrame()));
		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		// Undo and Redo are bound to the object returned by DiaryDocumentManager.GetReminders, not
		// to the text box.
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Undo, DiaryDocumentManager.GetReminders()));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Redo, DiaryDocumentManager.GetReminders()));
		return toolBar;
	}
}
