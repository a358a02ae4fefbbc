/// <summary>
/// The base of the chart and report definitions that a diary holds, kept by name.
/// </summary>
public abstract class RecordBase
{
	public abstract string Name();

	public abstract void WriteXml(System.Xml.XmlWriter writer);
}
