	/// <summary>
	/// Record filled from one joined query row, stored under Id.
	/// </summary>
	public sealed class Food {
    public int Id;
    public string Name;
    public string Brand;
    public string Description;
    public string Barcode;
	}
