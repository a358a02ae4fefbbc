/// <summary>
/// A plug-in whose selected item the status bar describes. Returns null when nothing is
/// selected.
/// </summary>
public interface IActionSource
{
	object GetSelectedItem();
}
