/*
 * A Windows Forms dialog that creates or edits one food item: its name, serving size and unit,
 * category, nutrient values, per-unit fields, ingredient list and comments. LoadFormula must be
 * called before the dialog is shown. It picks the working item and calls DialogActivate, which
 * fills every control from it. The OK button runs DialogClosing, which validates through
 * CanCloseDialog, writes the controls back into the working item and executes an add or replace
 * command. The Delete button first searches the active document for uses of the food and deletes
 * it only if none are found.
 */
#region Using directives

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

#endregion

public sealed class FormulaEditorForm: HelpEnabledForm
{
	/// <summary>
	/// Working item that the controls load from and save into. For a new food it is the object
	/// passed to LoadFormula. For an edit it is a clone, so the original stays unchanged until
	/// ReplaceFormulaCommand runs.
	/// </summary>
	private FoodItem              m_item;
	/// <summary>
	/// The item exactly as passed to LoadFormula. It is the reference for the duplicate-name check,
	/// for change detection on OK, and the target of replace and delete.
	/// </summary>
	private FoodItem              m_defaultValues;
	/// <summary>
	/// Decides on OK whether an OpenListCommand or a ReplaceFormulaCommand is executed.
	/// </summary>
	private bool                  m_new;


	private System.Windows.Forms.TabControl			m_TabControl;
	private HostPanel								m_MetricPanel;
	private System.Windows.Forms.Label				m_NutrientOrderDescription;
	private System.Windows.Forms.ComboBox			m_MassUnits;
	private System.Windows.Forms.Label				m_Quantity;
	private System.Windows.Forms.Label				label5;
	private System.Windows.Forms.ComboBox			m_ServingSizeUnits;
	private FilteredTextBox							m_ServingSize;
	private System.Windows.Forms.TextBox			m_Name;
	private System.Windows.Forms.Label				m_SourceLabel;
	private System.Windows.Forms.TextBox			m_Source;
	private System.Windows.Forms.Label				m_CommentsLabel;
	private System.Windows.Forms.TextBox			m_Comments;
	private StepsHost								m_IngredientListView;
	private System.Windows.Forms.Label				label13;
	private System.ComponentModel.IContainer components = null;
	private System.Windows.Forms.Label				label43;
	private System.Windows.Forms.Button				m_CopyNutrientsButton;
	private HostPanel								m_NutrientPanel;
	private System.Windows.Forms.TabPage			m_BasicsTab;
	private System.Windows.Forms.TabPage			m_NutrientTab;
	private System.Windows.Forms.TabPage			m_CompositionTab;
	private System.Windows.Forms.TabPage			m_MacronutrientTab;
	/// <summary>
	/// Set at the end of each DialogActivate and cleared by DialogActivated, so the name box is
	/// focused and selected only on the first activation after a load.
	/// </summary>
	private bool									m_IngredientTableInitiated;

	public FormulaEditorForm()
	{
		// InitializeEvents must run second because it attaches editors to panels that
		// InitializeComponent creates.
		InitializeComponent();
		InitializeEvents();
	} 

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

	/// <summary>
	/// Designer-style layout. Besides placement, it wires the name, serving-unit, copy-button and
	/// Activated handlers. The SetChildIndex calls bring the form's own controls in front of the
	/// controls the base form adds.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormulaEditorForm));
		this.m_TabControl = new System.Windows.Forms.TabControl();
		this.m_BasicsTab = new System.Windows.Forms.TabPage();
		this.m_MetricPanel = new HostPanel();
		this.m_NutrientOrderDescription = new System.Windows.Forms.Label();
		this.label13 = new System.Windows.Forms.Label();
		this.m_NutrientTab = new System.Windows.Forms.TabPage();
		this.m_NutrientPanel = new HostPanel();
		this.m_CompositionTab = new System.Windows.Forms.TabPage();
		this.m_IngredientListView = new StepsHost();
		this.m_MacronutrientTab = new System.Windows.Forms.TabPage();
		this.m_Comments = new System.Windows.Forms.TextBox();
		this.m_CommentsLabel = new System.Windows.Forms.Label();
		this.m_Source = new System.Windows.Forms.TextBox();
		this.m_SourceLabel = new System.Windows.Forms.Label();
		this.label43 = new System.Windows.Forms.Label();
		this.m_MassUnits = new System.Windows.Forms.ComboBox();
		this.m_Quantity = new System.Windows.Forms.Label();
		this.label5 = new System.Windows.Forms.Label();
		this.m_ServingSizeUnits = new System.Windows.Forms.ComboBox();
		this.m_ServingSize = new FilteredTextBox();
		this.m_Name = new System.Windows.Forms.TextBox();
		this.m_CopyNutrientsButton = new System.Windows.Forms.Button();
		this.m_TabControl.SuspendLayout();
		this.m_BasicsTab.SuspendLayout();
		this.m_NutrientTab.SuspendLayout();
		this.m_CompositionTab.SuspendLayout();
		this.m_MacronutrientTab.SuspendLayout();
		this.SuspendLayout();
		// 
		// okButton
		// 
		this.okButton.Location = new System.Drawing.Point(148, 8);
		// 
		// m_TabControl
		// 
		this.m_TabControl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right;
		this.m_TabControl.Controls.Add(this.m_BasicsTab);
		this.m_TabControl.Controls.Add(this.m_NutrientTab);
		this.m_TabControl.Controls.Add(this.m_CompositionTab);
		this.m_TabControl.Controls.Add(this.m_MacronutrientTab);
		this.m_TabControl.ItemSize = new System.Drawing.Size(58, 18);
		this.m_TabControl.Location = new System.Drawing.Point(8, 96);
		this.m_TabControl.Name = "m_TabControl";
		this.m_TabControl.SelectedIndex = 0;
		this.m_TabControl.Size = new System.Drawing.Size(366, 312);
		this.m_TabControl.TabIndex = 5;
		this.m_TabControl.TabStop = false;
		// 
		// m_BasicsTab
		// 
		this.m_BasicsTab.Controls.Add(this.m_MetricPanel);
		this.m_BasicsTab.Controls.Add(this.m_NutrientOrderDescription);
		this.m_BasicsTab.Controls.Add(this.label13);
		this.m_BasicsTab.Location = new System.Drawing.Point(4, 22);
		this.m_BasicsTab.Name = "m_BasicsTab";
		this.m_BasicsTab.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
		this.m_BasicsTab.Size = new System.Drawing.Size(358, 286);
		this.m_BasicsTab.TabIndex = 0;
		this.m_BasicsTab.Text = "Basics";
		// 
		// m_MetricPanel
		// 
		this.m_MetricPanel.BackColor = System.Drawing.Color.White;
		this.m_MetricPanel.SetBorder(null);
		this.m_MetricPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_MetricPanel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.m_MetricPanel.Location = new System.Drawing.Point(0, 23);
		this.m_MetricPanel.Name = "m_MetricPanel";
		this.m_MetricPanel.Size = new System.Drawing.Size(358, 239);
		this.m_MetricPanel.TabIndex = 0;
		this.m_MetricPanel.TabStop = false;
		// 
		// m_NutrientOrderDescription
		// 
		this.m_NutrientOrderDescription.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.m_NutrientOrderDescription.Location = new System.Drawing.Point(0, 262);
		this.m_NutrientOrderDescription.Name = "m_NutrientOrderDescription";
		this.m_NutrientOrderDescription.Size = new System.Drawing.Size(358, 24);
		this.m_NutrientOrderDescription.TabIndex = 103;
		this.m_NutrientOrderDescription.Text = "Sorted alphabetically";
		this.m_NutrientOrderDescription.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// label13
		// 
		this.label13.Dock = System.Windows.Forms.DockStyle.Top;
		this.label13.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.label13.ForeColor = System.Drawing.SystemColors.ControlText;
		this.label13.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
		this.label13.Location = new System.Drawing.Point(0, 3);
		this.label13.Name = "label13";
		this.label13.Size = new System.Drawing.Size(358, 20);
		this.label13.TabIndex = 102;
		this.label13.Text = "First set the food\'s serving size above.";
		this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		this.label13.Visible = false;
		// 
		// m_NutrientTab
		// 
		this.m_NutrientTab.Controls.Add(this.m_NutrientPanel);
		this.m_NutrientTab.Location = new System.Drawing.Point(4, 22);
		this.m_NutrientTab.Name = "m_NutrientTab";
		this.m_NutrientTab.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
		this.m_NutrientTab.Size = new System.Drawing.Size(358, 286);
		this.m_NutrientTab.TabIndex = 3;
		this.m_NutrientTab.Text = "Nutrients";
		// 
		// m_NutrientPanel
		// 
		this.m_NutrientPanel.BackColor = System.Drawing.Color.White;
		this.m_NutrientPanel.SetBorder(null);
		this.m_NutrientPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_NutrientPanel.Location = new System.Drawing.Point(0, 3);
		this.m_NutrientPanel.Name = "m_NutrientPanel";
		this.m_NutrientPanel.Size = new System.Drawing.Size(358, 283);
		this.m_NutrientPanel.TabIndex = 0;
		this.m_NutrientPanel.TabStop = false;
		this.m_NutrientPanel.Text = "Energy Distribution%";
		// 
		// m_CompositionTab
		// 
		this.m_CompositionTab.Controls.Add(this.m_IngredientListView);
		this.m_CompositionTab.ImageIndex = 0;
		this.m_CompositionTab.Location = new System.Drawing.Point(4, 22);
		this.m_CompositionTab.Name = "m_CompositionTab";
		this.m_CompositionTab.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
		this.m_CompositionTab.Size = new System.Drawing.Size(358, 286);
		this.m_CompositionTab.TabIndex = 1;
		this.m_CompositionTab.Text = "Ingredients";
		// 
		// m_IngredientListView
		// 
		this.m_IngredientListView.BackColor = System.Drawing.Color.White;
		this.m_IngredientListView.SetBorder(null);
		this.m_IngredientListView.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_IngredientListView.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.m_IngredientListView.Location = new System.Drawing.Point(0, 3);
		this.m_IngredientListView.Name = "m_IngredientListView";
		this.m_IngredientListView.Size = new System.Drawing.Size(358, 283);
		this.m_IngredientListView.TabIndex = 0;
		this.m_IngredientListView.TabStop = false;
		this.m_IngredientListView.Text = "m_IngredientListView";
		// 
		// m_MacronutrientTab
		// 
		this.m_MacronutrientTab.Controls.Add(this.m_Comments);
		this.m_MacronutrientTab.Controls.Add(this.m_CommentsLabel);
		this.m_MacronutrientTab.Controls.Add(this.m_Source);
		this.m_MacronutrientTab.Controls.Add(this.m_SourceLabel);
		this.m_MacronutrientTab.Location = new System.Drawing.Point(4, 22);
		this.m_MacronutrientTab.Name = "m_MacronutrientTab";
		this.m_MacronutrientTab.Size = new System.Drawing.Size(358, 286);
		this.m_MacronutrientTab.TabIndex = 2;
		this.m_MacronutrientTab.Text = "Energy";
		// 
		// m_Comments
		// 
		this.m_Comments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.m_Comments.Location = new System.Drawing.Point(88, 11);
		this.m_Comments.Name = "m_Comments";
		this.m_Comments.Size = new System.Drawing.Size(256, 20);
		this.m_Comments.TabIndex = 0;
		this.m_Comments.Text = "";
		// 
		// m_CommentsLabel
		// 
		this.m_CommentsLabel.AutoSize = true;
		this.m_CommentsLabel.Location = new System.Drawing.Point(8, 15);
		this.m_CommentsLabel.Name = "m_CommentsLabel";
		this.m_CommentsLabel.Size = new System.Drawing.Size(44, 13);
		this.m_CommentsLabel.TabIndex = 2;
		this.m_CommentsLabel.Text = "Comments";
		// 
		// m_Source
		// 
		this.m_Source.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.m_Source.BackColor = System.Drawing.SystemColors.Control;
		this.m_Source.Location = new System.Drawing.Point(88, 38);
		this.m_Source.Name = "m_Source";
		this.m_Source.ReadOnly = true;
		this.m_Source.Size = new System.Drawing.Size(256, 20);
		this.m_Source.TabIndex = 1;
		this.m_Source.Text = "";
		// 
		// m_SourceLabel
		// 
		this.m_SourceLabel.AutoSize = true;
		this.m_SourceLabel.Location = new System.Drawing.Point(8, 42);
		this.m_SourceLabel.Name = "m_SourceLabel";
		this.m_SourceLabel.Size = new System.Drawing.Size(76, 13);
		this.m_SourceLabel.TabIndex = 0;
		this.m_SourceLabel.Text = "Source";
		// 
		// label43
		// 
		this.label43.AutoSize = true;
		this.label43.Location = new System.Drawing.Point(8, 41);
		this.label43.Name = "label43";
		this.label43.Size = new System.Drawing.Size(66, 13);
		this.label43.TabIndex = 45;
		this.label43.Text = "Category";
		// 
		// m_MassUnits
		// 
		this.m_MassUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.m_MassUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.m_MassUnits.ItemHeight = 13;
		this.m_MassUnits.Location = new System.Drawing.Point(95, 37);
		this.m_MassUnits.Name = "m_MassUnits";
		this.m_MassUnits.Size = new System.Drawing.Size(274, 21);
		this.m_MassUnits.TabIndex = 1;
		// 
		// m_Quantity
		// 
		this.m_Quantity.AutoSize = true;
		this.m_Quantity.Location = new System.Drawing.Point(8, 69);
		this.m_Quantity.Name = "m_Quantity";
		this.m_Quantity.Size = new System.Drawing.Size(49, 13);
		this.m_Quantity.TabIndex = 44;
		this.m_Quantity.Text = "Serving Size";
		// 
		// label5
		// 
		this.label5.AutoSize = true;
		this.label5.Location = new System.Drawing.Point(8, 14);
		this.label5.Name = "label5";
		this.label5.Size = new System.Drawing.Size(38, 13);
		this.label5.TabIndex = 43;
		this.label5.Text = "Name";
		// 
		// m_ServingSizeUnits
		// 
		this.m_ServingSizeUnits.ItemHeight = 13;
		this.m_ServingSizeUnits.Location = new System.Drawing.Point(151, 65);
		this.m_ServingSizeUnits.Name = "m_ServingSizeUnits";
		this.m_ServingSizeUnits.Size = new System.Drawing.Size(121, 21);
		this.m_ServingSizeUnits.TabIndex = 3;
		this.m_ServingSizeUnits.TextChanged += new System.EventHandler(this.ServingUnitTextChanged);
		// 
		// m_ServingSize
		// 
		this.m_ServingSize.SetRestrictInput(false);
		this.m_ServingSize.SetAllowedKeys(null);
		this.m_ServingSize.Location = new System.Drawing.Point(95, 65);
		this.m_ServingSize.SetAllowedChars("1234567890");
		this.m_ServingSize.Name = "m_ServingSize";
		this.m_ServingSize.Size = new System.Drawing.Size(48, 20);
		this.m_ServingSize.TabIndex = 2;
		this.m_ServingSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
		// 
		// m_Name
		// 
		this.m_Name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.m_Name.Location = new System.Drawing.Point(95, 10);
		this.m_Name.Name = "m_Name";
		this.m_Name.Size = new System.Drawing.Size(274, 20);
		this.m_Name.TabIndex = 0;
		this.m_Name.TextChanged += new System.EventHandler(this.NameTextChanged);
		// 
		// m_CopyNutrientsButton
		// 
		this.m_CopyNutrientsButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_CopyNutrientsButton.Location = new System.Drawing.Point(280, 65);
		this.m_CopyNutrientsButton.Name = "m_CopyNutrientsButton";
		this.m_CopyNutrientsButton.Size = new System.Drawing.Size(88, 21);
		this.m_CopyNutrientsButton.TabIndex = 4;
		this.m_CopyNutrientsButton.Text = "Copy FDA";
		this.m_CopyNutrientsButton.Click += new System.EventHandler(this.CopyNutrientsClick);
		// 
		// FormulaEditorForm
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(384, 455);
		this.Controls.Add(this.label43);
		this.Controls.Add(this.m_Quantity);
		this.Controls.Add(this.label5);
		this.Controls.Add(this.m_CopyNutrientsButton);
		this.Controls.Add(this.m_MassUnits);
		this.Controls.Add(this.m_ServingSizeUnits);
		this.Controls.Add(this.m_ServingSize);
		this.Controls.Add(this.m_Name);
		this.Controls.Add(this.m_TabControl);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
		this.helpProvider.SetHelpKeyword(this, "addfoodpage.html");
		this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.Name = "AddNewFoodDialog";
		this.helpProvider.SetShowHelp(this, true);
		this.Text = "Add Food";
		this.Activated += new System.EventHandler(this.DialogActivated);
		this.Controls.SetChildIndex(this.m_TabControl, 0);
		this.Controls.SetChildIndex(this.m_Name, 0);
		this.Controls.SetChildIndex(this.m_ServingSize, 0);
		this.Controls.SetChildIndex(this.m_ServingSizeUnits, 0);
		this.Controls.SetChildIndex(this.m_MassUnits, 0);
		this.Controls.SetChildIndex(this.m_CopyNutrientsButton, 0);
		this.Controls.SetChildIndex(this.label5, 0);
		this.Controls.SetChildIndex(this.m_Quantity, 0);
		this.Controls.SetChildIndex(this.label43, 0);
		this.m_TabControl.ResumeLayout(false);
		this.m_BasicsTab.ResumeLayout(false);
		this.m_NutrientTab.ResumeLayout(false);
		this.m_CompositionTab.ResumeLayout(false);
		this.m_MacronutrientTab.ResumeLayout(false);
		this.m_MacronutrientTab.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();

	} 

	private void InitializeEvents()
	{
		// Each editor gets previous and next controls so tabbing can leave the embedded grid
		// toward the OK button or the next input.
		NutritionEditor nutritionEditor = new NutritionEditor();
		this.m_MetricPanel.Attach(nutritionEditor);
		nutritionEditor.SetPreviousControl(this.okButton);
		nutritionEditor.SetNextControl(this.m_ServingSizeUnits);

		FieldGridEditor fieldEditor = new FieldGridEditor();
		this.m_NutrientPanel.Attach(fieldEditor);
		fieldEditor.SetPreviousControl(this.okButton);
		fieldEditor.SetNextControl(this.m_TabControl);

		this.m_IngredientListView.GetListControl().SetFirstControl(this.okButton);
		this.m_IngredientListView.GetListControl().SetLastControl(this.m_ServingSizeUnits);
  
		// Eight fixed units are offered. The combo box keeps its default editable style, so any
		// typed unit is accepted here and checked later with Amount.IsValidUnit.
		this.m_ServingSizeUnits.Items.Clear();
		ArrayList a = new ArrayList();
		a.Add(Amount.Grams.GetDisplayName());
		a.Add(Amount.Milligrams.GetDisplayName());
		a.Add(Amount.Micrograms.GetDisplayName());
		a.Add(Amount.Milliliters.GetDisplayName());
		a.Add(Amount.Ounces.GetDisplayName());
		a.Add(Amount.Pounds.GetDisplayName());
		a.Add(Amount.Cups.GetDisplayName());
		a.Add(Amount.Servings.GetDisplayName());
		this.m_ServingSizeUnits.Items.AddRange(a.ToArray());

		this.m_MassUnits.Items.Clear();
		// The same list is reused for the category names, so it is cleared first.
		a.Clear();
		foreach(UnitCategory unit in UnitCategory.All)
		{
			a.Add(unit.GetDisplayName());
		}
		this.m_MassUnits.Items.AddRange(a.ToArray());

		this.m_IngredientListView.GetListControl().EnableAllowDecimal(false);
		this.m_IngredientListView.GetListControl().AddStatusChanged(new ChangeHandler(this.OnIngredientsChanged));

		// OK and Delete are routed through the base form's button hooks rather than through
		// designer events.
		AddOkClickedHandler(new System.EventHandler(this.DialogClosing));
		AddDeleteClickedHandler(new System.EventHandler(this.DeleteClick));
	}

	/// <summary>
	/// Runs whenever the ingredient list reports a change, and refreshes the nutrient editor on
	/// both paths.
	/// </summary>
	private void OnIngredientsChanged()
	{
		// When only the placeholder row is left, the nutrients are reset from the loaded item and
		// become editable again. With real ingredients, the nutrient editor is disabled and the
		// hint label is shown.
		if (IsPlaceholderOnly())
		{
			m_item.GetNutrients().CopyFrom(m_defaultValues.GetNutrients());
			this.label13.Visible = false;
			this.m_MetricPanel.GetHost().Enabled = true;
		}
		else
		{
			this.label13.Visible = true;
			this.m_MetricPanel.GetHost().Enabled = false;
		}
		((NutritionEditor)this.m_MetricPanel.GetHost()).LoadValues(m_item.GetNutrients(), true);
	}

	public void SetStatusVisible(bool visible)
	{
		GetDeleteButton().Visible = visible;
	}

	public void LoadFormula(FoodItem item, bool isNew)
	{
		// The tab is chosen before DialogActivate runs, because DialogActivate replaces a null
		// ingredient list with a one-row list.
		if (item.GetIngredients() == null)
			this.m_TabControl.SelectedTab = this.m_BasicsTab;
		else
			this.m_TabControl.SelectedTab = this.m_CompositionTab;

		m_defaultValues = item;
		m_new = isNew;
		if (isNew)
		{
			m_item = item;
			this.Text = "New Food";
			GetDeleteButton().Visible = false;
			this.m_CopyNutrientsButton.Visible = true;
		}
		else
		{
			this.m_CopyNutrientsButton.Visible = false;
			m_item = (FoodItem)m_defaultValues.Clone();
			this.Text = "Edit Food";
			GetDeleteButton().Visible = true;
			// A locked food keeps a visible but disabled Delete button.
			GetDeleteButton().Enabled = !m_item.IsLocked();
		}
		DialogActivate();
	}

	/// <summary>
	/// Called both from LoadFormula and after CopyNutrientsClick replaces the item's contents, so
	/// it must fully reload every control from m_item.
	/// </summary>
	private void DialogActivate()
	{
		this.m_MetricPanel.GetHost().HideDropDown();
		this.m_IngredientListView.GetListControl().HideDropDown();
		this.m_NutrientPanel.GetHost().HideDropDown();

		((NutritionEditor)this.m_MetricPanel.GetHost()).LoadValues(m_item.GetNutrients(), true);
		((FieldGridEditor)this.m_NutrientPanel.GetHost()).LoadFields(m_item);
		this.m_Name.Text                      = m_item.GetName();
		this.m_ServingSize.Text               = m_item.GetServingSize().ToString();
		// The selection is cleared first so that the Text set next, which may be a unit not in the
		// list, is what the box shows.
		this.m_ServingSizeUnits.SelectedIndex = -1;
		this.m_ServingSizeUnits.Text          = m_item.GetServingUnit();
		this.m_MassUnits.SelectedItem         = m_item.GetCategory().GetDisplayName();
		this.m_Source.Text                    = m_item.GetSource();
		this.m_Comments.Text                  = m_item.GetComments();

		// A food without ingredients gets a one-entry list, so the list has a row to type into and
		// IsPlaceholderOnly can be evaluated. CanCloseDialog sets the list back to null when that
		// row is still unused.
		if (m_item.GetIngredients() == null)
		{
			m_item.SetIngredients(new ElementList());
			m_item.GetIngredients().AddItem(new ActivityEntry());
			this.label13.Visible = false;
			this.m_MetricPanel.GetHost().Enabled = true;
		}
		else
		{
			this.label13.Visible = true;
			this.m_MetricPanel.GetHost().Enabled = false;
		}

		this.m_IngredientListView.GetListControl().BuildColumnHeaders();
		this.m_IngredientListView.GetListControl().AttachModel(m_item);
		// Selecting row 0 relies on the list having at least one entry, which the branch above
		// guarantees.
		this.m_IngredientListView.GetListControl().SetCurrentItem(this.m_IngredientListView.GetListControl().GetItemAccessor().GetAt(0), true);

		((FieldGridEditor)this.m_NutrientPanel.GetHost()).SetCurrentKey(m_item.GetServingUnit());

		m_IngredientTableInitiated = true;
	}

	/// <summary>
	/// Each check, in order, shows a message when needed, moves focus to the offending control and
	/// returns false. m_item is written only after every check has passed.
	/// </summary>
	private bool CanCloseDialog()
	{
		// The name is trimmed only for this length test. "ab " fails, and " abc" passes and is
		// saved as typed.
		if (this.m_Name.Text.Trim().Length < 3)
		{
			ComplainAbout("The new food is required to have a name of at least 3 letters.");
			this.m_Name.Focus();
			return false;
		}

		// A match counts as a clash only when it is a different object than the loaded item, so
		// saving under the unchanged name is allowed.
		if (DiaryDocumentManager.GetActiveDocument().GetFoodItems().FindByName(m_Name.Text) != null && DiaryDocumentManager.GetActiveDocument().GetFoodItems().FindByName(m_Name.Text) != m_defaultValues)
		{
			ComplainAbout("The new food name '" + m_Name.Text + "' is already used by another food.");
			this.m_Name.Focus();
			return false;
		}

		float serving = 0f;
		try
		{
			// Any parse failure, including empty text, is reported as not being a number.
			serving = float.Parse(this.m_ServingSize.Text);				
		}
		catch(Exception)
		{
			ComplainAbout("The serving size is required to be a number.");
			this.m_ServingSize.Focus();
			return false;
		}
	
		// Only an exact zero is rejected here.
		if (serving == 0.0f)
		{
			ComplainAbout("The serving size is required to be greater than zero.");
			this.m_ServingSize.Focus();
			return false;
		}

		// The trimmed unit is written back into the box so that the validation and the later
		// SetServingUnit both use the trimmed text.
		this.m_ServingSizeUnits.Text = this.m_ServingSizeUnits.Text.Trim();     
		if (this.m_ServingSizeUnits.Text == string.Empty)
		{
			ComplainAbout("A serving size unit is required (eg: g, mg, ug, ml, oz, serving, etc.).");
			this.m_ServingSizeUnits.Focus();
			return false;
		}
			
		if (!Amount.IsValidUnit(this.m_ServingSizeUnits.Text))
		{
			ComplainAbout("The serving size unit " + this.m_ServingSizeUnits.Text + " is not one of the known system units.");
			this.m_ServingSizeUnits.Focus();
			return false;
		}

		// A panel in dropped state either has its open drop-down reopened and validation
		// continues, or its tab is shown and focused and closing stops.
		if (this.m_MetricPanel.GetHost().GetDropped())
		{
			if (this.m_MetricPanel.GetHost().IsDropDownOpen())
				this.m_MetricPanel.GetHost().OpenDropDown();
			else
			{
				this.m_TabControl.SelectedTab = this.m_BasicsTab;
				this.m_MetricPanel.GetHost().Focus();
				return false;
			}
		}

		if (this.m_NutrientPanel.GetHost().GetDropped())
		{
			if (this.m_NutrientPanel.GetHost().IsDropDownOpen())
				this.m_NutrientPanel.GetHost().OpenDropDown();
			else
			{
				this.m_TabControl.SelectedTab = this.m_NutrientTab;
				this.m_NutrientPanel.GetHost().Focus();
				return false;
			}
		}

		if (!((FieldGridEditor)this.m_NutrientPanel.GetHost()).ValidateFields(m_item))
		{
			this.m_TabControl.SelectedTab = this.m_NutrientTab;
			this.m_NutrientPanel.GetHost().Focus();
			return false;
		}

		// The editor's current values are saved into a scratch aggregator so the energy check can
		// run without touching m_item.
		Aggregator composition = new Aggregator();
		((NutritionEditor)this.m_MetricPanel.GetHost()).SaveValues(composition);

		// The computed energy is the four metrics weighted by 9, 4, 4 and 7.
		float calories = composition.GetValue(Metric2.Metric204) * 9f
			+ composition.GetValue(Metric2.Metric205) * 4f
			+ composition.GetValue(Metric2.Metric203) * 4f
			+ composition.GetValue(Metric2.Metric221) * 7f;
			
		float calories1 = composition.GetValue(Metric2.Metric208);
		// The check runs only if both values are non-zero, and accepts a stored total within
		// 80–120% of the computed value. Computed 100 with a stored 115 passes; a stored 130
		// triggers the question.
		if (calories1 != 0 && calories != 0 && (calories1 < calories * 0.8 || calories1 > calories * 1.2))
		{
			string warning = "The food could not be saved because there are insufficient data.";
				
			warning += System.Environment.NewLine;
			warning += System.Environment.NewLine;
				
			warning += "Check that the sum of Fat, Protein and Carbohydrates times their energy factors matches the total calories.";

			// Answering No keeps the dialog open; Yes continues with saving.
			if (!AskQuestion(string.Format(warning, calories, calories1)))
				return false;
		}

		if (this.m_IngredientListView.GetListControl().GetDropped())
		{
			if (this.m_IngredientListView.GetListControl().IsDropDownOpen())
				this.m_IngredientListView.GetListControl().OpenDropDown();
			else
			{
				this.m_TabControl.SelectedTab = this.m_CompositionTab;
				this.m_IngredientListView.GetListControl().Focus();
				return false;
			}
		}

		// Searches the ingredient tree recursively, so indirect self-inclusion through another
		// food is caught as well.
		if (ContainsIngredient(m_item, m_item))
		{
			ComplainAbout("The food cannot contain itself as an ingredient.");
			this.m_TabControl.SelectedTab = this.m_CompositionTab;
			this.m_IngredientListView.GetListControl().Focus();
			return false;
		}

		m_item.SetName(this.m_Name.Text);
		m_item.SetServingSize(float.Parse(this.m_ServingSize.Text));
		m_item.SetServingUnit(this.m_ServingSizeUnits.Text);
			
		// The default category is matched by its display name and stored as the shared Default
		// instance instead of being looked up by name.
		if ((string)this.m_MassUnits.SelectedItem == UnitCategory.Default.GetDisplayName())
			m_item.SetCategory(UnitCategory.Default);
		else
			m_item.SetCategory(UnitCategory.FromName((string)this.m_MassUnits.SelectedItem));
		// An empty comments box is stored as null.
		m_item.SetComments((m_Comments.Text == string.Empty) ? null : m_Comments.Text);

		((NutritionEditor)this.m_MetricPanel.GetHost()).SaveValues(m_item.GetNutrients());
		((FieldGridEditor)this.m_NutrientPanel.GetHost()).SaveFields(m_item);
		// Done last, after the nutrients are saved, so a placeholder-only list leaves the food
		// with null ingredients, as it was loaded; otherwise the empty line to type into is dropped.
		if (IsPlaceholderOnly())
			m_item.SetIngredients(null);
		else
			m_item.GetIngredients().RemoveEmptyItems();
			
		return true;
	}

	protected override bool ProcessDialogKey(Keys keyData)
	{
		// Escape is consumed, so it does not close or cancel the dialog.
		if (keyData == Keys.Escape)
		{
			return true;
		}
		return base.ProcessDialogKey(keyData);
	}

	private void ComplainAbout(string message)
	{
		MessageBox.Show(this, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
	}
  
	private bool AskQuestion(string question)
	{
		DialogResult result = MessageBox.Show(this, question, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
		return (result == DialogResult.Yes);
	}

	/// <summary>
	/// Depth-first search through parent's ingredients and their own ingredients, skipping
	/// placeholder rows. It returns true as soon as any entry refers to food's id. For example, if
	/// A contains B and B contains A, checking A finds A inside B.
	/// </summary>
	private bool ContainsIngredient(FoodItem food, FoodItem parent)
	{
		if (parent.GetIngredients() != null)
		{
			foreach (ActivityEntry entry in parent.GetIngredients())
			{
				if (entry.GetDayId() == FoodItem.Placeholder.GetId())
					continue;

				if (entry.GetDayId() == food.GetId())
					return true;

				if (ContainsIngredient(food, entry.GetDay()))
					return true;
			}
		}
		return false;
	}

	public bool IsPlaceholderOnly()
	{
		// Requires a non-null ingredient list, which DialogActivate ensures while the dialog is
		// open.
		return m_item.GetIngredients().Count() == 1
			&& m_item.GetIngredients().GetItem(0).GetDayId() == FoodItem.Placeholder.GetId();
	}

	public FoodItem GetCurrentFormula()
	{
		return m_item;
	}

	/// <summary>
	/// If validation fails, DialogResult is left unset, so the dialog stays open.
	/// </summary>
	private void DialogClosing(object sender, System.EventArgs e)
	{
		//-- Are all the changes are valid.
		//--
		if (!CanCloseDialog())               
			return;

		// A new food is added. An edited food is replaced only if its content really changed. An
		// unchanged edit runs no command but still closes with OK.
		if (m_new)
		{
			DiaryDocumentManager.GetReminders().Execute(new OpenListCommand(m_item));
		}
		else if (!m_defaultValues.ContentEquals(m_item))
		{
			// The field editor's field map is passed along with the replacement.
			Hashtable deletedMicros = ((FieldGridEditor)m_NutrientPanel.GetHost()).GetFieldMap();
			DiaryDocumentManager.GetReminders().Execute(new ReplaceFormulaCommand(m_defaultValues, m_item, deletedMicros));
		}

		this.DialogResult = System.Windows.Forms.DialogResult.OK;
	}

	/// <summary>
	/// Looks for references to the food's id in diary entries, then in other foods' ingredients,
	/// then in groups. It collects at most five usage lines; once five are found, an "..." line is
	/// added and the remaining scans are skipped. Any usage at all blocks the delete.
	/// </summary>
	private void DeleteClick(object sender, System.EventArgs e)
	{
		DialogResult answer = MessageBox.Show(this, "Are you sure you want to delete the food " + m_defaultValues.GetName(), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		if (answer != DialogResult.Yes)
			return;

		string usage = string.Empty;
		int count = 0;

		foreach (Account account in DiaryDocumentManager.GetActiveDocument().GetAccounts())
		{
			foreach (DayRecord day in account.Entries())
			{
				foreach (ActivityEntry entry in day.GetTransactions())
				{
					if (entry.GetDayId() != m_defaultValues.GetId())
						continue;

					// Each diary usage is listed as the account name followed by the day's short
					// date.
					usage = usage + "\n  - " + account.Name() + " (" + string.Format("{0:d}", day.GetDate()) + ")";
					count++;
					if (count == 5)
					{
						usage += "\n  ...";
						break;
					}
				}
				if (count == 5)
					break;
			}
			if (count == 5)
				break;
		}

		if (count < 5)
		{
			foreach (FoodItem food in DiaryDocumentManager.GetActiveDocument().GetFoodItems())
			{
				if (food.GetIngredients() == null)
					continue;

				foreach (ActivityEntry entry in food.GetIngredients())
				{
					if (entry.GetDayId() != m_defaultValues.GetId())
						continue;

					usage = usage + "\n  - Food '" + food.GetName() + "'";
					count++;
					if (count == 5)
					{
						usage += "\n  ...";
						break;
					}
				}
				if (count == 5)
					break;
			}
		}

		if (count < 5)
		{
			foreach (ItemGroup group in DiaryDocumentManager.GetActiveDocument().GetItemGroups())
			{
				if (group.GetItems() == null)
					continue;

				foreach (ActivityEntry entry in group.GetItems())
				{
					if (entry.GetDayId() != m_defaultValues.GetId())
						continue;

					usage = usage + "\n  - Group '" + group.GetLabel() + "'";
					count++;
					if (count == 5)
					{
						usage += "\n  ...";
						break;
					}
				}
				if (count == 5)
					break;
			}
		}

		if (count != 0)
		{
			MessageBox.Show(this, "The food " + m_defaultValues.GetName() + " cannot be deleted because it is still used:" + usage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		else
		{
			DiaryDocumentManager.GetReminders().Execute(new DeleteFormulaCommand(m_defaultValues));
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}
	}

	/// <summary>
	/// A visual hint only. The name turns red when it differs, ignoring case and outer spaces, from
	/// the loaded name and another food already has it. CanCloseDialog enforces the real rule.
	/// </summary>
	private void NameTextChanged(object sender, System.EventArgs e)
	{
		m_Name.ForeColor = SystemColors.ControlText;
		if (m_Name.Text.Trim().ToUpper() != m_defaultValues.GetName().Trim().ToUpper())
			if (DiaryDocumentManager.GetActiveDocument().GetFoodItems().FindByName(this.m_Name.Text) != null)
			{
				this.m_Name.ForeColor = Color.Red;
			}
	}

	private void DialogActivated(object sender, System.EventArgs e)
	{			
		if (m_IngredientTableInitiated)
		{
			this.m_Name.Focus();
			this.m_Name.SelectAll();
			m_IngredientTableInitiated = false;
		}
	}
    
	/// <summary>
	/// Copies everything from the picked food into m_item but keeps the typed name. It then clears
	/// the id to -1, the source, the comments, the selection and the lock, so the copy is a new,
	/// unlocked food. Getting the Placeholder back means nothing was picked.
	/// </summary>
	private void CopyNutrientsClick(object sender, System.EventArgs e) 
	{
		FolderPickerDialog dialog = new FolderPickerDialog();
		Utils.CenterOnScreen(dialog);

		if (dialog.ShowDialog() == DialogResult.OK)
		{
			FoodItem data = dialog.GetPathValue();
			if (data != FoodItem.Placeholder)
			{
				string name = this.m_Name.Text;
				m_item.CopyFrom(data);
				m_item.SetName(name);
				m_item.SetId(-1);
				m_item.SetSource(null);
				m_item.SetComments(null);
				m_item.SetSelected(false);
				m_item.SetLocked(false);
				DialogActivate();
			}
		}
	}

	/// <summary>
	/// Keeps the field grid's current key equal to the serving-unit text as it is typed or chosen.
	/// </summary>
	private void ServingUnitTextChanged(object sender, System.EventArgs e)
	{
		((FieldGridEditor)this.m_NutrientPanel.GetHost()).SetCurrentKey(this.m_ServingSizeUnits.Text);
	}
}
