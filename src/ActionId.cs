/// <summary>
/// The actions that menus, tool bar buttons and context menus send to an IActionHandler. The
/// frame's own actions are upper case; the actions the views add are Pascal case.
/// </summary>
public enum ActionId
{
	NEW, OPEN, CLOSE, SAVE, SAVEAS, EXPORT, BACKUP, IMPORT_OLD_DB, EXPORT_OPTIONS,
	RECENT_FILES, OPEN_RECENT, EXIT, VIEWS, SELECT_USER, VIEW_USER, SWITCH_USER, NEW_USER,
	EDIT_USERS, EDIT_USER, EDIT_CURRENT_USER, SHOW_TOOLBAR, SHOW_STATUSBAR, SHOW_SHORTCUTBAR,
	FIND_NEXT, FIND_PREV, NEW_FOOD, EDIT_FOOD, MANAGE_FOOD_MENU, NEW_EXERCISE, EDIT_EXERCISE,
	MANAGE_EXERCISE_ROUTINE, HELP, ABOUT, CHART_DEMO, REGISTER,
	Print, PrintPreview, PageSetup, PrintChart, SendByMail,
	Undo, Redo, Cut, Copy, Paste, Delete, DeleteRows, SelectAll, Find, Options, Properties,
	Add, Edit, EditEntry, EditExercise, InsertRow, InsertRoutine, SaveRoutine, Calculator, SelectDate, Today,
	PreviousDay, NextDay, MoveUp, MoveDown, MoveToPreviousCategory, MoveToNextCategory,
	ExpandAll, CollapseAll, ShowTotals, ShowChart, ToggleLeftPanel, ToggleBottomPanel,
	ViewNavigateLeft, ViewNavigateBottom, ZoomIn, ZoomOut, ZoomReset, FoodListUse, FoodListEdit
}
