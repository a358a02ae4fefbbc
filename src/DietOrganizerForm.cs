/// <summary>
/// The pictures that the food lists draw beside a food's name, by path under the program's
/// folder; missing art loads as a blank image.
/// </summary>
public sealed class DietOrganizerForm
{
	/// <summary>Drawn beside a food that names the source it was taken from.</summary>
	public static string GetMethodImage = @"resources\method.ico";
}
