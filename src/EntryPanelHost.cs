/*
 * Hosts a DailyEntryView and builds its columns once it is attached; Refresh redoes the view's
 * layout and saves the current column widths back to the profile.
 */
using DietDiary.Data;

public sealed class EntryPanelHost : HostPanel
{
	public EntryPanelHost()
	{
		Host = new DailyEntryView();
		Attach(Host);
		((DailyEntryView) Host).BuildColumns();
	}

	public DailyEntryView GetEntryView()
	{
		return (DailyEntryView) Host;
	}

	public override void Refresh()
	{
		((BorderedControl) Host).RefreshLayout();

		ConfigColumnList columns = DiaryDocumentManager.GetProfile().GetColumnList(ChangeKind.MeasurementColumns);
		foreach (ColumnModel.ColumnSpec column in GetContentPanel().GetColumns())
			columns.SetWidth(columns.GetId(column.GetId()), column.Width);
		DiaryDocumentManager.GetProfile().SetValue(ChangeKind.MeasurementColumns, columns);
	}
}
