/// <summary>
/// Element names of the exercise routines in the diary file. A routine's lines are CellFormat
/// elements, so XmlFooterNfPortion is the name that CellFormat.WriteXml writes.
/// </summary>
public sealed class TextMessages
{
	public const string XmlFooterNf = "Routine";
	public const string XmlFooterNfFoodName = "Name";
	public const string XmlMetaNfc = "Lines";
	public static readonly string XmlFooterNfPortion = Resources2.ResolveString(475944885);
}
