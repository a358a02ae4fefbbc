/*
 * A dialog that creates or edits a Serving item, shown to the user as a vendor. LoadItem must run
 * before the dialog is shown. On create it edits the given item directly; on edit it works on a
 * Clone, so the original stays unchanged unless a command is sent. OK runs ValidateInput, which
 * writes the fields into the edited item only after every check passes, then submits a create or
 * update command. Delete refuses while any transfer in any account still refers to the item.
 */
#pragma warning disable 108 // ScrollableControl.AutoScaleBaseSize hides inherited member base.AutoScaleBaseSize.

using global::System;
using global::System.Windows.Forms;
using global::System.Drawing;


public sealed class EntryEditorForm : HelpEnabledForm {
    
    /// <summary>
    /// The object the fields are written into; when creating, it is the same object as
    /// originalItem.
    /// </summary>
    private Serving editedItem;
    
    /// <summary>
    /// Used to exclude the item's own name from the duplicate check, to detect changes, and as the
    /// target of a delete.
    /// </summary>
    private Serving originalItem;
    
    
    private ColumnModel columnModel;
    
    /// <summary>
    /// Chooses between the create command and the update command in OnOkClick.
    /// </summary>
    private bool isNew;
    
    private Label nameLabel;
    
    private TextBox nameTextBox;
    
    private Label centsLabel;
    
    private Label dollarLabel;
    
    private Label buyLabel;
    
    private FilteredTextBox moneyTextBox;
    
    private FilteredTextBox unitsTextBox;
    
    private Label changeLabel;
    
    private TextBox vendorTextBox;
    
    private Label vendorLabel;
    
    private TextBox distributedTextBox;
    
    private Label distributedLabel;
    
    private TabControl tabControl;
    
    private TabPage exchangePage;
    
    private TabPage notesPage;
    
    private FilteredTextBox centsTextBox;
    
    private ComboBox currencyComboBox;
    
    private TextBox infoTextBox;
    
    private System.ComponentModel.IContainer components;
    
    public EntryEditorForm() {
        this.InitializeComponent();
        this.InitializeExtras();
    }
    
    protected override void Dispose(bool disposing) {
        if (disposing) {
            if ((this.components != null)) {
                this.components.Dispose();
            }
        }
        base.Dispose(disposing);
    }
    
    private void InitializeComponent() {
        this.nameLabel = new Label();
        this.nameTextBox = new TextBox();
        this.tabControl = new TabControl();
        this.exchangePage = new TabPage();
        this.infoTextBox = new TextBox();
        this.currencyComboBox = new ComboBox();
        this.changeLabel = new Label();
        this.centsTextBox = new FilteredTextBox();
        this.centsLabel = new Label();
        this.dollarLabel = new Label();
        this.buyLabel = new Label();
        this.moneyTextBox = new FilteredTextBox();
        this.unitsTextBox = new FilteredTextBox();
        this.notesPage = new TabPage();
        this.vendorTextBox = new TextBox();
        this.vendorLabel = new Label();
        this.distributedTextBox = new TextBox();
        this.distributedLabel = new Label();
        this.tabControl.SuspendLayout();
        this.exchangePage.SuspendLayout();
        this.notesPage.SuspendLayout();
        this.SuspendLayout();
        // 
        // okButton
        // 
        this.okButton.Location = new Point(148, 8);
        this.okButton.Visible = true;
        // 
        // nameLabel
        // 
        this.nameLabel.AutoSize = true;
        this.nameLabel.Location = new Point(8, 14);
        this.nameLabel.Name = "nameLabel";
        this.nameLabel.Size = new Size(38, 13);
        this.nameLabel.TabIndex = 43;
        this.nameLabel.Text = "&Name:";
        // 
        // nameTextBox
        // 
        this.nameTextBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
        this.nameTextBox.Location = new Point(72, 10);
        this.nameTextBox.Name = "nameTextBox";
        this.nameTextBox.Size = new Size(304, 20);
        this.nameTextBox.TabIndex = 0;
        this.nameTextBox.Text = "";
        this.nameTextBox.TextChanged += new EventHandler(OnNameTextChanged);
        // 
        // tabControl
        // 
        this.tabControl.Controls.AddRange(new Control[] {
                this.exchangePage,
                this.notesPage});
        this.tabControl.Location = new Point(8, 40);
        this.tabControl.Name = "tabControl";
        this.tabControl.SelectedIndex = 0;
        this.tabControl.Size = new Size(368, 176);
        this.tabControl.TabIndex = 1;
        this.tabControl.TabStop = false;
        // 
        // exchangePage
        // 
        this.exchangePage.Controls.AddRange(new Control[] {
                this.infoTextBox,
                this.currencyComboBox,
                this.changeLabel,
                this.centsTextBox,
                this.centsLabel,
                this.dollarLabel,
                this.buyLabel,
                this.moneyTextBox,
                this.unitsTextBox});
        this.exchangePage.Location = new Point(4, 22);
        this.exchangePage.Name = "exchangePage";
        this.exchangePage.Size = new Size(360, 150);
        this.exchangePage.TabIndex = 0;
        this.exchangePage.Text = "Exchange";
        // 
        // infoTextBox
        // 
        this.infoTextBox.Location = new Point(8, 72);
        this.infoTextBox.Multiline = true;
        this.infoTextBox.Name = "infoTextBox";
        this.infoTextBox.ReadOnly = true;
        this.infoTextBox.ScrollBars = ScrollBars.Both;
        this.infoTextBox.Size = new Size(344, 72);
        this.infoTextBox.TabIndex = 114;
        this.infoTextBox.TabStop = false;
        this.infoTextBox.Text = "";
        // 
        // currencyComboBox
        // 
        this.currencyComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.currencyComboBox.Location = new Point(164, 43);
        this.currencyComboBox.Name = "currencyComboBox";
        this.currencyComboBox.Size = new Size(88, 21);
        this.currencyComboBox.TabIndex = 3;
        // 
        // changeLabel
        // 
        this.changeLabel.AutoSize = true;
        this.changeLabel.Location = new Point(8, 47);
        this.changeLabel.Name = "changeLabel";
        this.changeLabel.Size = new Size(91, 13);
        this.changeLabel.TabIndex = 112;
        this.changeLabel.Text = "&To change exchange:";
        // 
        // centsTextBox
        // 
        this.centsTextBox.SetRestrictInput(false);
        this.centsTextBox.SetAllowedKeys(null);
        this.centsTextBox.Location = new Point(108, 43);
        this.centsTextBox.SetAllowedChars(DiaryDocumentManager.GetCurrentFileName());
        this.centsTextBox.Name = "centsTextBox";
        this.centsTextBox.Size = new Size(48, 20);
        this.centsTextBox.TabIndex = 2;
        this.centsTextBox.Text = "";
        this.centsTextBox.TextAlign = HorizontalAlignment.Right;
        // 
        // centsLabel
        // 
        this.centsLabel.AutoSize = true;
        this.centsLabel.Location = new Point(260, 18);
        this.centsLabel.Name = "centsLabel";
        this.centsLabel.Size = new Size(44, 13);
        this.centsLabel.TabIndex = 109;
        this.centsLabel.Text = "cents/ $";
        // 
        // dollarLabel
        // 
        this.dollarLabel.AutoSize = true;
        this.dollarLabel.Location = new Point(174, 18);
        this.dollarLabel.Name = "dollarLabel";
        this.dollarLabel.Size = new Size(13, 13);
        this.dollarLabel.TabIndex = 108;
        this.dollarLabel.Text = "$";
        // 
        // buyLabel
        // 
        this.buyLabel.AutoSize = true;
        this.buyLabel.Location = new Point(8, 18);
        this.buyLabel.Name = "buyLabel";
        this.buyLabel.Size = new Size(87, 13);
        this.buyLabel.TabIndex = 107;
        this.buyLabel.Text = "Buy &1CP= CDN$:";
        // 
        // moneyTextBox
        // 
        this.moneyTextBox.SetRestrictInput(false);
        this.moneyTextBox.SetAllowedKeys(null);
        this.moneyTextBox.Location = new Point(204, 14);
        this.moneyTextBox.SetAllowedChars(DiaryDocumentManager.GetCurrentFileName());
        this.moneyTextBox.Name = "moneyTextBox";
        this.moneyTextBox.Size = new Size(48, 20);
        this.moneyTextBox.TabIndex = 1;
        this.moneyTextBox.Text = "";
        this.moneyTextBox.TextAlign = HorizontalAlignment.Right;
        // 
        // unitsTextBox
        // 
        this.unitsTextBox.SetRestrictInput(false);
        this.unitsTextBox.SetAllowedKeys(null);
        this.unitsTextBox.Location = new Point(108, 14);
        this.unitsTextBox.SetAllowedChars(DiaryDocumentManager.GetCurrentFileName());
        this.unitsTextBox.Name = "unitsTextBox";
        this.unitsTextBox.Size = new Size(48, 20);
        this.unitsTextBox.TabIndex = 0;
        this.unitsTextBox.Text = "";
        this.unitsTextBox.TextAlign = HorizontalAlignment.Right;
        // 
        // notesPage
        // 
        this.notesPage.Controls.AddRange(new Control[] {
                this.vendorTextBox,
                this.vendorLabel,
                this.distributedTextBox,
                this.distributedLabel});
        this.notesPage.Location = new Point(4, 22);
        this.notesPage.Name = "notesPage";
        this.notesPage.Size = new Size(360, 150);
        this.notesPage.TabIndex = 1;
        this.notesPage.Text = "Notes";
        // 
        // vendorTextBox
        // 
        this.vendorTextBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
        this.vendorTextBox.Location = new Point(104, 10);
        this.vendorTextBox.Name = "vendorTextBox";
        this.vendorTextBox.Size = new Size(240, 20);
        this.vendorTextBox.TabIndex = 0;
        this.vendorTextBox.Text = "";
        // 
        // vendorLabel
        // 
        this.vendorLabel.AutoSize = true;
        this.vendorLabel.Location = new Point(8, 14);
        this.vendorLabel.Name = "vendorLabel";
        this.vendorLabel.Size = new Size(43, 13);
        this.vendorLabel.TabIndex = 6;
        this.vendorLabel.Text = "Vendor:";
        // 
        // distributedTextBox
        // 
        this.distributedTextBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
        this.distributedTextBox.BackColor = SystemColors.Control;
        this.distributedTextBox.Location = new Point(104, 37);
        this.distributedTextBox.Name = "distributedTextBox";
        this.distributedTextBox.ReadOnly = true;
        this.distributedTextBox.Size = new Size(240, 20);
        this.distributedTextBox.TabIndex = 5;
        this.distributedTextBox.TabStop = false;
        this.distributedTextBox.Text = "";
        // 
        // distributedLabel
        // 
        this.distributedLabel.AutoSize = true;
        this.distributedLabel.Location = new Point(8, 41);
        this.distributedLabel.Name = "distributedLabel";
        this.distributedLabel.Size = new Size(80, 13);
        this.distributedLabel.TabIndex = 4;
        this.distributedLabel.Text = "Units Distributed";
        // 
        // EntryEditorForm
        // 
        this.AutoScaleBaseSize = new Size(5, 13);
        this.ClientSize = new Size(384, 261);
        this.Controls.AddRange(new Control[] {
                this.nameLabel,
                this.tabControl,
                this.nameTextBox});
        this.helpProvider.SetHelpKeyword(this, "vendor_edit.htm");
        this.helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
        this.Name = "EntryEditorForm";
        this.helpProvider.SetShowHelp(this, true);
        this.Text = "Edit Vendor";
        this.Activated += new EventHandler(OnActivated);
        this.tabControl.ResumeLayout(false);
        this.exchangePage.ResumeLayout(false);
        this.notesPage.ResumeLayout(false);
        this.ResumeLayout(false);
    }
    
    /// <summary>
    /// The currency list holds just two display names, and LoadItem selects among them by UnitName.
    /// The base form's OK and Delete buttons are wired to this form's handlers.
    /// </summary>
    private void InitializeExtras() {
        this.currencyComboBox.Items.Add(Amount.Pounds.GetDisplayName());
        this.currencyComboBox.Items.Add(Amount.Kilograms.GetDisplayName());
        this.infoTextBox.Text = @"After distribution, please note the new exchange rate you receive as this could be the rate of each new unit for future purchases with the vendor.

Note that some vendors may not give you an offical exchange rate.  If they don't, the money you enter when making a buy transaction defines the rate you obtained.";
        this.AddDeleteClickedHandler(new EventHandler(OnDeleteClick));
        this.AddOkClickedHandler(new EventHandler(OnOkClick));
    }
    
    public void SetActionsVisible(bool visible) {
        this.GetDeleteButton().Visible = visible;
    }
    
    /// <summary>
    /// For an existing item, Delete is shown but enabled only when the item's Selected flag is
    /// true. A null Description shows as empty text.
    /// </summary>
    public void LoadItem(Serving item, bool create) {
        this.originalItem = item;
        this.isNew = create;
        if (create) {
            this.editedItem = item;
            this.Text = "Create Vendor";
            this.GetDeleteButton().Visible = false;
        }
        else {
            this.editedItem = ((Serving)(this.originalItem.Clone()));
            this.Text = "Edit Vendor";
            this.GetDeleteButton().Visible = true;
            if (this.editedItem.Selected) {
                this.GetDeleteButton().Enabled = true;
            }
            else {
                this.GetDeleteButton().Enabled = false;
            }
        }
        this.nameTextBox.Text = this.editedItem.Label;
        this.unitsTextBox.Text = this.editedItem.Weight.ToString();
        this.moneyTextBox.Text = this.editedItem.BaseWeight.ToString();
        this.centsTextBox.Text = this.editedItem.Factor.ToString();
        this.currencyComboBox.SelectedItem = this.editedItem.UnitName;
        this.vendorTextBox.Text = this.editedItem.Source;
        if ((this.editedItem.Description != null)) {
            this.distributedTextBox.Text = this.editedItem.Description;
        }
        else {
            this.distributedTextBox.Text = string.Empty;
        }
    }
    
    /// <summary>
    /// The checks run in order: name, uniqueness, units, money, then cents. The first failure shows
    /// a message, focuses the field and returns false, leaving editedItem untouched. A name of "
    /// ab  " fails, because it has two characters after trimming.
    /// </summary>
    private bool ValidateInput() {
        float value = 0;
        if ((this.nameTextBox.Text.Trim().Length < 3)) {
            this.ShowInvalid("The vendor name is too short (3 char. min).");
            this.nameTextBox.Focus();
            return false;
        }
        // A name found in the exercises is rejected only if it belongs to another item, so keeping
        // the item's own name passes.
        if (((DiaryDocumentManager.GetActiveDocument().GetExercises().GetItemByName(this.nameTextBox.Text) != null) 
                    && (DiaryDocumentManager.GetActiveDocument().GetExercises().GetItemByName(this.nameTextBox.Text) != this.originalItem))) {
            this.ShowInvalid("The vendor name \'" 
                        + (this.nameTextBox.Text + "\' is already in use."));
            this.nameTextBox.Focus();
            return false;
        }
        value = 0;
        try {
            value = float.Parse(this.unitsTextBox.Text);
        }
        catch (System.Exception ) {
            this.ShowInvalid("The number of units is not a recognized floating point value.");
            this.unitsTextBox.Focus();
            return false;
        }
        // A field that parses to zero is rejected even though it is a valid number.
        if ((value == 0)) {
            this.ShowInvalid("The number of units cannot be zero. Please enter a positive floatin" +
                        "g point value");
            this.unitsTextBox.Focus();
            return false;
        }
        try {
            value = float.Parse(this.moneyTextBox.Text);
        }
        catch (System.Exception ) {
            this.ShowInvalid("The amount of money is not a recognized floating point value.");
            this.moneyTextBox.Focus();
            return false;
        }
        if ((value == 0)) {
            this.ShowInvalid("The money spent cannot be zero. Please enter a positive floating poi" +
                        "nt value.");
            this.moneyTextBox.Focus();
            return false;
        }
        try {
            value = float.Parse(this.centsTextBox.Text);
        }
        catch (System.Exception ) {
            this.ShowInvalid("The number of cents is not a recognized floating point value");
            this.centsTextBox.Focus();
            return false;
        }
        if ((value == 0)) {
            this.ShowInvalid("The number of cents cannot be zero. Please enter a positive floating" +
                        " point value.");
            this.centsTextBox.Focus();
            return false;
        }
        // The values are parsed again here; the earlier parses have already proved they succeed.
        this.editedItem.Label = this.nameTextBox.Text;
        this.editedItem.Weight = float.Parse(this.unitsTextBox.Text);
        this.editedItem.BaseWeight = float.Parse(this.moneyTextBox.Text);
        this.editedItem.Factor = float.Parse(this.centsTextBox.Text);
        this.editedItem.UnitName = ((string)(this.currencyComboBox.SelectedItem));
        // An empty vendor text is stored as null. The read-only distributed field is never written
        // back.
        this.editedItem.Source = (this.vendorTextBox.Text.Equals(string.Empty) ? null : this.vendorTextBox.Text);
        return true;
    }
    
    private void ShowInvalid(string message) {
        System.Windows.Forms.MessageBox.Show(this, message, "Invalid Data", MessageBoxButtons.OK, MessageBoxIcon.Hand);
    }
    
    public Serving GetItem() {
        return this.editedItem;
    }
    
    /// <summary>
    /// DialogResult is set only after validation passes, so invalid input keeps the dialog open.
    /// For an existing item, no command is sent when IsEqualTo reports it unchanged.
    /// </summary>
    private void OnOkClick(object sender, EventArgs e) {
        if (this.ValidateInput()) {
            if (this.isNew) {
                DiaryDocumentManager.GetReminders().Execute(new OpenFormCommand(this.editedItem));
            }
            else {
                if (!this.originalItem.IsEqualTo(this.editedItem)) {
                    DiaryDocumentManager.GetReminders().Execute(new UpdateItemCommand(this.originalItem, this.editedItem));
                }
            }
            this.DialogResult = DialogResult.OK;
        }
    }
    
    private void OnNameTextChanged(object sender, EventArgs e) {
        this.nameTextBox.ForeColor = SystemColors.ControlText;
        // The name turns red only when it differs from the original label, ignoring case and outer
        // spaces, and another item already has it. Changing "Acme" to "acme " keeps the normal
        // color.
        if ((this.nameTextBox.Text.Trim().ToUpper() != this.originalItem.Label.Trim().ToUpper())) {
            if ((DiaryDocumentManager.GetActiveDocument().GetExercises().GetItemByName(this.nameTextBox.Text) != null)) {
                this.nameTextBox.ForeColor = Color.Red;
            }
        }
    }
    
    /// <summary>
    /// After confirmation, every transfer of every entry in every account is scanned for a
    /// reference to this item. On the fifth match, "more ..." is added and the three nested loops
    /// end. Any match cancels the delete and lists the matches; otherwise a DeleteItemCommand is
    /// sent and the dialog closes with OK.
    /// </summary>
    private void OnDeleteClick(object sender, EventArgs e) {
        DialogResult res = System.Windows.Forms.MessageBox.Show(this, "Do you really want to delete the vendor \'" 
                        + this.originalItem.Label, "Invalid Data", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        if ((res == DialogResult.Yes)) {
            string strError = string.Empty;
            int iStringNumber = 0;
            foreach (Account aPayMethod in DiaryDocumentManager.GetActiveDocument().GetAccounts()) {
                foreach (DayRecord aTransaction in aPayMethod.Entries()) {
                    foreach (CellFormat aVendorPurchase in aTransaction.GetTransfers()) {
                        // A transfer refers to the item when its style id equals the item's
                        // Quantity.
                        if ((aVendorPurchase.GetStyleId() == this.originalItem.Quantity)) {
                            strError = strError 
                                        + (((("vendor " 
                                        + aPayMethod.Name()) + " on ") 
                                        + aTransaction.GetDate().ToString("ddd dd MMM yyyy")) 
                                        + System.Environment.NewLine);
                            iStringNumber = (iStringNumber + 1);
                            if ((iStringNumber == 5)) {
                                strError = (strError + (("more ..." + System.Environment.NewLine) + System.Environment.NewLine));
                                break;
                            }
                        }
                    }
                    if ((iStringNumber == 5)) {
                        break;
                    }
                }
                if ((iStringNumber == 5)) {
                    break;
                }
            }
            if ((iStringNumber != 0)) {
                System.Windows.Forms.MessageBox.Show(this, "The vendor \'" 
                                + (this.originalItem.Label + ("\' is used by these transactions:" 
                                + (System.Environment.NewLine + strError))), "Invalid Data", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else {
                DiaryDocumentManager.GetReminders().Execute(new DeleteItemCommand(this.originalItem));
                this.DialogResult = DialogResult.OK;
            }
        }
    }
    
    /// <summary>
    /// Each activation focuses the name and selects all of its text, so typing replaces it.
    /// </summary>
    private void OnActivated(object sender, EventArgs e) {
        this.nameTextBox.Focus();
        this.nameTextBox.SelectAll();
    }
}
