using System;
using System.Windows.Forms;

/// <summary>
/// Picks an exercise by name for Exercise › Edit: the Serving twin of FolderPickerDialog. The
/// list offers "new exercise" (Serving.Default) beside the exercises of the diary.
/// </summary>
public sealed class ExerciseSelectDialog : HelpEnabledForm
{
	private AutoCompleteBox exerciseBox;
	private Label exerciseLabel;

	public ExerciseSelectDialog()
		: base()
	{
		InitializeComponent();
	}

	private void InitializeComponent()
	{
		exerciseBox = new AutoCompleteBox();
		exerciseLabel = new Label();
		SuspendLayout();
		okButton.Location = new System.Drawing.Point(134, 8);
		exerciseBox.SetBorder(new BorderRenderer(ButtonBorderStyle.Inset));
		exerciseBox.Location = new System.Drawing.Point(72, 16);
		exerciseBox.Name = "exerciseBox";
		exerciseBox.Size = new System.Drawing.Size(288, 20);
		exerciseBox.TabIndex = 0;
		exerciseLabel.AutoSize = true;
		exerciseLabel.Location = new System.Drawing.Point(10, 18);
		exerciseLabel.Name = "exerciseLabel";
		exerciseLabel.TabIndex = 102;
		exerciseLabel.Text = "Exercise:";
		AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		ClientSize = new System.Drawing.Size(370, 95);
		Controls.Add(exerciseLabel);
		Controls.Add(exerciseBox);
		Name = "ExerciseSelectDialog";
		Text = "Edit Exercise";
		AddOkClickedHandler(new EventHandler(okButton_Click));
		Controls.SetChildIndex(exerciseBox, 0);
		Controls.SetChildIndex(exerciseLabel, 0);
		ResumeLayout(false);
	}

	private void okButton_Click(object sender, EventArgs e)
	{
		DialogResult = DialogResult.OK;
	}

	/// <summary>
	/// The exercise chosen; Serving.Default asks for a new one, Serving.Empty for none.
	/// </summary>
	public Serving GetSelectedServing()
	{
		return exerciseBox.GetState();
	}
}
