using System.Drawing;
using System.Net;
using System.Windows.Forms;

/// <summary>
/// The base of the HTML reports: it keeps the last page built and its title, and gives the
/// subclasses the colour, text and number helpers that fill the templates.
/// </summary>
public abstract class HtmlReportBase
{
	protected string ReportHtml = string.Empty;
	private string reportTitle = string.Empty;

	/// <summary>
	/// Builds the page and shows it in the browser.
	/// </summary>
	public abstract void RenderToBrowser(WebBrowser browser);

	public void SetReportTitle(string title)
	{
		reportTitle = title;
	}

	public string ColorToHtml(Color color)
	{
		return ColorTranslator.ToHtml(Color.FromArgb(color.R, color.G, color.B));
	}

	public string EncodeText(string text)
	{
		return WebUtility.HtmlEncode(text);
	}

	/// <summary>
	/// A value equal to ScaleFactor marks an absent value and is shown as the placeholder.
	/// </summary>
	public string FormatValue(float value, string format)
	{
		if (value == DiaryDocumentManager.ScaleFactor)
			return Resources2.ResolveString(475938627);
		return string.Format(format, value);
	}

	public string FormatValue(float value)
	{
		return FormatValue(value, NumberFormat());
	}

	public string FormatValue(float value, Amount unit)
	{
		return FormatValue(value, NumberFormat(), unit);
	}

	public string FormatValue(float value, string format, Amount unit)
	{
		string text = FormatValue(value, format);
		if (value == DiaryDocumentManager.ScaleFactor || unit == null || unit == Amount.None)
			return text;
		return text + " " + EncodeText(unit.GetDisplayName());
	}

	private static string NumberFormat()
	{
		return "{0:" + DiaryDocumentManager.GetProfile().GetString(ChangeKind.NumberFormat) + "}";
	}
}
