/// <summary>
/// The sex a nutrient threshold band applies to; Account maps its ItemKind onto it.
/// </summary>
public enum MetricKind
{
	Primary,
	Secondary
}
