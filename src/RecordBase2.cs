/*
 * Abstract command that is also an IRecord, exposing protected fields set by subclasses through
 * getters. GetTimestamp reads the date from DocumentInfo, so that field must be set before it is
 * called; only ViewSettings has a public setter.
 */
using System;

public abstract class RecordBase2 : CommandBase, IRecord
{
	protected Account DataSource;
	protected DayRecord DocumentInfo;
	protected DiaryView ViewSettings;
	protected object PrimaryValue;
	protected object SecondaryValue;
	protected object TertiaryValue;

	public abstract override void Refresh();

	public Account GetDataSource()
	{
		return DataSource;
	}

	public DateTime GetTimestamp()
	{
		return DocumentInfo.GetDate();
	}

	public DiaryView GetViewSettings()
	{
		return ViewSettings;
	}

	public void SetViewSettings(DiaryView view)
	{
		ViewSettings = view;
	}

	public object GetPrimaryValue()
	{
		return PrimaryValue;
	}

	public object GetSecondaryValue()
	{
		return SecondaryValue;
	}

	public object GetTertiaryValue()
	{
		return TertiaryValue;
	}
}
