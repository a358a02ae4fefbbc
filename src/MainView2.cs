/*
 * Shows the current account's entries for the current day in a workspace grid and links that
 * grid's commands to the main frame. The constructor fills the base view fields and registers a
 * handler that reloads the view. Activate also reloads, then installs a newly built menu, toolbar
 * and _mainTableInfo into the main frame. RefreshView takes the date and account from the active
 * document and loads the matching day record into the grid controller. Edit, move and tree actions
 * go to the grid controller, print and frame actions to the main frame, panel toggles to the
 * workspace control, and zoom to _mainTableInfo.
 */
using System;
using System.Windows.Forms;

public sealed class MainView2 : DiaryView
{
	private WorkspaceControl _collectionPanel;
	private dh _mainTableInfo;
	

	public MainView2()
	{
		_collectionPanel = new WorkspaceControl();
		label = Resources2.ResolveString(475923385);
		control = _collectionPanel;
		helpKeyword = Resources2.ResolveString(475923374);
		shortcut = Shortcut.CtrlF2;
		icon = DiaryDocumentManager.LoadImage(Resources2.ResolveString(475923034));
		_mainTableInfo = new dh();
		// Columns are built once here, before any day is loaded by RefreshView.
		_collectionPanel.GetController().BuildColumns();
		// The handler only calls RefreshView, so the grid reloads whenever the manager invokes its
		// closing handlers.
		DiaryDocumentManager.AddClosingHandler(new ActionHandler(HandleDateChanged));
	}

	public void HandleDateChanged()
	{
		RefreshView();
	}

	public override void Activate()
	{
		RefreshView();
		DiaryDocumentManager.GetMainFrame().SetPanels(MakeMenu(), MakeToolBar(), _mainTableInfo);
	}

	public override void Deactivate()
	{
		// Closes any open drop-down in the grid so that none stays open while the view is
		// inactive.
		_collectionPanel.GetController().HideDropDown();
	}

	public override void RefreshView()
	{
		// Does nothing while the control is hidden, so loading waits for a later call, such as the
		// one in Activate.
		if (control.Visible)
		{
			System.DateTime d = DiaryDocumentManager.GetActiveDocument().GetCurrentDate();
			Account ct = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
			DayRecord cs = ct.GetOrCreateEntry(d);
			_collectionPanel.GetController().LoadDay(ct, cs);
			_collectionPanel.GetController().SetCurrentItem(_collectionPanel.GetController().GetItemAccessor().GetAt(0), true);
			// The profile string is passed to string.Format with d as its only argument, so the
			// date appears only where that string uses placeholder {0}.
			_mainTableInfo.Text = string.Format(DiaryDocumentManager.GetProfile().GetString(ChangeKind.HeaderDateFormat), d);
			_mainTableInfo.RefreshLayout();
			// The panels around the grid are refreshed last, after the controller already holds
			// the new day.
			_collectionPanel.RefreshContent();
		}
	}
    
	/// <summary>
	/// Builds three popups with MergeType.MergeItems and MergeOrder 0, 5 and 10. This lets Windows
	/// Forms merge each one with a menu of the same MergeOrder when menus are merged. Inside a
	/// popup, the numbers passed to CreateMenuItem continue from the MergeOrder of the item just
	/// before them: 50 then 51 to 54, and 150 then 151 to 154.
	/// </summary>
	private MainMenu MakeMenu()
	{
		BatchSink panel = _collectionPanel.GetController();
		
		MainMenu menu = new MainMenu();
		MenuItem mi;
		MenuItem mis;
		
		mi = new PopupMenuItem(Resources2.ResolveString(475928223));
		mi.MergeOrder = 0;
		mi.MergeType = MenuMerge.MergeItems;
		menu.MenuItems.Add(mi);
		
		mis = new MenuItem(Resources2.ResolveString(475928203));
		mis.MergeOrder = 90;
		mi.MenuItems.Add(mis);
		
		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Print, DiaryDocumentManager.GetMainFrame()));

		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.PrintPreview, DiaryDocumentManager.GetMainFrame()));
		
		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.PageSetup, DiaryDocumentManager.GetMainFrame()));

		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SendByMail, DiaryDocumentManager.GetMainFrame()));
		
		mi = new PopupMenuItem(Resources2.ResolveString(475926231));
		mi.MergeOrder = 5;
		mi.MergeType = MenuMerge.MergeItems;
		menu.MenuItems.Add(mi);
		
		mis = new MenuItem(Resources2.ResolveString(475928203));
		mis.MergeOrder = 50;
		mi.MenuItems.Add(mis);

		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Cut, panel, 51));
		
		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Copy, panel, 52));
		
		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Paste, panel, 53));

		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Delete, panel, 54));
		
		mis = new MenuItem(Resources2.ResolveString(475928203));
		mis.MergeOrder = 150;
		mi.MenuItems.Add(mis);
		
		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.MoveUp, panel, 151));
		
		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.MoveDown, panel, 152));
		
		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.MoveToPreviousCategory, panel, 153));

		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.MoveToNextCategory, panel, 154));

		mi.MenuItems.Add(Resources2.ResolveString(475928203));
		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.ExpandAll, panel));
		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.CollapseAll, panel));
		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.ShowTotals, panel));

		mi.MenuItems.Add(new MenuItem(Resources2.ResolveString(475928203)));
		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SelectAll, panel, 156));
		
		mi = new PopupMenuItem(Resources2.ResolveString(475928243));
		mi.MergeOrder = 10;
		mi.MergeType = MenuMerge.MergeItems;
		menu.MenuItems.Add(mi);
		
		mis = new MenuItem(Resources2.ResolveString(475928203));
		mis.MergeOrder = 99;
		mi.MenuItems.Add(mis);
		
		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.ToggleLeftPanel, _collectionPanel));

		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.ToggleBottomPanel, _collectionPanel));

		mi.MenuItems.Add(Resources2.ResolveString(475928203));
		
		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.ZoomIn, _mainTableInfo));

		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.ZoomOut, _mainTableInfo));

		mi.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.ZoomReset, _mainTableInfo));
		
		return menu;
	}

	/// <summary>
	/// Built fresh on each Activate, like the menu. Undo and Redo target the manager's reminders
	/// object, not the grid.
	/// </summary>
	private ToolBar MakeToolBar()
	{
		AppToolBar toolBar = new AppToolBar();
		BatchSink panel = _collectionPanel.GetController();

		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Print, DiaryDocumentManager.GetMainFrame()));

		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Cut, panel));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Copy, panel));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Paste, panel));

		toolBar.Buttons.Add(MenuFactory.CreateSeparator());

		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Find, DiaryDocumentManager.GetMainFrame()));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Undo, DiaryDocumentManager.GetReminders()));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Redo, DiaryDocumentManager.GetReminders()));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.SelectDate, DiaryDocumentManager.GetMainFrame()));

		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Options, DiaryDocumentManager.GetMainFrame()));

		toolBar.Buttons.Add(MenuFactory.CreateSeparator());

		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.ToggleLeftPanel, _collectionPanel));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.ToggleBottomPanel, _collectionPanel));
		
		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.MoveUp, panel));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.MoveDown, panel));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.MoveToPreviousCategory, panel));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.MoveToNextCategory, panel));
		
		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.ExpandAll, panel));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.CollapseAll, panel));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.ShowTotals, panel));
		
		return toolBar;
	}
    
	/// <summary>
	/// Makes entry i current through the grid controller.
	/// </summary>
	public void RunCommand(int i)
	{
		_collectionPanel.GetController().SelectEntry(i);
	}
	
	public void RunCommand(Account food, DayRecord amount, ActivityEntry mealPlan, FoodItem meal, string unit)
	{
		_collectionPanel.GetController().ReplaceFood(food, amount, mealPlan, meal, unit);
	}
	
	public void RunRefreshAction()
	{
		// Sends the Find action to the controller with this view as sender and no argument.
		_collectionPanel.GetController().DoAction(this, ActionId.Find, null);
	}
}
