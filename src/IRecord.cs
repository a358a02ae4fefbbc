using System;

/// <summary>
/// A command's record of the day it changed: the person, the date, the view it was made in and
/// the values it holds.
/// </summary>
public interface IRecord
{
	Account GetDataSource();
	DateTime GetTimestamp();
	DiaryView GetViewSettings();
	object GetPrimaryValue();
	object GetSecondaryValue();
	object GetTertiaryValue();
}
