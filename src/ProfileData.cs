using System;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// The base of the period charts the diary keeps (area, line and bar definitions): a name, the
/// kind of range, the dates, the period each bar covers and the display mode. A subclass names
/// its element in WriteXml and builds its renderer; ProfileEditor edits the shared part.
/// </summary>
public abstract class ProfileData : RecordBase
{
	private string name = string.Empty;
	private LookupItem range = LookupItem.Moderate;
	private DateTime startDate = DateTime.Now.Date;
	private DateTime endDate = DateTime.Now.Date;
	private ItemType period = ItemType.Day;
	private DisplayMode displayMode = DisplayMode.Standard;
	protected bool graphHasRange;

	public override string Name() { return name; }
	public void Name(string value) { name = value; }
	public LookupItem GetRange() { return range; }
	public void SetRange(LookupItem value) { range = value; }
	public DateTime GetStartDate() { return startDate; }
	public void SetStartDate(DateTime value) { startDate = value; }
	public DateTime GetEndDate() { return endDate; }
	public void SetEndDate(DateTime value) { endDate = value; }
	public ItemType GetPeriod() { return period; }
	public void SetPeriod(ItemType value) { period = value; }
	public DisplayMode GetDisplayMode() { return displayMode; }
	public void SetDisplayMode(DisplayMode value) { displayMode = value; }

	public override string ToString()
	{
		return name;
	}

	public abstract ReportFormatter CreateRenderer();

	/// <summary>
	/// Gives the editor of the shared settings, loaded with this chart.
	/// </summary>
	public Control CreateEditor(ProfileHost host)
	{
		ProfileEditor editor = new ProfileEditor(host, this);
		editor.LoadItem(this);
		return editor;
	}

	/// <summary>
	/// Writes the settings under the subclass's element; the dates keep their day only.
	/// </summary>
	protected void WriteXml(XmlWriter writer, string elementName)
	{
		writer.WriteStartElement(elementName);
		writer.WriteElementString("Label", name);
		writer.WriteElementString("Range", range.GetKey());
		writer.WriteElementString("StartDate", startDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
		writer.WriteElementString("StopDate", endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
		writer.WriteElementString("Span", period.GetKey());
		writer.WriteElementString("Mode", displayMode == DisplayMode.Compact ? "Compact" : displayMode == DisplayMode.Detailed ? "Detailed" : "Standard");
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads what WriteXml wrote; the reader stands on the chart's element and is left on its end.
	/// </summary>
	public void ReadXml(XmlReader reader)
	{
		string elementName = reader.Name;
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
			{
				switch (reader.Name)
				{
					case "Label": name = reader.ReadString(); break;
					case "Range": range = LookupItem.FromCode(reader.ReadString()); break;
					case "StartDate": startDate = DateTime.ParseExact(reader.ReadString(), "yyyy-MM-dd", CultureInfo.InvariantCulture); break;
					case "StopDate": endDate = DateTime.ParseExact(reader.ReadString(), "yyyy-MM-dd", CultureInfo.InvariantCulture); break;
					case "Span": period = ItemType.FromCode(reader.ReadString()); break;
					case "Mode":
						string mode = reader.ReadString();
						displayMode = mode == "Compact" ? DisplayMode.Compact : mode == "Detailed" ? DisplayMode.Detailed : DisplayMode.Standard;
						break;
				}
			}
			else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == elementName)
				break;
		}
	}
}
