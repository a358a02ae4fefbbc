using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// One of the main views that the frame switches between. A view describes itself by the fields
/// its constructor sets (label, control, help keyword, shortcut, icon); the frame shows its
/// control and calls Activate and Deactivate as the view comes and goes.
/// </summary>
public abstract class DiaryView
{
	protected string label;
	protected Control control;
	protected string helpKeyword;
	protected Shortcut shortcut = Shortcut.None;
	protected Image icon;
	private int index;

	/// <summary>
	/// The view's position in the frame's view list, which the document stores as its current view.
	/// </summary>
	public void SetIndex(int value)
	{
		index = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public Shortcut GetShortcut()
	{
		return shortcut;
	}

	public Control GetControl()
	{
		return control;
	}

	public string GetHelpKeyword()
	{
		return helpKeyword;
	}

	public Image GetIcon()
	{
		return icon;
	}

	/// <summary>
	/// Called when the frame shows the view; a view installs its menu and tool bar here.
	/// </summary>
	public virtual void Activate()
	{
	}

	public virtual void Deactivate()
	{
	}

	/// <summary>
	/// Reloads the view from the active document.
	/// </summary>
	public virtual void RefreshView()
	{
	}

	/// <summary>
	/// Commits an edit still open in the view, so the document holds it before it is saved.
	/// </summary>
	public virtual void CommitPendingEdits()
	{
	}
}
