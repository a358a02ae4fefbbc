/*
 * A fixed set of entries, each built with a display name and a key and added to a shared registry
 * as it is created. FromCode and FromName search that registry by key or by name, and `as` turns
 * any result that is not a LookupItem into null. FillComboBox adds every registered entry to a
 * combo box.
 */
using System.Resources;
using System.Windows.Forms;

public sealed class LookupItem : NamedItem {

	public LookupItem(
		string mode_name,
		string key
		)
		: base(mode_name, key) {
		Registry.Add(this);
	}

	/// <summary>
	/// Must stay above the entries so it exists before their constructors call Add.
	/// </summary>
	static public NameIndexedList Registry = new NameIndexedList();
	static public LookupItem Breakfast =	new LookupItem("ui.mode.normal", "normal");
	static public LookupItem Lunch =		new LookupItem("ui.mode.catalog_only", "ui.mode.catalog_only");
	static public LookupItem Dinner =		new LookupItem("ui.mode.catalog_add", "ui.mode.catalog_add");
	static public LookupItem Snack =		new LookupItem("ui.mode.add_from_catalog", "add_from_catalog");
	static public LookupItem Water =		new LookupItem("ui.mode.add_unregistered", "add_unregistered");
	static public LookupItem Exercise =		new LookupItem("ui.mode.add_menu", "add_menu");
	static public LookupItem Male =			new LookupItem("ui.mode.add_menu_food", "add_menu_food");
	static public LookupItem Female =		new LookupItem("ui.mode.menu_editor", "menu_editor");
	static public LookupItem Metric =		new LookupItem("ui.mode.water_view", "water_view");
	static public LookupItem Imperial =		new LookupItem("ui.mode.weight_view", "weight_view");
	static public LookupItem Active =		new LookupItem("ui.mode.exercise_inventory", "exercise_inventory");
	static public LookupItem Sedentary =	new LookupItem("ui.mode.exercise_view", "exercise_view");
	static public LookupItem Moderate =		new LookupItem("ui.mode.exercise_add_from_inventory", "exercise_add_from_inventory");
	

	static public LookupItem FromCode(string s) {
		return Registry.FindByKey(s) as LookupItem;
	}

	static public LookupItem FromName(string s) {
		return Registry.FindByName(s) as LookupItem;
	}

	static public void FillComboBox(ComboBox combo) {
		// Walks the registry, so the combo box holds the entry objects themselves in the
		// registry's enumeration order.
		foreach(LookupItem item in Registry) {
			combo.Items.Add(item);
		}
	}

}
