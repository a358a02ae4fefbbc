using System.CodeDom.Compiler;
using System.Resources;
using System.Diagnostics;
using System.Globalization;

/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
internal sealed class ResourceStrings
{
	private static ResourceManager resourceMan;

	private static CultureInfo resourceCulture;

	internal ResourceStrings()
	{
	}

	/// <summary>
	///   Returns the cached ResourceManager instance used by this class.
	/// </summary>
	internal static ResourceManager ResourceManager()
	{
		if (object.ReferenceEquals(resourceMan, null))
		{
			ResourceManager temp = new ResourceManager(Resources2.ResolveString(475928686), typeof(ResourceStrings).Assembly);
			resourceMan = temp;
		}
		return resourceMan;
	}

	/// <summary>
	///   Overrides the current thread's CurrentUICulture property for all
	///   resource lookups using this strongly typed resource class.
	/// </summary>
	internal static CultureInfo Culture()
	{
		return resourceCulture;
	}

	internal static void SetCulture(CultureInfo culture)
	{
		resourceCulture = culture;
	}
}
