/*
 * A form that lays out one labelled row per profile field, fills the rows from an Account in
 * SetAccount, and writes them back into the same Account when OK is clicked. The OK handler first
 * checks the name and then parses every number. Only when both checks pass does it change the
 * account, re-register it in the active document's list and raise the added or changed event.
 * SetAccount must run before OK is handled, since the handler uses the stored account.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Edits a person's profile: name, sex, age, height, activity level, the start weight, date and
/// goal, the weekly change, and the shares of energy from carbohydrate, protein, fat and alcohol.
/// On OK a new person is added to the active diary; a name already used there, an empty name or
/// a number that does not read keeps the dialog open.
/// </summary>
public sealed class UserEditDialog : HelpEnabledForm
{
	private Account account;
	private bool isNew;
	/// <summary>
	/// Counts the rows added so far. AddRow uses it for each row's y position, and the constructor
	/// uses it for the client height.
	/// </summary>
	private int rows;
	private TextBox nameBox = new TextBox();
	private ComboBox sexBox = NewList(ItemKind.Registry);
	private TextBox ageBox = new TextBox();
	private TextBox heightBox = new TextBox();
	/// <summary>
	/// Each unit list holds just two Amounts. The DropDownList style set in NewList allows nothing
	/// else to be chosen.
	/// </summary>
	private ComboBox heightUnitBox = NewList(new Amount[] { Amount.Inches, Amount.Centimeters });
	private ComboBox activityBox = NewList(ActivityLevel.Registry);
	private DateTimePicker startDateBox = new DateTimePicker();
	private TextBox startWeightBox = new TextBox();
	private ComboBox startWeightUnitBox = NewList(new Amount[] { Amount.Pounds, Amount.Kilograms });
	private TextBox goalWeightBox = new TextBox();
	private ComboBox goalWeightUnitBox = NewList(new Amount[] { Amount.Pounds, Amount.Kilograms });
	private TextBox weeklyBox = new TextBox();
	private ComboBox weeklyUnitBox = NewList(new Amount[] { Amount.Pounds, Amount.Kilograms });
	private TextBox carbsBox = new TextBox();
	private TextBox proteinBox = new TextBox();
	private TextBox fatBox = new TextBox();
	private TextBox alcoholBox = new TextBox();

	public UserEditDialog()
	{
		SuspendLayout();
		AddRow("Name", nameBox, null);
		AddRow("Sex", sexBox, null);
		AddRow("Age", ageBox, null);
		AddRow("Height", heightBox, heightUnitBox);
		AddRow("Activity", activityBox, null);
		AddRow("Start date", startDateBox, null);
		AddRow("Start weight", startWeightBox, startWeightUnitBox);
		AddRow("Goal weight", goalWeightBox, goalWeightUnitBox);
		AddRow("Change a week", weeklyBox, weeklyUnitBox);
		AddRow("Carbohydrate %", carbsBox, null);
		AddRow("Protein %", proteinBox, null);
		AddRow("Fat %", fatBox, null);
		AddRow("Alcohol %", alcoholBox, null);
		// There are 13 rows of 26 pixels, so 13 * 26 + 56 gives a client height of 394.
		ClientSize = new Size(320, rows * 26 + 56);
		Text = "Person";
		AddOkClickedHandler(new EventHandler(OkButton_Click));
		ResumeLayout(false);
	}

	private static ComboBox NewList(System.Collections.IEnumerable items)
	{
		ComboBox box = new ComboBox();
		box.DropDownStyle = ComboBoxStyle.DropDownList;
		foreach (object item in items)
			box.Items.Add(item);
		return box;
	}

	private void AddRow(string text, Control box, Control unitBox)
	{
		Label label = new Label();
		label.Text = text;
		// Labels sit 2 pixels lower than the box on the same row. A box with a unit list is 110
		// wide, so the list fits at x 240 and ends at 305, within the 320-pixel client width.
		label.Location = new Point(10, 12 + rows * 26);
		label.Size = new Size(110, 20);
		box.Location = new Point(125, 10 + rows * 26);
		box.Size = new Size(unitBox == null ? 180 : 110, 20);
		Controls.Add(label);
		Controls.Add(box);
		if (unitBox != null)
		{
			unitBox.Location = new Point(240, 10 + rows * 26);
			unitBox.Size = new Size(65, 20);
			Controls.Add(unitBox);
		}
		rows++;
	}

	/// <summary>
	/// Each field read here is written back through the same Account accessor in OkButton_Click, so
	/// adding a field means changing both methods. A value that is not in a list leaves that list
	/// with no selection.
	/// </summary>
	public void SetAccount(Account account, bool isNew)
	{
		this.account = account;
		this.isNew = isNew;
		nameBox.Text = account.Name();
		sexBox.SelectedItem = account.Category();
		ageBox.Text = account.Quantity().ToString();
		heightBox.Text = account.Rate().ToString();
		heightUnitBox.SelectedItem = account.Unit();
		activityBox.SelectedItem = account.Grade();
		startDateBox.Value = account.BaseDate();
		startWeightBox.Text = account.Total().ToString();
		startWeightUnitBox.SelectedItem = account.TotalUnit();
		goalWeightBox.Text = account.Paid().ToString();
		goalWeightUnitBox.SelectedItem = account.PaidUnit();
		weeklyBox.Text = account.Duration().ToString();
		weeklyUnitBox.SelectedItem = account.DurationUnit();
		carbsBox.Text = account.QuarterRate().ToString();
		proteinBox.Text = account.HalfRate().ToString();
		fatBox.Text = account.ThirdRate().ToString();
		alcoholBox.Text = account.WeeklyRate().ToString();
	}

	private void OkButton_Click(object sender, EventArgs e)
	{
		string name = nameBox.Text.Trim();
		AccountList accounts = DiaryDocumentManager.GetActiveDocument().GetAccounts();
		// The comparison is by reference, so the account being edited may keep its own name.
		Account other = name == string.Empty ? null : accounts.GetByName(name);
		if (name == string.Empty || (other != null && other != account))
		{
			MessageBox.Show(this, name == string.Empty ? "Please enter a name." : "This name is already used.", Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			nameBox.Focus();
			return;
		}
		int age;
		float height, startWeight, goalWeight, weekly, carbs, protein, fat, alcohol;
		// All numbers are parsed in the current culture before anything is changed, so a failed
		// parse leaves the account as it was.
		try
		{
			age = int.Parse(ageBox.Text);
			height = float.Parse(heightBox.Text);
			startWeight = float.Parse(startWeightBox.Text);
			goalWeight = float.Parse(goalWeightBox.Text);
			weekly = float.Parse(weeklyBox.Text);
			carbs = float.Parse(carbsBox.Text);
			protein = float.Parse(proteinBox.Text);
			fat = float.Parse(fatBox.Text);
			alcohol = float.Parse(alcoholBox.Text);
		}
		catch (Exception ex) when (ex is FormatException || ex is OverflowException)
		{
			MessageBox.Show(this, "Please enter numbers.", Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return;
		}
		// The list is keyed by name, so the person leaves it under the old name and comes back
		// under the new one.
		if (!isNew)
			accounts.Remove(account);
		account.Name(name);
		account.Category((ItemKind)sexBox.SelectedItem);
		account.Quantity(age);
		account.Rate(height);
		account.Unit((Amount)heightUnitBox.SelectedItem);
		account.Grade((ActivityLevel)activityBox.SelectedItem);
		account.BaseDate(startDateBox.Value);
		account.Total(startWeight);
		account.TotalUnit((Amount)startWeightUnitBox.SelectedItem);
		account.Paid(goalWeight);
		account.PaidUnit((Amount)goalWeightUnitBox.SelectedItem);
		account.Duration(weekly);
		account.DurationUnit((Amount)weeklyUnitBox.SelectedItem);
		account.QuarterRate(carbs);
		account.HalfRate(protein);
		account.ThirdRate(fat);
		account.WeeklyRate(alcohol);
		// The account is added back whether it is new or not; for an existing one this pairs with
		// the Remove above.
		accounts.Add(account);
		if (isNew)
			DiaryDocumentManager.RaiseSectionAdded(account);
		else
			DiaryDocumentManager.RaiseSectionChanged(account);
		// Setting DialogResult closes the modal dialog. The early returns above leave it unset.
		DialogResult = DialogResult.OK;
	}
}
