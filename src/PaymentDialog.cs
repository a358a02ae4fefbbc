/*
 * A small fixed dialog that lists the registered activity levels. For the chosen level it shows
 * the rounded result of Utils.CalculateBasalRate on the sex, weight, height and age passed to
 * Initialize. The label is recomputed on every selection change, so Initialize must store the
 * profile before it selects a level.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Asks for the activity level and shows the daily energy need that follows from the person's
/// profile (Account.PromptAmount); Result is the need for the chosen level.
/// </summary>
public sealed class PaymentDialog : Form
{
    private ComboBox gradeComboBox = new ComboBox();
    private Label resultLabel = new Label();
    private bool isMale;
    private double weight;
    private double height;
    private float age;

    public PaymentDialog()
    {
        Button okButton = new Button();
        Button cancelButton = new Button();
        gradeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        gradeComboBox.SetBounds(8, 8, 200, 21);
        foreach (ActivityLevel level in ActivityLevel.Registry)
            gradeComboBox.Items.Add(level);
        gradeComboBox.SelectedIndexChanged += new EventHandler(gradeComboBox_SelectedIndexChanged);
        resultLabel.SetBounds(8, 36, 200, 20);
        okButton.SetBounds(216, 8, 75, 23);
        okButton.Text = "OK";
        okButton.DialogResult = DialogResult.OK;
        cancelButton.SetBounds(216, 36, 75, 23);
        cancelButton.Text = "Cancel";
        cancelButton.DialogResult = DialogResult.Cancel;
        AcceptButton = okButton;
        CancelButton = cancelButton;
        ClientSize = new Size(300, 68);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        Controls.AddRange(new Control[] { gradeComboBox, resultLabel, okButton, cancelButton });
    }

    public void Initialize(bool isMale, float weight, float height, int age, ActivityLevel grade)
    {
        this.isMale = isMale;
        this.weight = weight;
        this.height = height;
        this.age = age;
        // Setting SelectedItem raises SelectedIndexChanged when the index changes, and that
        // handler reads the fields set just above. A grade missing from the list leaves the index
        // at -1, and the first level is chosen instead.
        gradeComboBox.SelectedItem = grade;
        if (gradeComboBox.SelectedIndex < 0 && gradeComboBox.Items.Count > 0)
            gradeComboBox.SelectedIndex = 0;
    }

    public ActivityLevel SelectedGrade()
    {
        return (ActivityLevel)gradeComboBox.SelectedItem;
    }

    public double Result()
    {
        // Returns 0 before Initialize has selected a level, or when ActivityLevel.Registry is
        // empty.
        return SelectedGrade() == null ? 0d : Utils.CalculateBasalRate(isMale, weight, height, age, SelectedGrade(), false);
    }

    private void gradeComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Math.Round rounds halves to the even neighbour, so 2143.5 shows 2144 and 2144.5 also
        // shows 2144.
        resultLabel.Text = Math.Round(Result()).ToString();
    }
}
