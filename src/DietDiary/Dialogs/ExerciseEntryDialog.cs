/*
 * Edits one exercise line of the diary: LoadExerciseLine copies the line's values into the text
 * boxes and unit lists, and the OK handler writes them back through SaveObject. Typing an amount,
 * choosing a descriptor in EntryEditorForm or taking a total from ReportForm all lead to
 * UpdateCalories, which recomputes calories from the chosen Serving and the active account's value
 * for the document's current date. The exercise field is shared state: while it is Serving.Empty,
 * the descriptor button builds a new Serving from the entered name, amount and calories instead of
 * editing the existing one. LoadExerciseLine must run before OK is pressed, since SaveObject
 * writes into the loaded line.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DietDiary.Dialogs
{
	public class ExerciseEntryDialog : HelpEnabledForm
	{
		/// <summary>
		/// Descriptor taken from the loaded line; Serving.Empty means none is chosen, which sends
		/// DescriptorHelpButtonClick down its create path and keeps UpdateCalories from overwriting
		/// the calories box.
		/// </summary>
		private Serving exercise;
		private CellFormat exerciseLine;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button detailsButton;
		private System.Windows.Forms.Button descriptorHelpButton;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.Label label23;
		private FilteredTextBox numberEntry;
		private FilteredTextBox caloriesEntry;
		private FilteredTextBox durationEntry;
		private System.Windows.Forms.ComboBox amountUnits;
		private System.Windows.Forms.ComboBox durationUnits;
		private FilteredTextBox distanceEntry;
		private FilteredTextBox numberSetsEntry;
		private FilteredTextBox resistanceEntry;
		private System.Windows.Forms.TextBox notesEntry;
		private System.Windows.Forms.TextBox exerciseNameSearchTextBox;
		/// <summary>
		/// Set by LoadExerciseLine and cleared on the first activation after it, so only that
		/// activation moves focus to the name box; later activations, such as returning from a
		/// child dialog, leave focus where it is.
		/// </summary>
		private bool beenActivated;

		public ExerciseEntryDialog()
		{
			InitializeComponent();
			this.PostInitialization();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExerciseEntryDialog));
			this.label14 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.numberEntry = new FilteredTextBox();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.detailsButton = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.descriptorHelpButton = new System.Windows.Forms.Button();
			this.label16 = new System.Windows.Forms.Label();
			this.caloriesEntry = new FilteredTextBox();
			this.label17 = new System.Windows.Forms.Label();
			this.durationEntry = new FilteredTextBox();
			this.amountUnits = new System.Windows.Forms.ComboBox();
			this.durationUnits = new System.Windows.Forms.ComboBox();
			this.label18 = new System.Windows.Forms.Label();
			this.distanceEntry = new FilteredTextBox();
			this.label19 = new System.Windows.Forms.Label();
			this.numberSetsEntry = new FilteredTextBox();
			this.label22 = new System.Windows.Forms.Label();
			this.label23 = new System.Windows.Forms.Label();
			this.resistanceEntry = new FilteredTextBox();
			this.notesEntry = new System.Windows.Forms.TextBox();
			this.exerciseNameSearchTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(124, 8);
			this.okButton.Name = "OKButton";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(8, 33);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(47, 16);
			this.label14.TabIndex = 44;
			this.label14.Text = "Amount";
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(8, 8);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(51, 16);
			this.label15.TabIndex = 43;
			this.label15.Text = "Exercise";
			// 
			// numberEntry
			// 
			this.numberEntry.SetRestrictInput(false);
			this.numberEntry.SetAllowedKeys(null);
			this.numberEntry.Location = new System.Drawing.Point(96, 31);
			this.numberEntry.SetAllowedChars(DiaryDocumentManager.GetCurrentFileName());
			this.numberEntry.Name = "numberEntry";
			this.numberEntry.Size = new System.Drawing.Size(48, 20);
			this.numberEntry.TabIndex = 1;
			this.numberEntry.Text = "";
			this.numberEntry.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numberEntry.TextChanged += new System.EventHandler(this.OnNumberEntryTextChanged);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// detailsButton
			// 
			this.detailsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.detailsButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.detailsButton.ImageIndex = 1;
			this.detailsButton.ImageList = this.imageList1;
			this.detailsButton.Location = new System.Drawing.Point(328, 29);
			this.detailsButton.Name = "detailsButton";
			this.detailsButton.Size = new System.Drawing.Size(24, 24);
			this.detailsButton.TabIndex = 103;
			this.toolTip1.SetToolTip(this.detailsButton, "View or Edit Exercise Details");
			this.detailsButton.Click += new System.EventHandler(this.DetailsButtonClick);
			// 
			// descriptorHelpButton
			// 
			this.descriptorHelpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.descriptorHelpButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.descriptorHelpButton.ImageIndex = 0;
			this.descriptorHelpButton.ImageList = this.imageList1;
			this.descriptorHelpButton.Location = new System.Drawing.Point(301, 29);
			this.descriptorHelpButton.Name = "descriptorHelpButton";
			this.descriptorHelpButton.Size = new System.Drawing.Size(24, 24);
			this.descriptorHelpButton.TabIndex = 104;
			this.toolTip1.SetToolTip(this.descriptorHelpButton, "Select an Exercise Food");
			this.descriptorHelpButton.Click += new System.EventHandler(this.DescriptorHelpButtonClick);
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(160, 33);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(49, 16);
			this.label16.TabIndex = 106;
			this.label16.Text = "Calories";
			// 
			// caloriesEntry
			// 
			this.caloriesEntry.SetRestrictInput(false);
			this.caloriesEntry.SetAllowedKeys(null);
			this.caloriesEntry.Location = new System.Drawing.Point(217, 31);
			this.caloriesEntry.SetAllowedChars(DiaryDocumentManager.GetCurrentFileName());
			this.caloriesEntry.Name = "caloriesEntry";
			this.caloriesEntry.Size = new System.Drawing.Size(48, 20);
			this.caloriesEntry.TabIndex = 2;
			this.caloriesEntry.Text = "";
			this.caloriesEntry.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(8, 58);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(51, 16);
			this.label17.TabIndex = 108;
			this.label17.Text = "Duration";
			// 
			// durationEntry
			// 
			this.durationEntry.SetRestrictInput(false);
			this.durationEntry.SetAllowedKeys(null);
			this.durationEntry.Location = new System.Drawing.Point(96, 56);
			this.durationEntry.SetAllowedChars(DiaryDocumentManager.GetCurrentFileName());
			this.durationEntry.Name = "durationEntry";
			this.durationEntry.Size = new System.Drawing.Size(48, 20);
			this.durationEntry.TabIndex = 3;
			this.durationEntry.Text = "";
			this.durationEntry.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// amountUnits
			// 
			this.amountUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.amountUnits.Location = new System.Drawing.Point(160, 56);
			this.amountUnits.Name = "amountUnits";
			this.amountUnits.Size = new System.Drawing.Size(64, 21);
			this.amountUnits.TabIndex = 4;
			// 
			// durationUnits
			// 
			this.durationUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.durationUnits.Location = new System.Drawing.Point(160, 81);
			this.durationUnits.Name = "durationUnits";
			this.durationUnits.Size = new System.Drawing.Size(64, 21);
			this.durationUnits.TabIndex = 6;
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(8, 83);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(48, 16);
			this.label18.TabIndex = 111;
			this.label18.Text = "Distance";
			// 
			// distanceEntry
			// 
			this.distanceEntry.SetRestrictInput(false);
			this.distanceEntry.SetAllowedKeys(null);
			this.distanceEntry.Location = new System.Drawing.Point(96, 81);
			this.distanceEntry.SetAllowedChars(DiaryDocumentManager.GetCurrentFileName());
			this.distanceEntry.Name = "distanceEntry";
			this.distanceEntry.Size = new System.Drawing.Size(48, 20);
			this.distanceEntry.TabIndex = 5;
			this.distanceEntry.Text = "";
			this.distanceEntry.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(8, 108);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(34, 16);
			this.label19.TabIndex = 114;
			this.label19.Text = "Sets";
			// 
			// numberSetsEntry
			// 
			this.numberSetsEntry.SetRestrictInput(false);
			this.numberSetsEntry.SetAllowedKeys(null);
			this.numberSetsEntry.Location = new System.Drawing.Point(96, 106);
			this.numberSetsEntry.SetAllowedChars(DiaryDocumentManager.GetCurrentFileName());
			this.numberSetsEntry.Name = "numberSetsEntry";
			this.numberSetsEntry.Size = new System.Drawing.Size(48, 20);
			this.numberSetsEntry.TabIndex = 7;
			this.numberSetsEntry.Text = "";
			this.numberSetsEntry.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label22
			// 
			this.label22.AutoSize = true;
			this.label22.Location = new System.Drawing.Point(8, 133);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(37, 16);
			this.label22.TabIndex = 116;
			this.label22.Text = "Reps";
			// 
			// label23
			// 
			this.label23.AutoSize = true;
			this.label23.Location = new System.Drawing.Point(160, 108);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(30, 16);
			this.label23.TabIndex = 118;
			this.label23.Text = "Wgt";
			// 
			// resistanceEntry
			// 
			this.resistanceEntry.SetRestrictInput(false);
			this.resistanceEntry.SetAllowedKeys(null);
			this.resistanceEntry.Location = new System.Drawing.Point(200, 106);
			this.resistanceEntry.SetAllowedChars(DiaryDocumentManager.GetCurrentFileName());
			this.resistanceEntry.Name = "resistanceEntry";
			this.resistanceEntry.Size = new System.Drawing.Size(48, 20);
			this.resistanceEntry.TabIndex = 8;
			this.resistanceEntry.Text = "";
			this.resistanceEntry.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// notesEntry
			// 
			this.notesEntry.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.notesEntry.Location = new System.Drawing.Point(8, 152);
			this.notesEntry.Multiline = true;
			this.notesEntry.Name = "notesEntry";
			this.notesEntry.Size = new System.Drawing.Size(344, 94);
			this.notesEntry.TabIndex = 9;
			this.notesEntry.Text = "";
			// 
			// exerciseNameSearchTextBox
			// 
			this.exerciseNameSearchTextBox.Location = new System.Drawing.Point(96, 6);
			this.exerciseNameSearchTextBox.Name = "exerciseNameSearchTextBox";
			this.exerciseNameSearchTextBox.Size = new System.Drawing.Size(256, 20);
			this.exerciseNameSearchTextBox.TabIndex = 119;
			this.exerciseNameSearchTextBox.Text = "";
			// 
			// ExerciseEntryDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(360, 293);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.exerciseNameSearchTextBox,
						this.notesEntry,
						this.label23,
						this.resistanceEntry,
						this.label22,
						this.label19,
						this.numberSetsEntry,
						this.durationUnits,
						this.label18,
						this.distanceEntry,
						this.amountUnits,
						this.label17,
						this.durationEntry,
						this.label16,
						this.caloriesEntry,
						this.descriptorHelpButton,
						this.detailsButton,
						this.label14,
						this.label15,
						this.numberEntry});
			this.helpProvider.SetHelpKeyword(this, "ExerciseEntryDialog");
			this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Name = "ExerciseEntryDialog";
			this.helpProvider.SetShowHelp(this, true);
			this.Text = "Add Exercise Entry";
			this.Activated += new System.EventHandler(this.OnExerciseEntryDialogActivated);
			this.Controls.SetChildIndex(this.numberEntry, 0);
			this.Controls.SetChildIndex(this.label15, 0);
			this.Controls.SetChildIndex(this.label14, 0);
			this.Controls.SetChildIndex(this.detailsButton, 0);
			this.Controls.SetChildIndex(this.descriptorHelpButton, 0);
			this.Controls.SetChildIndex(this.caloriesEntry, 0);
			this.Controls.SetChildIndex(this.label16, 0);
			this.Controls.SetChildIndex(this.durationEntry, 0);
			this.Controls.SetChildIndex(this.label17, 0);
			this.Controls.SetChildIndex(this.amountUnits, 0);
			this.Controls.SetChildIndex(this.distanceEntry, 0);
			this.Controls.SetChildIndex(this.label18, 0);
			this.Controls.SetChildIndex(this.durationUnits, 0);
			this.Controls.SetChildIndex(this.numberSetsEntry, 0);
			this.Controls.SetChildIndex(this.label19, 0);
			this.Controls.SetChildIndex(this.label22, 0);
			this.Controls.SetChildIndex(this.resistanceEntry, 0);
			this.Controls.SetChildIndex(this.label23, 0);
			this.Controls.SetChildIndex(this.notesEntry, 0);
			this.Controls.SetChildIndex(this.exerciseNameSearchTextBox, 0);
			this.ResumeLayout(false);

		}
		#endregion

		private void PostInitialization()
		{
			// These display names are the only choices in the two DropDownList boxes; SaveObject
			// stores whatever the box's Text holds.
			this.amountUnits.Items.Add(Amount.Minutes.GetDisplayName());
			this.amountUnits.Items.Add(Amount.Time.GetDisplayName());
			this.durationUnits.Items.Add(Amount.Miles.GetDisplayName());
			this.durationUnits.Items.Add(Amount.Kilometers.GetDisplayName());
			// The buttons' art is missing (the .resx has no image stream): blank placeholders stand
			// for the two images, which Mono needs to paint the buttons.
			this.imageList1.Images.Add(new System.Drawing.Bitmap(16, 16));
			this.imageList1.Images.Add(new System.Drawing.Bitmap(16, 16));

			// Hooked to the OK button, not to the form's Load event, so saving happens when OK is
			// clicked.
			base.AddOkClickedHandler(new EventHandler(this.OnExerciseEntryDialogLoad));
		}

		public void LoadExerciseLine(CellFormat exerciseLine)
		{
			this.exerciseLine = exerciseLine;
			// The line's style definition becomes the working descriptor; SaveObject later writes
			// its Quantity back as the style id.
			exercise = this.exerciseLine.GetStyleDefinition();

			exerciseNameSearchTextBox.Text = this.exerciseLine.GetPrefix();
			this.numberEntry.Text = Utils.FormatFloat(this.exerciseLine.GetAmount());
			this.caloriesEntry.Text = Utils.FormatFloat(this.exerciseLine.GetComputedAmount());
			this.durationEntry.Text = Utils.FormatFloat(this.exerciseLine.GetSecondaryAmount());
			this.amountUnits.Text = this.exerciseLine.GetSecondaryUnit();
			this.distanceEntry.Text = Utils.FormatFloat(this.exerciseLine.GetTertiaryAmount());
			this.durationUnits.Text = this.exerciseLine.GetTertiaryUnit();
			this.numberSetsEntry.Text = Utils.FormatFloat(this.exerciseLine.GetMinimumAmount());
			this.resistanceEntry.Text = Utils.FormatFloat(this.exerciseLine.GetMaximumAmount());
			this.notesEntry.Text = this.exerciseLine.GetSuffix();

			this.beenActivated = true;
		}

		private bool SaveObject()
		{
			// The line keeps the descriptor's Quantity as its style id, so a descriptor picked or
			// created in this dialog takes effect here. The method returns true in every case, so
			// OK always closes the dialog.
			this.exerciseLine.SetStyleId(exercise.Quantity);
			this.exerciseLine.SetPrefix(exerciseNameSearchTextBox.Text);
			// Each numeric box goes through ParseFloatOrDefault, so text that does not parse is
			// stored as that method's default rather than rejected.
			this.exerciseLine.SetAmount(Utils.ParseFloatOrDefault(this.numberEntry.Text));
			this.exerciseLine.SetComputedAmount(Utils.ParseFloatOrDefault(this.caloriesEntry.Text));
			this.exerciseLine.SetSecondaryAmount(Utils.ParseFloatOrDefault(this.durationEntry.Text));
			this.exerciseLine.SetSecondaryUnit(this.amountUnits.Text);
			this.exerciseLine.SetTertiaryAmount(Utils.ParseFloatOrDefault(this.distanceEntry.Text));
			this.exerciseLine.SetTertiaryUnit(this.durationUnits.Text);
			this.exerciseLine.SetMinimumAmount(Utils.ParseFloatOrDefault(this.numberSetsEntry.Text));
			this.exerciseLine.SetMaximumAmount(Utils.ParseFloatOrDefault(this.resistanceEntry.Text));
			this.exerciseLine.SetSuffix(this.notesEntry.Text);

			return true;
		}

		private void ShowError(string message)
		{
		MessageBox.Show(this, message, "Diet Diary", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		private bool ShowConfirmDelete(string message)
		{
		return MessageBox.Show(this, message, "Diet Diary", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes;
		}

		#region Properties
		public CellFormat ExerciseLine
		{
			get
			{
				return this.exerciseLine;
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Registered through base.AddOkClickedHandler; closes with OK after saving.
		/// </summary>
		private void OnExerciseEntryDialogLoad(object sender, System.EventArgs e)
		{
			if (this.SaveObject())
				this.DialogResult = DialogResult.OK;
		}
		private void OnExerciseEntryDialogActivated(object sender, System.EventArgs e)
		{
			if (this.beenActivated)
				{
				this.exerciseNameSearchTextBox.Focus();
				this.exerciseNameSearchTextBox.SelectAll();
				this.beenActivated = false;
				}
		}
		private void DescriptorHelpButtonClick(object sender, System.EventArgs e)
		{
			EntryEditorForm edc;
			Serving edd;

			// With no descriptor, a new Serving built from the typed fields is opened in create
			// mode (LoadItem with true); it is adopted only if the editor returns OK, so
			// cancelling leaves exercise as Serving.Empty.
			if (this.exercise == Serving.Empty)
				{
				edd = this.BuildExerciseDescriptor();
				edc = new EntryEditorForm();
				Utils.CenterOnScreen(edc);
				edc.LoadItem(edd, true);
				edc.ShowDialog(this);

				if (edc.DialogResult == DialogResult.OK)
					{
					this.exerciseNameSearchTextBox.Text = edd.Label;
					this.exercise = edd;
					this.UpdateCalories();
					}
				}
			else
				{
				// With a descriptor, the editor opens it with actions hidden; on OK the name box
				// is refilled from this.exercise.Label, picking up a label changed in the editor.
				edc = new EntryEditorForm();
				Utils.CenterOnScreen(edc);
				edc.LoadItem(this.exercise, false);
				edc.SetActionsVisible(false);
				edc.ShowDialog(this);
				if (edc.DialogResult == DialogResult.OK)
					{
					this.exerciseNameSearchTextBox.Text = this.exercise.Label;
					this.UpdateCalories();
					}
				}
			// Disposed after either branch, because a form shown with ShowDialog is not disposed
			// when it closes.
			edc.Dispose();
		}
		private Serving BuildExerciseDescriptor()
		{
			Serving ed = new Serving();

			ed.Label = this.exerciseNameSearchTextBox.Text;
			// ParseFloatOrZero is used here, unlike ParseFloatOrDefault elsewhere, so an
			// unparsable amount or calorie value becomes 0 in the new descriptor.
			ed.BaseWeight = Utils.ParseFloatOrZero(this.numberEntry.Text);
			ed.Weight = Utils.ParseFloatOrZero(this.caloriesEntry.Text);
			// Looks up Definition.Preset01 at the current clock time, not at the document's
			// current date used by UpdateCalories; when nothing is found, Factor and UnitName keep
			// the new Serving's own values.
			Allocation category = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount().FindValue(Definition.Preset01, DateTime.Now);
			if (category != null)
				{
				ed.Factor = category.GetValue();
				ed.UnitName = category.GetUnitName();
				}
			return ed;
		}
		private void OnNumberEntryTextChanged(object sender, System.EventArgs e)
		{
			this.UpdateCalories();
		}
		private void UpdateCalories()
		{
			// if we don't have a valid descriptor or an amount, just return
			float amt = Utils.ParseFloatOrDefault(this.numberEntry.Text);
			// Recalculates only when a descriptor is set and the parsed amount differs from
			// DiaryDocumentManager.ScaleFactor; otherwise the calories box keeps what was typed.
			if (	(this.exercise != Serving.Empty) &&
					(amt != DiaryDocumentManager.ScaleFactor)	)
				{
				Account pa = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
				DateTime dt = DiaryDocumentManager.GetActiveDocument().GetCurrentDate();
				// Math.Round on a double rounds halves to even: a computed 152.5 becomes 152 and
				// 153.5 becomes 154.
				float newCals = (float)Math.Round((double)this.exercise.ComputeAmount(amt, pa.GetAmount(Definition.Preset01, dt)));
				this.caloriesEntry.Text = Utils.FormatFloat(newCals);
				}
		}
		private void DetailsButtonClick(object sender, System.EventArgs e)
		{
			ReportForm edd = new ReportForm();
			// ReportForm is seeded with the current name and amount and is shown without an owner.
			edd.ShowResult(this.exerciseNameSearchTextBox.Text, Utils.ParseFloatOrDefault(this.numberEntry.Text), false);
			edd.ShowDialog();
			if (edd.DialogResult == DialogResult.OK)
				{
				// Setting the text raises TextChanged, which already calls UpdateCalories when the
				// text actually changes; the explicit call also covers an unchanged value.
				this.numberEntry.Text = Utils.FormatFloat(edd.GetAccumulator());
				this.UpdateCalories();
				}
		}
		#endregion
	}
}
