/*
 * Registers the measurement page as a DiaryView by setting its label, panel, help keyword,
 * shortcut and icon. On activation it refreshes the page and installs its own menu, toolbar and
 * date header in the main frame. RefreshView loads the active document's current day into the
 * entry grid, creating the day if needed. It then selects the first row, updates the header text
 * and redraws the chart. The closing handler registered in the constructor also triggers
 * RefreshView.
 */
using System;
using System.Windows.Forms;

public sealed class DiaryModule : DiaryView
{
	DiaryContainerPanel _panel;
	dh _header;

	public DiaryModule()
	{
		_panel = new DiaryContainerPanel();
		label = Resources2.ResolveString(475922933);
		control = _panel;
		helpKeyword = Resources2.ResolveString(475922835);
		shortcut = Shortcut.CtrlF4;
		icon = DiaryDocumentManager.LoadImage(Resources2.ResolveString(475922845));
		_header = new dh();
		DiaryDocumentManager.AddClosingHandler(new ActionHandler(OnRefreshRequested));
	}

	public void OnRefreshRequested()
	{
		RefreshView();
	}

	public override void Activate()
	{
		RefreshView();
		// The view is refreshed before the panels are installed, so the header already holds the
		// current date text when it is handed over.
		DiaryDocumentManager.GetMainFrame().SetPanels(BuildMenu(), BuildToolBar(), _header);
	}

	public override void Deactivate()
	{
		_panel.GetEntryView().ToggleDropDown();
	}

	public override void RefreshView()
	{
		// A hidden panel is left as it is.
		if (control.Visible)
		{
			DateTime date = DiaryDocumentManager.GetActiveDocument().GetCurrentDate();
			Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
			// GetOrCreateEntry makes sure a day record exists, so the grid has one to edit even
			// for a date with no entries.
			DayRecord day = account.GetOrCreateEntry(date);

			_panel.GetEntryView().LoadDay(account, day);
			// Selecting the first row needs at least one definition in the registry. The chart is
			// refreshed last because RefreshChart reads the grid's current row.
			_panel.GetEntryView().SetCurrentItem(_panel.GetEntryView().GetItemAccessor().GetAt(0), true);

			_header.Text = string.Format(DiaryDocumentManager.GetProfile().GetString(ChangeKind.HeaderDateFormat), date);
			((BorderedControl) _header).RefreshLayout();
			_panel.RefreshChart();
		}
	}

	/// <summary>
	/// Both popups use MergeType MergeItems, with MergeOrder 0 and 10, so their items can merge
	/// into the main frame's menus; each separator's own MergeOrder, 90 or 99, decides where it
	/// falls among the merged items.
	/// </summary>
	private MainMenu BuildMenu()
	{
		MainMenu menu = new MainMenu();

		MenuItem item = new PopupMenuItem(Resources2.ResolveString(475928223));
		item.MergeOrder = 0;
		item.MergeType = MenuMerge.MergeItems;
		menu.MenuItems.Add(item);

		MenuItem separator = new MenuItem(Resources2.ResolveString(475928203));
		separator.MergeOrder = 90;
		item.MenuItems.Add(separator);
		item.MenuItems.Add((MenuItem) MenuFactory.CreateMenuItem(ActionId.Print, (IActionHandler) DiaryDocumentManager.GetMainFrame()));
		item.MenuItems.Add((MenuItem) MenuFactory.CreateMenuItem(ActionId.PrintPreview, (IActionHandler) DiaryDocumentManager.GetMainFrame()));
		item.MenuItems.Add((MenuItem) MenuFactory.CreateMenuItem(ActionId.PageSetup, (IActionHandler) DiaryDocumentManager.GetMainFrame()));
		item.MenuItems.Add((MenuItem) MenuFactory.CreateMenuItem(ActionId.SendByMail, (IActionHandler) DiaryDocumentManager.GetMainFrame()));

		item = new PopupMenuItem(Resources2.ResolveString(475928243));
		item.MergeOrder = 10;
		item.MergeType = MenuMerge.MergeItems;
		menu.MenuItems.Add(item);

		separator = new MenuItem(Resources2.ResolveString(475928203));
		separator.MergeOrder = 99;
		item.MenuItems.Add(separator);
		// ShowChart is routed to the panel, which answers it, and the day navigation items are
		// routed to the header.
		item.MenuItems.Add((MenuItem) MenuFactory.CreateMenuItem(ActionId.ShowChart, _panel));
		item.MenuItems.Add(Resources2.ResolveString(475928203));
		item.MenuItems.Add((MenuItem) MenuFactory.CreateMenuItem(ActionId.Today, (IActionHandler) _header));
		item.MenuItems.Add((MenuItem) MenuFactory.CreateMenuItem(ActionId.PreviousDay, (IActionHandler) _header));
		item.MenuItems.Add((MenuItem) MenuFactory.CreateMenuItem(ActionId.NextDay, (IActionHandler) _header));

		return menu;
	}

	/// <summary>
	/// Print, find, date selection and options go to the main frame, undo and redo go to the object
	/// from GetReminders that also executes the entry commands, and the chart toggle goes to the
	/// panel, as in the menu.
	/// </summary>
	private ToolBar BuildToolBar()
	{
		AppToolBar toolBar = new AppToolBar();
		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		toolBar.Buttons.Add((ToolBarButton) MenuFactory.CreateToolBarButton(ActionId.Print, (IActionHandler) DiaryDocumentManager.GetMainFrame()));
		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		toolBar.Buttons.Add((ToolBarButton) MenuFactory.CreateToolBarButton(ActionId.Find, (IActionHandler) DiaryDocumentManager.GetMainFrame()));
		toolBar.Buttons.Add((ToolBarButton) MenuFactory.CreateToolBarButton(ActionId.Undo, (IActionHandler) DiaryDocumentManager.GetReminders()));
		toolBar.Buttons.Add((ToolBarButton) MenuFactory.CreateToolBarButton(ActionId.Redo, (IActionHandler) DiaryDocumentManager.GetReminders()));
		toolBar.Buttons.Add((ToolBarButton) MenuFactory.CreateToolBarButton(ActionId.SelectDate, (IActionHandler) DiaryDocumentManager.GetMainFrame()));
		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		toolBar.Buttons.Add((ToolBarButton) MenuFactory.CreateToolBarButton(ActionId.Options, (IActionHandler) DiaryDocumentManager.GetMainFrame()));
		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		toolBar.Buttons.Add((ToolBarButton) MenuFactory.CreateToolBarButton(ActionId.ShowChart, _panel));
		return toolBar;
	}
}
