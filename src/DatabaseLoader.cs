/*
 * Reads several tables from an OleDb database into in-memory Hashtables, then prints a console
 * report. Load opens one connection and reuses a single shared Command for five loader queries in
 * turn, closing the connection at the end. Each loader sets CommandText, reads every row, adds it
 * to its table and closes its reader before the next query runs. PrintReport only reads what Load
 * filled, matching Foods to Portions by a built "id_id" string key.
 */
using System;
using System.Collections;
using System.Data.OleDb;    // for ADO data base access
using System.Data;          // for IDataReader

using DietDiary.Data;
using FoodListGenerator;

// database

	public sealed class DatabaseLoader {

    /// <summary>
    /// Shared by every loader method, which assume Load has already opened Connection and created
    /// Command.
    /// </summary>
    public IDbConnection  Connection;
    public IDbCommand     Command;

    // data
    public Hashtable         Ingredients = new Hashtable();       // <int, Ingredient>
    /// <summary>
    /// Keyed by the Nutrient text column, not by NutrientID.
    /// </summary>
    public Hashtable         Categories = new Hashtable();        // <string, Category>
    /// <summary>
    /// Keyed by "FoodID_NutrientID": food 1001 with nutrient 203 gives "1001_203". PrintReport
    /// rebuilds keys in this same form.
    /// </summary>
    public Hashtable  	     Portions = new Hashtable();          // <string, GridLayout>
    public Hashtable         Foods = new Hashtable();             // <int, Food>
    /// <summary>
    /// One ArrayList per food group code, holding a Routine for each FOOD_LME row with that code.
    /// </summary>
    public Hashtable         RoutinesByFood = new Hashtable();    // <int, ArrayList of Routine>

    public void Load(){
		  Connection = new OleDbConnection(OleDbDatabase.Instance.Server + FoodListGeneratorApp.USDADatabasePath);
		  Connection.Open();
		  Command = Connection.CreateCommand();

      // retrieve food data
      LoadIngredients();
      // The loaders do not read each other's tables. The order only needs each reader closed
      // before the shared Command runs its next query.
      LoadPortions();
      LoadCategories();
      LoadFoods();
      LoadRoutines();

      Connection.Close();
    }

    public void LoadIngredients(){

        Command.CommandText = "SELECT FoodID, Descrip FROM Food";

        IDataReader reader = Command.ExecuteReader();

        while( reader.Read () ) {

          Ingredient food =  new Ingredient();
          // FoodID arrives as text and is parsed. A non-numeric value throws FormatException, and
          // a repeated FoodID makes Hashtable.Add throw, which stops Load.
          food.Code = Int32.Parse((string)reader["FoodID"]);
          food.FoodDescription = (string)reader["Descrip"];

          Ingredients.Add(food.Code, food);

        }

        reader.Close();
        Console.WriteLine("loaded food: " + Ingredients.Count );

	  }

    public void LoadPortions(){
        Command.CommandText = "SELECT FoodID, NutrientID, Value FROM FD_Nutrient";

        IDataReader reader = Command.ExecuteReader();

        while( reader.Read () ) {

          GridLayout food =  new GridLayout();
          food.Rank = Int32.Parse((string)reader["FoodID"]);
          food.Offset = Int32.Parse((string)reader["NutrientID"]);
          // Reads the third selected column, Value, by ordinal and narrows it from double to
          // float.
          food.Scale = (float)reader.GetDouble(2);

          // A repeated FoodID/NutrientID pair makes Add throw.
          Portions.Add(food.Rank + "_" + food.Offset, food);

        }

        reader.Close();
        Console.WriteLine("loaded foodnutrient: " + Portions.Count );
	  }

    public void LoadCategories(){
        Command.CommandText = "SELECT NutrientID, Nutrient, Description, Unit FROM Nutrient";

        IDataReader reader = Command.ExecuteReader();

        while( reader.Read () ) {

          Category n =  new Category();
          n.Code = (string)reader["Nutrient"];
          n.Title = (string)reader["Description"];

          Categories.Add(n.Code, n);

        }

        reader.Close();
        Console.WriteLine("loaded nutrient: " + Categories.Count );
	  }
    public void LoadFoods(){
        // The RIGHT JOIN keeps every LANGDESC row even without a matching FD_GROUP. The <> test in
        // WHERE also drops rows where LANGUAL.Descrip is NULL, because a comparison with NULL is
        // never true.
        Command.CommandText = "SELECT FD_GROUP.FdGrp_Cd, FD_GROUP.FdGrp_Desc, LANGUAL.Factor, LANGUAL.Descrip, LANGUAL.LangDescDescription FROM FD_GROUP RIGHT JOIN (LANGDESC LEFT JOIN LANGUAL ON LANGDESC.Factor = LANGUAL.Factor) ON FD_GROUP.FdGrp_Cd = LANGDESC.FdGrp_Cd WHERE (((LANGUAL.Descrip)<>'Food Sources of Nutrients'));";

        IDataReader reader = Command.ExecuteReader();

        while( reader.Read () ) {

          Food food =  new Food();
          // Id comes from column 0, FdGrp_Cd. Foods.Add throws if two result rows share that code.
          food.Id = Int32.Parse(reader.GetString(0));
          food.Name = (string)reader["Descrip"];
          // Column 2 is LANGUAL.Factor. It can be NULL, in which case Brand stays null.
          if( !reader.IsDBNull(2) ) {
            food.Brand = reader.GetString(2);
          }
          // Under the RIGHT JOIN, FdGrp_Desc can be DBNull, and casting DBNull to string throws
          // InvalidCastException.
          food.Description = (string)reader["FdGrp_Desc"];
          food.Barcode = (string)reader["LangDescDescription"];

          Foods.Add(food.Id, food);

        }

        reader.Close();
        Console.WriteLine("loaded food description: " + Foods.Count );
	  }

    public void LoadRoutines(){
        Command.CommandText = "SELECT  FOOD_LME.FdGrp_Cd , FOOD_LME.Foodmoiintake ,FOOD_LME.Vegetableintake ,FOOD_LME.Fruitintake ,FOOD_LME.Oilandanimalfatintake ,FOOD_LME.Grainintake ,FOOD_LME.Meatanddriedbeanintake ,FOOD_LME.Waterequivalents ,FOOD_LME.Waterintake , FD_GROUP.FdGrp_Desc FROM FD_GROUP INNER JOIN FOOD_LME ON FD_GROUP.FdGrp_Cd = FOOD_LME.FdGrp_Cd";
        IDataReader reader = Command.ExecuteReader();

        int count = 0;
        while( reader.Read () ) {
          Routine n =  new Routine();
          n.FoodCode = int.Parse((string)reader["FdGrp_Cd"]);
          // Ordinals count from FdGrp_Cd at 0, so ordinal 2 is Vegetableintake. Ordinal 4 is
          // Oilandanimalfatintake.
          n.Amount = (float)reader.GetDouble(2);
          n.Description = (string)reader["FdGrp_Desc"];
          n.Calories = (float)reader.GetDouble(4);

          // The Hashtable indexer returns null for a missing key, so the first row for a code
          // creates and registers the list.
          ArrayList routines = (ArrayList)RoutinesByFood[n.FoodCode];
          if( routines == null ) {
            routines = new ArrayList();
            RoutinesByFood.Add(n.FoodCode, routines);
          }
          routines.Add(n);
          count++;
        }

        reader.Close();
        // Counts rows, not distinct codes. RoutinesByFood.Count would give the number of codes.
        Console.WriteLine("loaded nutrient category: " + count );
	  }

    public void PrintReport() {
        Console.WriteLine ("printing food nutrient table..." + Metric2.Metrics.GetCount());
        foreach (Food food in Foods.Values) {
            foreach (Metric2 metric in Metric2.Metrics) {
                // The break prints each food at most once, as soon as any metric has a Portions
                // entry for it.
                if (Portions.ContainsKey(food.Id + "_" + metric.GetId())) {
                    Console.WriteLine (food.Description);
                    break;
                }
            }
        }

        Console.WriteLine ("foods without nutrient data:");
        // This second pass prints exactly the foods the first pass skipped. Hashtable.Values gives
        // no fixed order.
        foreach (Food food in Foods.Values) {
            bool found = false;
            foreach (Metric2 metric in Metric2.Metrics) {
                if (Portions.ContainsKey(food.Id + "_" + metric.GetId())) {
                    found = true;
                    break;
                }
            }
            if (!found) {
                Console.WriteLine (food.Description);
            }
        }
    }
	}
