namespace FoodListGenerator
{
	/// <summary>
	/// The OLE DB access of the nutrient database: Server is the connection-string prefix that
	/// DatabaseLoader.Load appends the database path to.
	/// </summary>
	public sealed class OleDbDatabase
	{
		public static OleDbDatabase Instance = new OleDbDatabase();

		public string Server = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=";
	}
}
