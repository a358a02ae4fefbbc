using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class StartTests
{
    static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    static void Click(Form dialog, string handler)
    {
        dialog.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });
    }

    [Fact]
    public void ANewPersonIsAddedToTheDiaryAndARenamedOneIsFoundUnderItsNewNameOnly()
    {
        DiaryDocumentManager.OpenDocument(null);
        AccountList accounts = DiaryDocumentManager.GetActiveDocument().GetAccounts();
        Account person = new Account();
        UserEditDialog dialog = new UserEditDialog();
        dialog.SetAccount(person, true);
        ((TextBox)Field(dialog, "nameBox")).Text = " Ann ";
        ((TextBox)Field(dialog, "ageBox")).Text = "40";
        ((TextBox)Field(dialog, "heightBox")).Text = "170";
        ((ComboBox)Field(dialog, "heightUnitBox")).SelectedItem = Amount.Centimeters;
        ((TextBox)Field(dialog, "carbsBox")).Text = "50";
        Click(dialog, "OkButton_Click");
        Assert.Equal(DialogResult.OK, dialog.DialogResult);
        Assert.Same(person, accounts.GetByName("ann"));
        Assert.Equal(40, person.Quantity());
        Assert.Equal(170f, person.Rate());
        Assert.Same(Amount.Centimeters, person.Unit());
        Assert.Equal(50f, person.QuarterRate());

        dialog = new UserEditDialog();
        dialog.SetAccount(person, false);
        ((TextBox)Field(dialog, "nameBox")).Text = "Anna";
        Click(dialog, "OkButton_Click");
        Assert.Null(accounts.GetByName("Ann"));
        Assert.Same(person, accounts.GetByName("Anna"));
        Assert.Equal(2, accounts.Count());
    }

    [Fact]
    public void TheTraceGoesToAFileInAFolderItMakesAndASecondProgramGetsAnotherFile()
    {
        string folder = Path.Combine(Path.GetTempPath(), "trace-" + Guid.NewGuid().ToString("N"));
        string path = folder + "\\Diet\\trace1.log";
        FileTraceListener listener = new FileTraceListener(path);
        Assert.Throws<IOException>(delegate { new FileTraceListener(path); });
        listener.WriteLine("started");
        listener.Close();
        Assert.Equal("started" + Environment.NewLine, File.ReadAllText(Path.Combine(Path.Combine(folder, "Diet"), "trace1.log")));
        Directory.Delete(folder, true);
    }
}
