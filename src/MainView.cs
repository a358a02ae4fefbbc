/*
 * Provides the main diary view, which hosts a MainDiaryView control in the fields inherited from
 * DiaryView and supplies a menu, a toolbar and an info panel to the main frame. Each call to
 * Activate refreshes the view and then installs a newly built menu and toolbar. RefreshView loads
 * the current account's record for the current date into the diary model, creating it through
 * GetOrCreateEntry if needed, and writes the formatted date into the info panel. The last three
 * public methods forward directly to the diary model.
 */
using System;
using System.Windows.Forms;

public sealed class MainView : DiaryView {

	private		MainDiaryView	diaryView;
	/// <summary>
	/// Shown beside the menu and toolbar; it is also the target of the day-stepping and zoom
	/// commands.
	/// </summary>
	private		dh				infoPanel;

	public MainView() {

		diaryView = new MainDiaryView();

		label = Resources2.ResolveString(475924441);
		control = diaryView;
		helpKeyword = Resources2.ResolveString(475927922);
		shortcut = Shortcut.CtrlF3;
		icon = DiaryDocumentManager.LoadImage(Resources2.ResolveString(475924466));

		infoPanel = new dh();

		// Columns are built once here, before RefreshView sets any session.
		diaryView.GetDiaryModel().BuildColumns();

		// A closing notification from the document manager triggers a refresh of this view.
		DiaryDocumentManager.AddClosingHandler(new ActionHandler(OnDataRefreshed));
	}

	public void OnDataRefreshed() {

		RefreshView();
	}

	public override void Activate() {

		// Refreshing first makes sure the model and header text are current before the panels
		// appear. If the control is not yet visible, RefreshView does nothing.
		RefreshView();
		DiaryDocumentManager.GetMainFrame().SetPanels(CreateMainMenu(),CreateToolBar(),infoPanel);
	}

	public override void Deactivate() {

		diaryView.GetDiaryModel().ToggleDropDown();
	}

	public override void RefreshView() {

		// A hidden view is not updated; it catches up on the next Activate or refresh made while
		// it is visible.
		if (control.Visible) {

			DateTime date = DiaryDocumentManager.GetActiveDocument().GetCurrentDate();
			Account planie = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
			DayRecord info = planie.GetOrCreateEntry(date);

			diaryView.GetDiaryModel().SetSession(planie, info);
			// After a session change, the current item is reset to index 0 of the item accessor.
			diaryView.GetDiaryModel().SetCurrentItem(diaryView.GetDiaryModel().GetItemAccessor().GetAt(0), true);
			// The header date format comes from the user profile rather than from a resource
			// string.
			infoPanel.Text = string.Format(DiaryDocumentManager.GetProfile().GetString(ChangeKind.HeaderDateFormat), date);
			infoPanel.RefreshLayout();
			diaryView.RefreshView();
		}

	}

	private MainMenu CreateMainMenu() {

	MainMenu mainMenu = new MainMenu();
	FolderItem	model  = diaryView.GetDiaryModel();
	MenuItem menuItem;

		// Each top-level popup uses MenuMerge.MergeItems, so when it is merged into the frame's
		// menu its items join those of the frame popup with the same MergeOrder (0, 5 and 10
		// here).
		menuItem = new PopupMenuItem(Resources2.ResolveString(475928223));
		menuItem.MergeOrder = 0;
		menuItem.MergeType = MenuMerge.MergeItems;
		mainMenu.MenuItems.Add(menuItem);

		// Separators carry their own MergeOrder so they keep their place when items from another
		// menu are merged in.
		MenuItem fileSeparator = new MenuItem(Resources2.ResolveString(475928203));
		fileSeparator.MergeOrder = 90;
		menuItem.MenuItems.Add(fileSeparator);

		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Print, DiaryDocumentManager.GetMainFrame()));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.PrintPreview, DiaryDocumentManager.GetMainFrame()));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.PageSetup, DiaryDocumentManager.GetMainFrame()));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SendByMail, DiaryDocumentManager.GetMainFrame()));

		menuItem = new PopupMenuItem(Resources2.ResolveString(475926231));
		menuItem.MergeOrder = 5;
		menuItem.MergeType = MenuMerge.MergeItems;
		mainMenu.MenuItems.Add(menuItem);

		MenuItem editSeparator = new MenuItem(Resources2.ResolveString(475928203));
		editSeparator.MergeOrder = 50;
		menuItem.MenuItems.Add(editSeparator);

		// The numbers 51 to 53, and 151 to 154 further down, continue from the separator merge
		// orders of 50 and 150.
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Cut, model, 51));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Copy, model, 52));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Paste, model, 53));

		MenuItem entrySeparator = new MenuItem(Resources2.ResolveString(475928203));
		entrySeparator.MergeOrder = 150;
		menuItem.MenuItems.Add(entrySeparator);

		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.InsertRow, model, 151));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.InsertRoutine, model, 152));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.EditEntry, model, 153));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.EditExercise, model, 154));

		// Adding a string creates a plain MenuItem with the default MergeOrder of 0.
		menuItem.MenuItems.Add(Resources2.ResolveString(475928203));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.DeleteRows, model));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.MoveUp, model));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.MoveDown, model));
		menuItem.MenuItems.Add(new MenuItem(Resources2.ResolveString(475928203)));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SelectAll, model, 156));

		menuItem = new PopupMenuItem(Resources2.ResolveString(475928243));
		menuItem.MergeOrder = 10;
		menuItem.MergeType = MenuMerge.MergeItems;
		mainMenu.MenuItems.Add(menuItem);

		MenuItem viewSeparator = new MenuItem(Resources2.ResolveString(475928203));
		viewSeparator.MergeOrder = 99;
		menuItem.MenuItems.Add(viewSeparator);

		// Day-stepping and zoom commands are bound to infoPanel rather than to the diary model.
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.PreviousDay, infoPanel));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.NextDay, infoPanel));
		menuItem.MenuItems.Add(Resources2.ResolveString(475928203));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.ZoomReset, infoPanel));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.ZoomIn, infoPanel));
		menuItem.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.ZoomOut, infoPanel));

		return mainMenu;
	}

	private ToolBar CreateToolBar() {

	AppToolBar toolBar = new AppToolBar();
	FolderItem model = diaryView.GetDiaryModel();

		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Print, DiaryDocumentManager.GetMainFrame()));
		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Cut, model));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Copy, model));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Paste, model));
		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Find, DiaryDocumentManager.GetMainFrame()));
		// Undo and Redo target the object returned by DiaryDocumentManager.GetReminders, not the
		// main frame or the model.
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Undo, DiaryDocumentManager.GetReminders()));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Redo, DiaryDocumentManager.GetReminders()));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.SelectDate, DiaryDocumentManager.GetMainFrame()));
		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.Options, DiaryDocumentManager.GetMainFrame()));
		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.PreviousDay, infoPanel));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.NextDay, infoPanel));
		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.InsertRow, model));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.InsertRoutine, model));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.EditEntry, model));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.EditExercise, model));
		toolBar.Buttons.Add(MenuFactory.CreateSeparator());
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.DeleteRows, model));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.MoveUp, model));
		toolBar.Buttons.Add(MenuFactory.CreateToolBarButton(ActionId.MoveDown, model));

		return toolBar;
	}

	public void SelectRow(int i) {
		diaryView.GetDiaryModel().FocusMatchingLine(i);
	}

	/// <summary>
	/// Passes all five arguments unchanged to the diary model's PostUndoableEdit.
	/// </summary>
	public void ShowSeries(Account a, DayRecord b, CellFormat c, Serving d, string e) {
		diaryView.GetDiaryModel().PostUndoableEdit(a, b, c, d, e);
	}

	public void RunDefaultAction() {
		// Runs the Find action on the diary model, with this view as the source and no argument.
		diaryView.GetDiaryModel().DoAction(this, ActionId.Find, null);
	}

}
