using System.Drawing;
using System.Windows.Forms;

/// <summary>Called after a ColumnModel's columns change, so its grid lays out again.</summary>
public delegate void PaintHandler();

/// <summary>Raised when a DropDownListControl's active cell changes.</summary>
public delegate void ChangeHandler2();

/// <summary>A key that an editor hands back to its grid (navigation keys).</summary>
public delegate void ChangeHandler3(Keys key, bool shift, bool control);

/// <summary>Paints one item of an ItemListControl in place of the default painting.</summary>
public delegate void ItemChangedHandler(Graphics g, ItemListControl.ListItem item);

/// <summary>Paints an ImageLabel's face.</summary>
public delegate void CustomPaintHandler(Graphics g, Rectangle bounds);

/// <summary>Paints one MonthGrid cell of the given kind and index.</summary>
public delegate void DayPaintHandler(Graphics g, Rectangle bounds, int kind, int index);
