using System.Reflection;
using System.Resources;

/// <summary>
/// Looks up the HTML page templates of the reports and printouts by key. A template takes
/// {0} the title, {1} the style and {2} the body. The templates come from the resource named by
/// LoadTemplates; a key that the resource lacks gets the plain page template below (the chart printout's
/// page takes only a title and a body).
/// </summary>
public sealed class HelpManager
{
	public const string PageTemplate = "<html>\r\n<head>\r\n<title>{0}</title>\r\n<style type=\"text/css\">{1}</style>\r\n</head>\r\n<body>\r\n{2}\r\n</body>\r\n</html>";
	/// <summary>
	/// The chart printout's page (PrintableGridControl): {0} the title and {1} the chart.
	/// </summary>
	public const string ChartPageTemplate = "<html>\r\n<head>\r\n<title>{0}</title>\r\n</head>\r\n<body>\r\n{1}\r\n</body>\r\n</html>";

	private ResourceManager resources;

	/// <summary>
	/// Takes the templates from the embedded resource of that base name, if the assembly has one.
	/// </summary>
	public void LoadTemplates(string resourceBase)
	{
		Assembly assembly = typeof(HelpManager).Assembly;
		if (assembly.GetManifestResourceInfo(resourceBase + ".resources") != null)
			resources = new ResourceManager(resourceBase, assembly);
	}

	/// <summary>
	/// The resource's template for the key, or null where the resource (or the key) is missing.
	/// </summary>
	public string FindTemplate(string key)
	{
		return resources == null ? null : resources.GetString(key);
	}

	public string GetTemplate(string key)
	{
		string template = FindTemplate(key);
		if (template != null) return template;
		return key == Resources2.ResolveString(475928739) ? ChartPageTemplate : PageTemplate;
	}
}
