/*
 * A closed set of typed profile keys. Each key is a static readonly instance with a name, a value
 * type and a default value. The constructor is private and only the factories and fields of this
 * class call it, so no key can be added from outside. Nothing overrides Equals, so keys compare by
 * reference and each field is its own identity. All defaults are computed once, when the type
 * initializes: the SystemFonts font, the system colours and the export folder path.
 */
using System;
using System.Drawing;

/// <summary>
/// A key of the profile: its name, the type of the value it holds and the value used while the
/// profile has none. Colour keys also name the colour of a grid cell kind or a chart series.
/// Keys whose use does not show their meaning keep their short names.
/// </summary>
public sealed class ChangeKind
{
	/// <summary>
	/// The three fields are set only by the constructor and are never changed afterwards.
	/// </summary>
	private string name;
	private Type valueType;
	private object defaultValue;

	/// <summary>
	/// Called only from this class, through the factories below or directly for types that have no
	/// factory.
	/// </summary>
	private ChangeKind(string name, Type valueType, object defaultValue)
	{
		this.name = name;
		this.valueType = valueType;
		this.defaultValue = defaultValue;
	}

	/// <summary>
	/// Because this method is named Color, inside the class the plain name Color means the method,
	/// not the type. That is why the colour fields below spell out System.Drawing.Color to reach
	/// White, Gray and the other colours.
	/// </summary>
	private static ChangeKind Color(string name, Color value) { return new ChangeKind(name, typeof(Color), value); }
	/// <summary>
	/// Int, Bool and Text store their value boxed as the default, with the matching ValueType.
	/// </summary>
	private static ChangeKind Int(string name, int value) { return new ChangeKind(name, typeof(int), value); }
	private static ChangeKind Bool(string name, bool value) { return new ChangeKind(name, typeof(bool), value); }
	private static ChangeKind Text(string name, string value) { return new ChangeKind(name, typeof(string), value); }
	/// <summary>
	/// Every font key shares the one SystemFonts.DefaultFont read while the type initializes.
	/// </summary>
	private static ChangeKind FontKey(string name) { return new ChangeKind(name, typeof(Font), SystemFonts.DefaultFont); }
	/// <summary>A column list of a grid (widths and shown columns); the profile builds its default.</summary>
	private static ChangeKind Columns(string name) { return new ChangeKind(name, typeof(object), null); }

	/// <summary>
	/// Read-only accessors. ToString returns the same name, so a key prints as its name in string
	/// formatting.
	/// </summary>
	public string Name() { return name; }
	public Type ValueType() { return valueType; }
	public object DefaultValue() { return defaultValue; }
	public override string ToString() { return name; }

	// main window
	public static readonly ChangeKind FramePosition = new ChangeKind("FramePosition", typeof(Rectangle), Rectangle.Empty);
	/// <summary>
	/// The window flags below default to hidden or shown as their literal says.
	/// </summary>
	public static readonly ChangeKind IsWindowMaximized = Bool("IsWindowMaximized", false);
	public static readonly ChangeKind IsToolbarVisible = Bool("IsToolbarVisible", true);
	public static readonly ChangeKind IsStatusbarVisible = Bool("IsStatusbarVisible", true);
	public static readonly ChangeKind IsShortcutbarVisible = Bool("IsShortcutbarVisible", true);
	public static readonly ChangeKind IsAutoLogin = Bool("IsAutoLogin", false);
	public static readonly ChangeKind RecentFile = Text("RecentFile", string.Empty);
	/// <summary>
	/// The default is a single empty string array, shared by every reader of this default.
	/// </summary>
	public static readonly ChangeKind RecentFiles = new ChangeKind("RecentFiles", typeof(string[]), new string[0]);
	/// <summary>
	/// A composite format string with the long-date specifier: formatting a date with it gives the
	/// current culture's long date pattern.
	/// </summary>
	public static readonly ChangeKind HeaderDateFormat = Text("HeaderDateFormat", "{0:D}");
	/// <summary>
	/// A custom numeric format with at most one decimal: 12.34 becomes "12.3" and 12.0 becomes
	/// "12".
	/// </summary>
	public static readonly ChangeKind NumberFormat = Text("NumberFormat", "0.#");
	public static readonly ChangeKind DefaultName = Text("DefaultName", string.Empty);
	public static readonly ChangeKind FallbackName = Text("FallbackName", string.Empty);

	// panels of the views; -1 keeps the size the view was built with
	public static readonly ChangeKind FoodLeftPanelWidth = Int("FoodLeftPanelWidth", 264);
	public static readonly ChangeKind FoodLeftPanelVisible = Bool("FoodLeftPanelVisible", true);
	/// <summary>
	/// -1 here and on UI_LEGEND_PANEL follows the rule in the comment above the panel keys.
	/// </summary>
	public static readonly ChangeKind FoodBottomPanelHeight = Int("FoodBottomPanelHeight", -1);
	public static readonly ChangeKind FoodBottomPanelVisible = Bool("FoodBottomPanelVisible", true);
	/// <summary>
	/// This key has the same default width as FoodLeftPanelWidth, 264.
	/// </summary>
	public static readonly ChangeKind UI_NAV_PANEL = Int("UI_NAV_PANEL", 264);
	public static readonly ChangeKind UI_NAV_PANEL_VISIBLE = Bool("UI_NAV_PANEL_VISIBLE", true);
	public static readonly ChangeKind UI_LEGEND_PANEL = Int("UI_LEGEND_PANEL", -1);
	public static readonly ChangeKind UI_LEGEND_PANEL_VISIBLE = Bool("UI_LEGEND_PANEL_VISIBLE", true);
	/// <summary>
	/// The chart height and the print size are plain pixel-style integers with fixed defaults: 150,
	/// 600 and 400.
	/// </summary>
	public static readonly ChangeKind MeasurementChartHeight = Int("MeasurementChartHeight", 150);
	public static readonly ChangeKind MeasurementChartVisible = Bool("MeasurementChartVisible", true);
	public static readonly ChangeKind PrintWidth = Int("PrintWidth", 600);
	public static readonly ChangeKind PrintHeight = Int("PrintHeight", 400);

	// export options
	public static readonly ChangeKind ExportFolder = Text("ExportFolder", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
	/// <summary>
	/// The export folder above reads Environment.SpecialFolder.Personal once, at type
	/// initialization. The file name starts empty.
	/// </summary>
	public static readonly ChangeKind ExportFile = Text("ExportFile", string.Empty);
	public static readonly ChangeKind ExportAll = Bool("ExportAll", true);
	/// <summary>
	/// The start date is kept as text, not as a DateTime, and is empty until it is set.
	/// </summary>
	public static readonly ChangeKind ExportFromDate = Text("ExportFromDate", string.Empty);

	// fonts
	public static readonly ChangeKind MainFont = FontKey("MainFont");
	/// <summary>
	/// Notes is a font key like the three around it, whatever its name suggests.
	/// </summary>
	public static readonly ChangeKind ExerciseFont = FontKey("ExerciseFont");
	public static readonly ChangeKind ReportFont = FontKey("ReportFont");
	public static readonly ChangeKind Notes = FontKey("Notes");

	// column lists
	public static readonly ChangeKind MeasurementColumns = Columns("MeasurementColumns");
	/// <summary>
	/// All column-list keys are typed object and default to null, as the Columns factory makes
	/// them.
	/// </summary>
	public static readonly ChangeKind Exercise = Columns("Exercise");
	public static readonly ChangeKind ExerciseColumns = Columns("ExerciseColumns");
	public static readonly ChangeKind NutrientColumns = Columns("NutrientColumns");
	public static readonly ChangeKind WaterColumns = Columns("WaterColumns");
	public static readonly ChangeKind ProjectColumns = Columns("ProjectColumns");
	public static readonly ChangeKind Plan = Columns("Plan");
	/// <summary>
	/// aqz is a column list like the others; only its name differs.
	/// </summary>
	public static readonly ChangeKind aqz = Columns("aqz");

	// report colours
	public static readonly ChangeKind BackgroundColor = Color("BackgroundColor", System.Drawing.Color.White);
	/// <summary>
	/// HeaderColor and HeaderBackgroundColor below share the same LightGray default.
	/// </summary>
	public static readonly ChangeKind AlternateBackgroundColor = Color("AlternateBackgroundColor", System.Drawing.Color.WhiteSmoke);
	public static readonly ChangeKind BorderColor = Color("BorderColor", System.Drawing.Color.Gray);
	public static readonly ChangeKind FontColor = Color("FontColor", System.Drawing.Color.Black);
	public static readonly ChangeKind TextColor = Color("TextColor", System.Drawing.Color.Black);
	public static readonly ChangeKind HeaderColor = Color("HeaderColor", System.Drawing.Color.LightGray);
	public static readonly ChangeKind HeaderBackgroundColor = Color("HeaderBackgroundColor", System.Drawing.Color.LightGray);
	public static readonly ChangeKind HeaderTextColor = Color("HeaderTextColor", System.Drawing.Color.Black);
	/// <summary>
	/// MenuBar takes the Control system colour rather than a fixed one.
	/// </summary>
	public static readonly ChangeKind MenuBar = Color("MenuBar", SystemColors.Control);
	public static readonly ChangeKind apq = Color("apq", System.Drawing.Color.Black);
	public static readonly ChangeKind apt = Color("apt", System.Drawing.Color.Gray);

	// grid cell kinds
	public static readonly ChangeKind Caption = Color("Caption", SystemColors.Control);
	/// <summary>
	/// The cell-kind defaults use only three colours: White, Ivory and the Control system colour.
	/// </summary>
	public static readonly ChangeKind Plain = Color("Plain", System.Drawing.Color.White);
	public static readonly ChangeKind Summary = Color("Summary", System.Drawing.Color.Ivory);
	public static readonly ChangeKind ColumnHeader = Color("ColumnHeader", System.Drawing.Color.White);
	public static readonly ChangeKind ColumnValue = Color("ColumnValue", System.Drawing.Color.Ivory);
	public static readonly ChangeKind Goal = Color("Goal", SystemColors.Control);
	public static readonly ChangeKind EatTime = Color("EatTime", System.Drawing.Color.White);
	public static readonly ChangeKind Consumed = Color("Consumed", System.Drawing.Color.Ivory);
	public static readonly ChangeKind Row = Color("Row", System.Drawing.Color.White);
	public static readonly ChangeKind Graphic = Color("Graphic", System.Drawing.Color.Ivory);
	public static readonly ChangeKind MarkerCell = Color("MarkerCell", SystemColors.Control);
	public static readonly ChangeKind TextCell = Color("TextCell", System.Drawing.Color.White);
	public static readonly ChangeKind ValueCell = Color("ValueCell", System.Drawing.Color.White);
	public static readonly ChangeKind TotalCell = Color("TotalCell", System.Drawing.Color.Ivory);
	public static readonly ChangeKind FieldStyle = Color("FieldStyle", System.Drawing.Color.White);
	public static readonly ChangeKind SeparatorStyle = Color("SeparatorStyle", SystemColors.Control);

	// chart series
	public static readonly ChangeKind Actual = Color("Actual", System.Drawing.Color.SteelBlue);
	/// <summary>
	/// Some series defaults repeat: aqc has the same SteelBlue as Actual, and aqd the same Orange
	/// as Planned.
	/// </summary>
	public static readonly ChangeKind Planned = Color("Planned", System.Drawing.Color.Orange);
	public static readonly ChangeKind apy = Color("apy", System.Drawing.Color.Gold);
	public static readonly ChangeKind apz = Color("apz", System.Drawing.Color.IndianRed);
	public static readonly ChangeKind aqa = Color("aqa", System.Drawing.Color.SeaGreen);
	public static readonly ChangeKind aqb = Color("aqb", System.Drawing.Color.SlateBlue);
	public static readonly ChangeKind aqc = Color("aqc", System.Drawing.Color.SteelBlue);
	public static readonly ChangeKind aqd = Color("aqd", System.Drawing.Color.Orange);
}
