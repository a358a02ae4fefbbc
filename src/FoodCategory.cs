/*
 * A fixed set of category instances, each adding itself to a shared registry so FromCode can find
 * it by key.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;


public sealed class FoodCategory : NamedItem {
	public FoodCategory(
		string key
		) :
		base(key, key) {
		Registry.Add(this);
	}

	/// <summary>
	/// Declared before the instances, so static initialization creates it before their constructors
	/// call Add.
	/// </summary>
	public static NameIndexedList Registry = new NameIndexedList();

	public static FoodCategory Standard =	new FoodCategory("standard");
	public static FoodCategory Metric =		new FoodCategory("metric");
	public static FoodCategory Custom =		new FoodCategory("custom");
	public static FoodCategory Default =	new FoodCategory("default");
	public static FoodCategory Other =		new FoodCategory("other");
	public static FoodCategory Unknown =	new FoodCategory("unknown");

	public static FoodCategory FromCode(string s) {
		return (FoodCategory)Registry.FindByKey(s);
	}
}
