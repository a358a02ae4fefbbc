using System.Collections;
using System.Drawing;
using System.Windows.Forms;

public partial class ItemListControl
{
	public sealed partial class ListItem
	{
		/// <summary>The object this row shows.</summary>
		public object GetData()
		{
			return data;
		}

		/// <summary>The group (row kind) a subclass gives its own height and cells.</summary>
		public int GetGroup()
		{
			return group;
		}

		/// <summary>The position in the list, set by the last RefreshLayout.</summary>
		public int GetIndex()
		{
			return displayIndex;
		}

		public Rectangle GetBounds()
		{
			return bounds;
		}

		public bool IsSelected()
		{
			return selected;
		}

		public void SetSelected(bool value)
		{
			selected = value;
		}
	}

	/// <summary>
	/// The items in list order. Adding or clearing lays the list out again, so the items get
	/// their bounds and indexes at once.
	/// </summary>
	public sealed partial class ItemAccessor : IEnumerable
	{
		public int Count()
		{
			return list.items.Count;
		}

		public ListItem GetAt(int index)
		{
			return (ListItem)list.items[index];
		}

		public void Add(ListItem item)
		{
			list.items.Add(item);
			list.RefreshLayout();
		}

		public void Clear()
		{
			list.items.Clear();
			list.RefreshLayout();
		}

		/// <summary>Replaces the items with the given ones.</summary>
		public void SetItems(ICollection items)
		{
			list.items.Clear();
			AddRange(items);
		}

		public void AddRange(ICollection items)
		{
			list.items.AddRange(items);
			list.RefreshLayout();
		}

		public void InsertItem(int index, ListItem item)
		{
			list.items.Insert(index, item);
			list.RefreshLayout();
		}

		public void RemoveItem(int index)
		{
			list.items.RemoveAt(index);
			list.RefreshLayout();
		}

		public IEnumerator GetEnumerator()
		{
			return list.items.GetEnumerator();
		}
	}
}

public abstract partial class DropDownListControl
{
	/// <summary>
	/// Puts the editor over the active cell of the current row and gives it the focus. The grid
	/// stays dropped until the editor's value is taken (OpenDropDown) or it is hidden.
	/// </summary>
	protected void ShowEditor(Control editor)
	{
		if(dropped && dropDownControl != editor) dropDownControl.Hide();
		dropDownControl = editor;
		if(editor.Parent != this) Controls.Add(editor);
		Rectangle bounds = activeSubItem.GetBounds();
		bounds.Offset(GetCurrentItem().GetBounds().X, GetCurrentItem().GetBounds().Y);
		editor.Bounds = bounds;
		editor.Show();
		editor.BringToFront();
		editor.Focus();
		dropped = true;
	}

	public sealed partial class SubItem
	{
		/// <summary>The cell's column, counted among the cells of its row that can be edited.</summary>
		public int GetIndex()
		{
			return index;
		}

		/// <summary>The cell's bounds, relative to its row.</summary>
		public Rectangle GetBounds()
		{
			return bounds;
		}

		public void SetBounds(Rectangle value)
		{
			bounds = value;
			width = value.Width;
		}
	}
}
