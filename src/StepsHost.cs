/// <summary>
/// The host panel of a food's ingredient grid (ItemsEditor), as DiaryPageHost is of a menu's page.
/// </summary>
public sealed class StepsHost : HostPanel
{
	public StepsHost()
	{
		Host = new ItemsEditor();
		Attach(Host);
	}

	public ItemsEditor GetListControl()
	{
		// The constructor always sets Host to an ItemsEditor.
		return (ItemsEditor)Host;
	}
}
