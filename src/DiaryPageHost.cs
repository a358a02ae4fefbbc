/*
 * Hosts a single DiaryColumnPage with multi-selection on and hands it back as its own type.
 */
#region DiaryPageHost

public sealed class DiaryPageHost : HostPanel
{
	#region Constructor

	public DiaryPageHost()
	{
		Host = new DiaryColumnPage();
		Attach(Host);
		Host.SetMultiSelect(true);
	}

	#endregion

	#region Public methods

	public DiaryColumnPage GetDiaryPage()
	{
		return (DiaryColumnPage)Host;
	}

	#endregion
}
#endregion
