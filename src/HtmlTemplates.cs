/// <summary>
/// Looks up the HTML fragments (table heads, rows, cells, the style sheet) that the reports put
/// together. They stand in the same template resource as the page templates, read through
/// HelpManager. A fragment the resource lacks is given as its key, like an unresolved string.
/// </summary>
public sealed class HtmlTemplates
{
	private HtmlTemplates()
	{
	}

	public static string GetTemplate(string key)
	{
		string template = DiaryDocumentManager.GetHelpManager().FindTemplate(key);
		return template == null ? key : template;
	}
}
