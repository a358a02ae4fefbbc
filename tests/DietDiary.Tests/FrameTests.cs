/*
 * Drives the shared DiaryDocumentManager end to end. One test saves a new diary twice into a
 * temporary folder. Another undoes and redoes a food added through the command bus while watching
 * the Edit menu. The rest write and read back the profile XML and notify entry-added subscribers.
 * All tests work on the manager's single active document and profile, so each one opens a fresh
 * document or reads back only the values it wrote itself.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

public class FrameTests
{
    /// <summary>
    /// A fresh folder per call keeps each run's diary and backup files apart.
    /// </summary>
    static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "frame-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    [Fact]
    public void SaveWritesTheDiaryKeepsTheOldCopyAndRecordsTheFile()
    {
        string folder = NewFolder();
        string path = Path.Combine(folder, "week.dbx");
        Assert.True(DiaryDocumentManager.OpenDocument(null));
        DiaryDocumentManager.GetActiveDocument().GetCurrentAccount().Name("Ann");
        // The first save passes false and leaves no old copy. The document is then marked modified
        // again, and the second save passes true; it finds the file already there and keeps it as
        // week(old), the name without its extension.
        Assert.True(DiaryDocumentManager.SaveToPath(path, false));
        DiaryDocumentManager.GetActiveDocument().SetModified(true);

        Assert.True(DiaryDocumentManager.SaveToPath(path, true));

        Assert.True(File.Exists(Path.Combine(folder, "week(old)")));
        Assert.False(DiaryDocumentManager.GetActiveDocument().IsModified());
        Assert.Equal(path, DiaryDocumentManager.GetFileHistory().GetRecentFiles()[0]);
        Assert.Equal(path, DiaryDocumentManager.GetProfile().GetString(ChangeKind.RecentFile));
        Assert.True(DiaryDocumentManager.OpenDocument(path));
        Assert.Equal("Ann", DiaryDocumentManager.GetActiveDocument().GetCurrentAccount().Name());
    }

    [Fact]
    public void UndoAndRedoOfANewFoodRestoreTheDiaryAndEnableTheEditMenu()
    {
        Assert.True(DiaryDocumentManager.OpenDocument(null));
        DiaryDocument document = DiaryDocumentManager.GetActiveDocument();
        CommandBus bus = DiaryDocumentManager.GetReminders();
        PopupMenuItem edit = new PopupMenuItem("&Edit");
        ActionMenuItem undo = MenuFactory.CreateMenuItem(ActionId.Undo, bus, 10);
        ActionMenuItem redo = MenuFactory.CreateMenuItem(ActionId.Redo, bus, 20);
        edit.MenuItems.Add(undo);
        edit.MenuItems.Add(redo);
        // Enabled states are taken from the bus when the menu pops up, so every check follows a
        // popup; with nothing executed yet, undo is off.
        Popup(edit);
        Assert.False(undo.Enabled);

        FoodItem food = new FoodItem();
        food.SetName("Oat flakes");
        // Executing OpenListCommand adds the food to the document as the only undoable step, so
        // after one undo there is nothing left to undo.
        bus.Execute(new OpenListCommand(food));
        Popup(edit);
        Assert.True(undo.Enabled);
        Assert.False(redo.Enabled);

        undo.PerformClick();
        Assert.DoesNotContain(food, document.GetFoodItems().Cast<FoodItem>());
        Popup(edit);
        Assert.False(undo.Enabled);
        redo.PerformClick();
        Assert.Contains(food, document.GetFoodItems().Cast<FoodItem>());
    }

    /// <summary>
    /// Calls the protected MenuItem.OnPopup by reflection in place of the user opening the menu.
    /// </summary>
    static void Popup(MenuItem menu)
    {
        typeof(MenuItem).GetMethod("OnPopup", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(menu, new object[] { EventArgs.Empty });
    }

    [Fact]
    public void ProfileKeepsTheWindowTheBarsAndTheRecentFiles()
    {
        DiaryProfile profile = DiaryDocumentManager.GetProfile();
        profile.SetValue(ChangeKind.FramePosition, new Rectangle(10, 20, 640, 480));
        profile.SetValue(ChangeKind.IsToolbarVisible, false);
        profile.SetValue(ChangeKind.IsWindowMaximized, true);
        // b is added before a; the history keeps the latest first, so the list read back starts
        // with a.
        DiaryDocumentManager.GetFileHistory().AddRecentFile("/tmp/b.dbx");
        DiaryDocumentManager.GetFileHistory().AddRecentFile("/tmp/a.dbx");

        DiaryDocumentManager.SaveProfileXml();

        DiaryProfile read = new DiaryProfile();
        XmlTextReader reader = new XmlTextReader(new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\tortetor_announcements\\tortetor_report.xml", FileMode.Open, FileAccess.Read));
        read.ReadXml(reader);
        reader.Close();
        Assert.Equal(new Rectangle(10, 20, 640, 480), read.GetRectangle(ChangeKind.FramePosition));
        Assert.False(read.GetBool(ChangeKind.IsToolbarVisible));
        Assert.True(read.GetBool(ChangeKind.IsWindowMaximized));
        // Never set in this test, so true is the value the profile already held.
        Assert.True(read.GetBool(ChangeKind.IsStatusbarVisible));
        Assert.Equal(new string[] { "/tmp/a.dbx", "/tmp/b.dbx" }, read.GetStrings(ChangeKind.RecentFiles).Take(2).ToArray());
    }

    [Fact]
    public void AnEntryAddedReachesItsSubscribersAndMarksTheDiaryModified()
    {
        Assert.True(DiaryDocumentManager.OpenDocument(null));
        FoodItem heard = null;
        EntryAddedHandler handler = delegate(FoodItem item) { heard = item; };
        DiaryDocumentManager.AddEntryAddedHandler(handler);
        FoodItem food = new FoodItem();
        food.SetName("Rye bread");

        DiaryDocumentManager.GetReminders().Execute(new OpenListCommand(food));
        // Removed at once because the manager is shared, and later tests' additions would
        // otherwise still reach this handler.
        DiaryDocumentManager.RemoveEntryAddedHandler(handler);

        Assert.Same(food, heard);
        Assert.True(DiaryDocumentManager.GetActiveDocument().IsModified());
    }
}
