/*
 * Edits one ActivityEntry: its notes text, its amount and amount unit, and the nutrition values
 * shown in a NutritionEditor hosted in fmvFoodPlan. LoadFoodLine must be called before the dialog
 * is shown; it copies the entry into the controls and fills the unit list from the entry's
 * FoodItem. Changes to the amount or unit recompute nutrition from that FoodItem into the editor.
 * The two toolbar buttons open a FormulaEditorForm or a FoodPickerDialog, and their results feed
 * back into the same controls. Values are written back to the entry only when OK passes
 * _verifyFoodEntryData.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Resources;

namespace DietDiary.Dialogs
{
	public class FoodEntryDialog : HelpEnabledForm
	{
		private ActivityEntry _foodLine;
		private FoodItem _foodInfoItem;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbFoodLineAmountUnit;
        private FilteredTextBox numFoodLineAmount;
        private System.ComponentModel.IContainer components;
        private HostPanel fmvFoodPlan;
        private System.Windows.Forms.ImageList imlToolbarIcons;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btnAddFood;
        private System.Windows.Forms.Button btnEditFood;
        /// <summary>
        /// Set at the end of LoadFoodLine and cleared by the first Activated event, so focus jumps
        /// to the notes box only once.
        /// </summary>
        private bool firstActivated;
        private System.Windows.Forms.TextBox textBox1;
        /// <summary>
        /// True only while LoadFoodLine fills the controls. The TextChanged handler checks it, so
        /// the text set there does not trigger a nutrition recalculation.
        /// </summary>
        private bool justLoaded;

		public FoodEntryDialog()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            InitializeDialog();
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
			ResourceManager resources = new ResourceManager(typeof(FoodEntryDialog));
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cbFoodLineAmountUnit = new System.Windows.Forms.ComboBox();
            this.numFoodLineAmount = new FilteredTextBox();
            this.fmvFoodPlan = new HostPanel();
            this.imlToolbarIcons = new System.Windows.Forms.ImageList(this.components);
            this.btnAddFood = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnEditFood = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(148, 8);
            this.okButton.Name = "_exceptionDisplayer";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 16);
            this.label2.TabIndex = 44;
            this.label2.Text = "Amount:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(33, 16);
            this.label3.TabIndex = 43;
            this.label3.Text = "Label:";
            // 
            // cbFoodLineAmountUnit
            // 
            this.cbFoodLineAmountUnit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.cbFoodLineAmountUnit.ItemHeight = 13;
            this.cbFoodLineAmountUnit.Location = new System.Drawing.Point(152, 37);
            this.cbFoodLineAmountUnit.Name = "cbFoodLineAmountUnit";
            this.cbFoodLineAmountUnit.Size = new System.Drawing.Size(168, 21);
            this.cbFoodLineAmountUnit.TabIndex = 2;
            this.cbFoodLineAmountUnit.TextChanged += new System.EventHandler(this._amountUnitChanged);
            // 
            // numFoodLineAmount
            // 
            this.numFoodLineAmount.SetRestrictInput(false);
            this.numFoodLineAmount.SetAllowedKeys(null);
            this.numFoodLineAmount.Location = new System.Drawing.Point(96, 37);
            this.numFoodLineAmount.SetAllowedChars("0");
            this.numFoodLineAmount.Name = "numFoodLineAmount";
            this.numFoodLineAmount.Size = new System.Drawing.Size(48, 20);
            this.numFoodLineAmount.TabIndex = 1;
            this.numFoodLineAmount.Text = "";
            this.numFoodLineAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numFoodLineAmount.TextChanged += new System.EventHandler(this._amountUnitChanged);
            // 
            // fmvFoodPlan
            // 
            this.fmvFoodPlan.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fmvFoodPlan.BackColor = System.Drawing.Color.White;
            this.fmvFoodPlan.SetBorder(null);
            this.fmvFoodPlan.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.fmvFoodPlan.Location = new System.Drawing.Point(8, 72);
            this.fmvFoodPlan.Name = "fmvFoodPlan";
            this.fmvFoodPlan.Size = new System.Drawing.Size(368, 336);
            this.fmvFoodPlan.TabIndex = 3;
            this.fmvFoodPlan.TabStop = false;
            // 
            // imlToolbarIcons
            // 
            this.imlToolbarIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imlToolbarIcons.ImageSize = new System.Drawing.Size(16, 16);
            this.imlToolbarIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlToolbarIcons.ImageStream")));
            this.imlToolbarIcons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btnAddFood
            // 
            this.btnAddFood.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddFood.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnAddFood.ImageIndex = 1;
            this.btnAddFood.ImageList = this.imlToolbarIcons;
            this.btnAddFood.Location = new System.Drawing.Point(352, 35);
            this.btnAddFood.Name = "btnAddFood";
            this.btnAddFood.Size = new System.Drawing.Size(24, 24);
            this.btnAddFood.TabIndex = 5;
            this.toolTip1.SetToolTip(this.btnAddFood, "Add a Plan");
            this.btnAddFood.Click += new System.EventHandler(this._nutritionCalculatorClicked);
            // 
            // btnEditFood
            // 
            this.btnEditFood.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEditFood.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnEditFood.ImageIndex = 0;
            this.btnEditFood.ImageList = this.imlToolbarIcons;
            this.btnEditFood.Location = new System.Drawing.Point(325, 35);
            this.btnEditFood.Name = "btnEditFood";
            this.btnEditFood.Size = new System.Drawing.Size(24, 24);
            this.btnEditFood.TabIndex = 4;
            this.toolTip1.SetToolTip(this.btnEditFood, "Edit a Plan");
            this.btnEditFood.Click += new System.EventHandler(this._editFoodPlan);
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.textBox1.Location = new System.Drawing.Point(96, 8);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(280, 20);
            this.textBox1.TabIndex = 0;
            this.textBox1.Text = "";
            // 
            // FoodEntryDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(384, 455);
            this.Controls.Add(this.btnEditFood);
            this.Controls.Add(this.btnAddFood);
            this.Controls.Add(this.fmvFoodPlan);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cbFoodLineAmountUnit);
            this.Controls.Add(this.numFoodLineAmount);
            this.Controls.Add(this.textBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.helpProvider.SetHelpKeyword(this, "How_to_Menu");
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FoodEntryDialog";
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Add/Edit Food Entry";
            this.Activated += new System.EventHandler(this._firstActivated);
            this.Controls.SetChildIndex(this.textBox1, 0);
            this.Controls.SetChildIndex(this.numFoodLineAmount, 0);
            this.Controls.SetChildIndex(this.cbFoodLineAmountUnit, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.fmvFoodPlan, 0);
            this.Controls.SetChildIndex(this.btnAddFood, 0);
            this.Controls.SetChildIndex(this.btnEditFood, 0);
            this.ResumeLayout(false);

		}

        /// <summary>
        /// Every later cast of GetHost() to NutritionEditor relies on the editor attached here.
        /// okButton and the unit combo are set as the editor's previous and next controls.
        /// </summary>
        private void InitializeDialog()
		{
			NutritionEditor nutritionEditor = new NutritionEditor();
			this.fmvFoodPlan.Attach(nutritionEditor);
			nutritionEditor.SetPreviousControl(this.okButton);
			nutritionEditor.SetNextControl(this.cbFoodLineAmountUnit);
            this.AddOkClickedHandler(new System.EventHandler(this._doneClicked));
        }


        /// <summary>
        /// SelectedIndex is reset to -1 before Text is assigned, so the combo shows the entry's own
        /// unit string rather than a list item. The unit items are added only after that.
        /// </summary>
        public void LoadFoodLine(ActivityEntry foodLine)
        {
            this.justLoaded = true;
            this._foodLine = foodLine;
            this._foodInfoItem = this._foodLine.GetDay();
            this.fmvFoodPlan.GetHost().HideDropDown();
            ((NutritionEditor)this.fmvFoodPlan.GetHost()).LoadValues(this._foodLine.GetDetails(), false);
            this.textBox1.Text = this._foodLine.GetNotes();
            this.numFoodLineAmount.Text = Utils.FormatFloat(this._foodLine.GetAmount());
            this.cbFoodLineAmountUnit.SelectedIndex = -1;
            cbFoodLineAmountUnit.Text = _foodLine.GetUnit();
            ArrayList foodUnitAmounts = _foodInfoItem.GetUnits();
            cbFoodLineAmountUnit.Items.AddRange(foodUnitAmounts.ToArray());
            this.firstActivated = true;
            this.justLoaded = false;
        }

		/// <summary>
		/// Checks everything before writing anything. An unit rejected by Amount.IsValidUnit, or a
		/// dropped host whose drop-down is not open, returns false with focus moved and leaves
		/// _foodLine untouched. Only then are the notes, amount, unit and nutrition saved into the
		/// entry; an unparsable amount is stored as whatever Utils.ParseFloatOrDefault returns.
		/// </summary>
		private bool _verifyFoodEntryData()
		{
			string amountUnit = cbFoodLineAmountUnit.Text;
            bool match = Amount.IsValidUnit(amountUnit);
            if (!match)
            {
                _showMessage("\"" + cbFoodLineAmountUnit.Text + "\" is not an amount unit.  Please enter an amount unit or use the ‘+’ button to add the unit.");
                this.cbFoodLineAmountUnit.Focus();
                return false;
            }
            if (this.fmvFoodPlan.GetHost().GetDropped())
            {
                if (this.fmvFoodPlan.GetHost().IsDropDownOpen())
                    this.fmvFoodPlan.GetHost().OpenDropDown();
                else
                {
                    this.fmvFoodPlan.GetHost().Focus();
                    return false;
                }
            }
            _foodLine.SetNotes(this.textBox1.Text);
            _foodLine.SetAmount(Utils.ParseFloatOrDefault(numFoodLineAmount.Text));
            _foodLine.SetUnit(cbFoodLineAmountUnit.Text);
            ((NutritionEditor)this.fmvFoodPlan.GetHost()).SaveValues(_foodLine.GetDetails());
			return true;
        }

        private void _showMessage(string message)
        {
            MessageBox.Show(this, message, "Diet Organizer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        private bool _confirmMessage(string message)
        {
            DialogResult result = MessageBox.Show(this, message, "Diet Organizer", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            return result == DialogResult.Yes;
        }

        public ActivityEntry FoodLine
        {
            get
            {
				return this._foodLine;
            }
		}

        /// <summary>
        /// DialogResult is set only after verification succeeds, so a failed check keeps the dialog
        /// open for correction.
        /// </summary>
        private void _doneClicked(object sender, System.EventArgs e)
        {
            if (this._verifyFoodEntryData())
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void _firstActivated(object sender, System.EventArgs e)
        {
            if (this.firstActivated)
            {
                this.textBox1.Focus();
                this.textBox1.SelectAll();
                this.firstActivated = false;
            }
        }

        /// <summary>
        /// When the entry has no FoodItem (FoodItem.Empty), a new one is built from the current
        /// label, amount, unit and nutrition and opened in add mode; it replaces _foodInfoItem only
        /// if the editor returns OK. Otherwise the existing item is edited with the status area
        /// hidden. Either way, on OK the label box and unit list are reloaded from the item and
        /// nutrition is recomputed.
        /// </summary>
        private void _editFoodPlan(object sender, System.EventArgs e)
        {
            FormulaEditorForm formulaEditor;
            ArrayList units;
            if (this._foodInfoItem == FoodItem.Empty)
            {
                FoodItem newFood = this._createFoodItem();
                this.fmvFoodPlan.GetHost().ToggleDropDown();
                ((NutritionEditor)this.fmvFoodPlan.GetHost()).SaveValues(newFood.GetNutrients());
                formulaEditor = new FormulaEditorForm();
                Utils.CenterOnScreen(formulaEditor);
                formulaEditor.LoadFormula(newFood, true);
                formulaEditor.ShowDialog(this);
                if (formulaEditor.DialogResult == DialogResult.OK)
                {
                    this._foodInfoItem = newFood;
                    textBox1.Text = this._foodInfoItem.GetName();
                    cbFoodLineAmountUnit.Items.Clear();
                    units = newFood.GetUnits();
                    cbFoodLineAmountUnit.Items.AddRange(units.ToArray());
                    _amountUnitChanged();
                }
            }
            else
            {
                formulaEditor = new FormulaEditorForm();
                Utils.CenterOnScreen(formulaEditor);
                formulaEditor.LoadFormula(this._foodInfoItem, false);
                formulaEditor.SetStatusVisible(false);
                formulaEditor.ShowDialog(this);
                if (formulaEditor.DialogResult == DialogResult.OK)
                {
                    textBox1.Text = this._foodInfoItem.GetName();
                    cbFoodLineAmountUnit.Items.Clear();
                    units = this._foodInfoItem.GetUnits();
                    cbFoodLineAmountUnit.Items.AddRange(units.ToArray());
                    _amountUnitChanged();
                }
            }
        }

        /// <summary>
        /// Unlike the save path, an unparsable amount becomes zero here through ParseFloatOrZero.
        /// </summary>
        private FoodItem _createFoodItem()
        {
            FoodItem food = new FoodItem();
            food.SetName(textBox1.Text);
            food.SetServingSize(Utils.ParseFloatOrZero(numFoodLineAmount.Text));
            food.SetServingUnit(cbFoodLineAmountUnit.Text);
            ((NutritionEditor)this.fmvFoodPlan.GetHost()).SaveValues(food.GetNutrients());
            return food;
        }

        private void _amountUnitChanged(object sender, System.EventArgs e)
        {
            if (!justLoaded) _amountUnitChanged();
        }

        /// <summary>
        /// Skips recalculation when there is no FoodItem or the amount equals
        /// DiaryDocumentManager.ScaleFactor. Otherwise CalculateNutrition fills a Clone of the
        /// entry's details for the parsed amount and the unit named in the combo. The result
        /// replaces the editor's values only when it is not empty.
        /// </summary>
        private void _amountUnitChanged()
        {
            float amount = Utils.ParseFloatOrDefault(numFoodLineAmount.Text);
            if (_foodInfoItem != FoodItem.Empty && amount != DiaryDocumentManager.ScaleFactor)
            {
                Aggregator recalculatedNutrition = (Aggregator)_foodLine.GetDetails().Clone();
                _foodInfoItem.CalculateNutrition(Amount.FromName(cbFoodLineAmountUnit.Text), amount, recalculatedNutrition);
                if (!recalculatedNutrition.IsEmpty()) ((NutritionEditor)fmvFoodPlan.GetHost()).LoadValues(recalculatedNutrition, false);
            }
        }

        /// <summary>
        /// Setting the amount and unit text can already fire _amountUnitChanged through
        /// TextChanged, once per field that changes. The explicit call afterwards recomputes with
        /// both new values in place.
        /// </summary>
        private void _nutritionCalculatorClicked(object sender, EventArgs e)
        {
            FoodPickerDialog calc = new FoodPickerDialog();
            calc.BindItems(textBox1.Text, _foodInfoItem, Utils.ParseFloatOrDefault(numFoodLineAmount.Text),
                cbFoodLineAmountUnit.Text, false);
            calc.ShowDialog();
            if (calc.DialogResult == DialogResult.OK)
            {
                numFoodLineAmount.Text = Utils.FormatFloat(calc.GetAccumulator());
                cbFoodLineAmountUnit.Text = calc.GetSelectedEntry();
                _amountUnitChanged();
            }
        }
    }
}
