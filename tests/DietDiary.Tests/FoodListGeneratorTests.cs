/*
 * Runs FoodListGenerator as its own process under mono, in a new working folder that holds a
 * sample database built from the tool's SQL script. The tool's standard output is then checked. It
 * must report a row count for each loaded table, then list the foods with nutrient data before the
 * "foods without nutrient data:" heading and the rest after it.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using FoodListGenerator;
using Xunit;

public class FoodListGeneratorTests
{
    /// <summary>
    /// CodeBase gives the URI of the tool assembly; its folder holds FoodListGenerator.exe and the
    /// Sr23.sql script.
    /// </summary>
    private static readonly string ToolFolder = Path.GetDirectoryName(new Uri(typeof(FoodListGeneratorApp).Assembly.CodeBase).LocalPath);

    // A new folder holding the sample database, built from the tool's data script, at the tool's
    // relative database path.
    private static string BuildSampleDatabase()
    {
        string folder = Path.Combine(Path.GetTempPath(), "foodlist" + Guid.NewGuid().ToString("N"));
        // USDADatabasePath is relative; the database is created under the new folder, which later
        // becomes the tool's working folder so the same relative path finds it.
        string path = Path.Combine(folder, FoodListGeneratorApp.USDADatabasePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // The connection string is the provider prefix from OleDbDatabase.Instance.Server followed
        // directly by the file path.
        IDbConnection connection = new OleDbConnection(OleDbDatabase.Instance.Server + path);
        connection.Open();
        IDbCommand command = connection.CreateCommand();
        // The whole script runs as one command text.
        command.CommandText = File.ReadAllText(Path.Combine(ToolFolder, "Sr23.sql"));
        command.ExecuteNonQuery();
        connection.Close();
        return folder;
    }

    [Fact]
    public void ToolLoadsEachTableAndPrintsFoodsWithAndWithoutNutrientData()
    {
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(ToolFolder, "FoodListGenerator.exe") + "\"");
        start.WorkingDirectory = BuildSampleDatabase();
        start.UseShellExecute = false;
        start.RedirectStandardOutput = true;
        Process tool = Process.Start(start);
        // Output is read to the end before waiting for exit; waiting first could block if the tool
        // fills the pipe buffer.
        string output = tool.StandardOutput.ReadToEnd();
        tool.WaitForExit();
        Assert.Equal(0, tool.ExitCode);
        foreach (string count in new string[] { "food: 4", "foodnutrient: 5", "nutrient: 3", "food description: 4", "nutrient category: 3" })
            Assert.Contains("loaded " + count + Environment.NewLine, output);
        // Part 0 is the text before the heading, with the foods that have nutrient data, and part
        // 1 is the text after it.
        string[] report = output.Split(new string[] { "foods without nutrient data:" }, StringSplitOptions.None);
        foreach (string food in new string[] { "Butter, salted", "Cheese, cheddar", "Apples, raw, with skin" })
        {
            Assert.Contains(food, report[0]);
            Assert.DoesNotContain(food, report[1]);
        }
        Assert.DoesNotContain("Broccoli, raw", report[0]);
        Assert.Contains("Broccoli, raw", report[1]);
    }
}
