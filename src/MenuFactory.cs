/*
 * Maps every ActionId to a menu label and a tool bar image index. The static constructor fills two
 * Hashtables once, before any factory method runs, and the Create methods only read them. Menu
 * labels keep their & mnemonics. The tool bar strips the & for tool tips and for button text. An
 * id without an entry falls back to its enum name and to no image, so adding an action needs no
 * entry to work. Some menu items get a placeholder child so their submenus can be filled when they
 * open.
 */
using System.Collections;
using System.Windows.Forms;

/// <summary>
/// Builds the menu items and tool bar buttons of every action, with the label and the image
/// index (in the main frame's image list) that each action has.
/// </summary>
public sealed class MenuFactory
{
	/// <summary>
	/// Both tables are keyed by the boxed ActionId; images holds boxed ints.
	/// </summary>
	private static Hashtable labels = new Hashtable();
	private static Hashtable images = new Hashtable();

	static MenuFactory()
	{
		// The number is the image index, and -1 means no image. A second Set for the same id would
		// replace the first.
		Set(ActionId.NEW, "&New", 0);
		Set(ActionId.OPEN, "&Open...", 1);
		Set(ActionId.CLOSE, "&Close", -1);
		Set(ActionId.SAVE, "&Save", 2);
		Set(ActionId.SAVEAS, "Save &As...", -1);
		Set(ActionId.EXPORT, "&Export...", -1);
		Set(ActionId.BACKUP, "&Backup...", -1);
		Set(ActionId.IMPORT_OLD_DB, "&Import Old Database...", -1);
		Set(ActionId.EXPORT_OPTIONS, "Export O&ptions...", -1);
		// RECENT_FILES, VIEW_USER, SWITCH_USER and EDIT_USERS get a placeholder child in
		// CreateMenuItem.
		Set(ActionId.RECENT_FILES, "&Recent Files", -1);
		Set(ActionId.OPEN_RECENT, "Open Recent", -1);
		Set(ActionId.EXIT, "E&xit", -1);
		Set(ActionId.VIEWS, "Views", 11);
		Set(ActionId.SELECT_USER, "Select Person", -1);
		Set(ActionId.VIEW_USER, "&Persons", -1);
		Set(ActionId.SWITCH_USER, "&Switch Person", -1);
		Set(ActionId.NEW_USER, "&New Person...", -1);
		Set(ActionId.EDIT_USERS, "&Edit Person", -1);
		Set(ActionId.EDIT_USER, "Edit Person...", -1);
		Set(ActionId.EDIT_CURRENT_USER, "Edit Current Person...", 3);
		Set(ActionId.SHOW_TOOLBAR, "&Tool Bar", -1);
		Set(ActionId.SHOW_STATUSBAR, "&Status Bar", -1);
		Set(ActionId.SHOW_SHORTCUTBAR, "S&hortcut Bar", 13);
		Set(ActionId.FIND_NEXT, "Find &Next", -1);
		Set(ActionId.FIND_PREV, "Find &Previous", 6);
		Set(ActionId.NEW_FOOD, "&New Food...", 8);
		Set(ActionId.EDIT_FOOD, "&Edit Food...", -1);
		Set(ActionId.MANAGE_FOOD_MENU, "&Menus...", 9);
		Set(ActionId.NEW_EXERCISE, "&New Exercise...", 10);
		Set(ActionId.EDIT_EXERCISE, "&Edit Exercise...", -1);
		Set(ActionId.MANAGE_EXERCISE_ROUTINE, "&Routines...", -1);
		Set(ActionId.HELP, "&Help", -1);
		Set(ActionId.ABOUT, "&About...", -1);
		Set(ActionId.CHART_DEMO, "Charts...", -1);
		Set(ActionId.REGISTER, "Register...", -1);
		Set(ActionId.Print, "&Print...", -1);
		Set(ActionId.PrintPreview, "Print Pre&view", -1);
		Set(ActionId.PageSetup, "Page Set&up...", -1);
		Set(ActionId.PrintChart, "Print Chart", -1);
		Set(ActionId.SendByMail, "Send by E-mail...", -1);
		Set(ActionId.Undo, "&Undo", -1);
		Set(ActionId.Redo, "&Redo", -1);
		Set(ActionId.Cut, "Cu&t", -1);
		Set(ActionId.Copy, "&Copy", -1);
		Set(ActionId.Paste, "&Paste", -1);
		Set(ActionId.Delete, "&Delete", 16);
		Set(ActionId.DeleteRows, "Delete Rows", -1);
		Set(ActionId.SelectAll, "Select &All", -1);
		Set(ActionId.Find, "&Find...", 5);
		Set(ActionId.Options, "&Options...", 12);
		Set(ActionId.Properties, "P&roperties", -1);
		Set(ActionId.Add, "&Add", -1);
		Set(ActionId.Edit, "&Edit", -1);
		Set(ActionId.EditEntry, "Edit Entry...", -1);
		Set(ActionId.EditExercise, "Edit Exercise...", -1);
		Set(ActionId.InsertRow, "Insert Row", -1);
		Set(ActionId.InsertRoutine, "Insert Routine", -1);
		Set(ActionId.SaveRoutine, "Save as Routine...", -1);
		Set(ActionId.Calculator, "Calculator...", -1);
		Set(ActionId.SelectDate, "Select Date...", -1);
		Set(ActionId.Today, "&Today", -1);
		Set(ActionId.PreviousDay, "Previous Day", -1);
		Set(ActionId.NextDay, "Next Day", -1);
		Set(ActionId.MoveUp, "Move &Up", -1);
		Set(ActionId.MoveDown, "Move Do&wn", -1);
		Set(ActionId.MoveToPreviousCategory, "Move to Previous Category", -1);
		Set(ActionId.MoveToNextCategory, "Move to Next Category", -1);
		Set(ActionId.ExpandAll, "E&xpand All", -1);
		Set(ActionId.CollapseAll, "C&ollapse All", -1);
		Set(ActionId.ShowTotals, "Show &Totals", 15);
		Set(ActionId.ShowChart, "Show &Chart", -1);
		Set(ActionId.ToggleLeftPanel, "&Left Panel", -1);
		Set(ActionId.ToggleBottomPanel, "&Bottom Panel", -1);
		Set(ActionId.ViewNavigateLeft, "Left Panel", -1);
		Set(ActionId.ViewNavigateBottom, "Bottom Panel", -1);
		Set(ActionId.ZoomIn, "Zoom &In", -1);
		Set(ActionId.ZoomOut, "Zoom &Out", -1);
		Set(ActionId.ZoomReset, "&Reset Zoom", -1);
		Set(ActionId.FoodListUse, "&Use", -1);
		Set(ActionId.FoodListEdit, "&Edit...", -1);
	}

	private static void Set(ActionId id, string label, int image)
	{
		labels[id] = label;
		images[id] = image;
	}

	private static string GetLabel(ActionId id)
	{
		// An id missing from the table shows its enum member name as the label.
		return labels.ContainsKey(id) ? (string)labels[id] : id.ToString();
	}

	/// <summary>
	/// Returns -1 for an action that has no image.
	/// </summary>
	private static int GetImageIndex(ActionId id)
	{
		// Unboxes the stored int; an id without an entry gets -1.
		return images.ContainsKey(id) ? (int)images[id] : -1;
	}

	public static ActionMenuItem CreateMenuItem(ActionId id, IActionHandler handler)
	{
		// Same as the three-argument overload with a null tag.
		return CreateMenuItem(id, handler, null);
	}

	/// <summary>
	/// The actions that fill a submenu when it opens get a placeholder child, since a menu item
	/// with no children never raises Popup.
	/// </summary>
	public static ActionMenuItem CreateMenuItem(ActionId id, IActionHandler handler, object tag)
	{
		ActionMenuItem item = new ActionMenuItem(id, handler, tag);
		item.Text = GetLabel(id);
		if (id == ActionId.RECENT_FILES || id == ActionId.VIEW_USER || id == ActionId.SWITCH_USER || id == ActionId.EDIT_USERS)
			item.MenuItems.Add(new MenuItem("-"));
		return item;
	}

	public static ActionMenuItem CreateMenuItem(ActionId id, IActionHandler handler, int mergeOrder)
	{
		// Builds the item as usual, then sets its MergeOrder for menu merging.
		ActionMenuItem item = CreateMenuItem(id, handler, null);
		item.MergeOrder = mergeOrder;
		return item;
	}

	/// <summary>
	/// A button with no image shows its label as text; the label is always its tool tip.
	/// </summary>
	public static ActionToolBarButton CreateToolBarButton(ActionId id, IActionHandler handler)
	{
		ActionToolBarButton button = new ActionToolBarButton(id, handler, false);
		button.ImageIndex = GetImageIndex(id);
		// The & mnemonics are removed: "Save &As..." becomes "Save As...".
		button.ToolTipText = GetLabel(id).Replace("&", "");
		if (button.ImageIndex < 0)
			button.Text = button.ToolTipText;
		return button;
	}

	public static ToolBarButton CreateSeparator()
	{
		ToolBarButton button = new ToolBarButton();
		// A separator button carries no action and no handler.
		button.Style = ToolBarButtonStyle.Separator;
		return button;
	}
}
