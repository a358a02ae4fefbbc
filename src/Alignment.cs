/// <summary>
/// Position of content along one axis of its zone (DrawingHelper.AlignOffset): at the start, in
/// the middle, or at the end.
/// </summary>
public enum Alignment
{
	Near,
	Middle,
	Far
}

/// <summary>
/// Alignment of a layout element in its table cell; RIGHT also stands for bottom.
/// </summary>
public enum Alignment2
{
	LEFT,
	CENTER,
	RIGHT
}

/// <summary>
/// Where a header cell's image stands beside its text.
/// </summary>
public enum ImagePosition
{
	ImageLeft,
	ImageRight,
	ImageTop,
	ImageBottom
}

/// <summary>
/// The edge of a TabStrip at which the tabs hang.
/// </summary>
public enum TabPlacement
{
	Top,
	Bottom
}

/// <summary>
/// Where keyboard focus moves in a DropDownListControl: the next or previous cell, or the first
/// cell of the next row.
/// </summary>
public enum NavigationDirection
{
	Next,
	Previous,
	NextRow
}
