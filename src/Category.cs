	/// <summary>
	/// Record filled from a Nutrient table row, stored under its Code.
	/// </summary>
	public sealed class Category {
    public string Code;
    public string Title;
	}
