namespace FoodListGenerator
{
	public class FoodListGeneratorApp
	{
    /// <summary>
    /// Relative path, resolved against the working directory and appended to the server prefix in
    /// DatabaseLoader.Load.
    /// </summary>
    public static string USDADatabasePath     = "USDA_April2011-v2b/NutData/NutrientTables/Sr23/Sr23.mdb";

    /// <summary>
    /// Loads the database at USDADatabasePath and prints the counts and the report.
    /// </summary>
    public static void Main()
    {
        DatabaseLoader loader = new DatabaseLoader();
        loader.Load();
        loader.PrintReport();
    }
	}
}
