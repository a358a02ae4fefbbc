/// <summary>
/// The host panel of the food view's day grid (BatchSink), as DiaryPageHost is of a menu's page.
/// </summary>
public sealed class jc : HostPanel
{
	public jc()
	{
		Host = new BatchSink();
		Attach(Host);
		Host.SetMultiSelect(true);
	}

	public BatchSink GetGrid()
	{
		// The constructor always sets Host to a BatchSink.
		return (BatchSink)Host;
	}
}
