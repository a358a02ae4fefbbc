/*
 * A small prompt with one caption and one text box. Callers fill the box with SetValue before
 * showing the form and read the typed text back with GetValue afterwards. The constructor hides
 * the inherited actions that this prompt does not use.
 */
#pragma warning disable 108 // ScrollableControl.AutoScaleBaseSize hides inherited member base.AutoScaleBaseSize.

using global::System;
using global::System.Windows.Forms;
using global::System.Drawing;


public sealed class SingleValueForm : HelpEnabledForm {
    
    private Label captionLabel;
    
    private TextBox valueTextBox;
    
    private System.ComponentModel.IContainer components = null;
    
    public SingleValueForm() {
        this.InitializeComponent();
        // This runs after InitializeComponent, so the inherited buttons are already set up when
        // they are hidden.
        this.HideActions();
    }
    
    protected override void Dispose(bool disposing) {
        if (disposing) {
            if ((this.components != null)) {
                this.components.Dispose();
            }
        }
        base.Dispose(disposing);
    }
    
    #region Windows Form Designer generated code
    private void InitializeComponent() {
        this.captionLabel = new Label();
        this.valueTextBox = new TextBox();
        this.SuspendLayout();
        // 
        // okButton
        // 
        this.okButton.Location = new Point(86, 8);
        this.okButton.Visible = true;
        // 
        // captionLabel
        // 
        this.captionLabel.AutoSize = true;
        this.captionLabel.Location = new Point(10, 16);
        this.captionLabel.Name = "captionLabel";
        this.captionLabel.Size = new Size(65, 13);
        this.captionLabel.TabIndex = 101;
        this.captionLabel.Text = "Category :";
        // 
        // valueTextBox
        // 
        this.valueTextBox.Location = new Point(91, 12);
        this.valueTextBox.Name = "valueTextBox";
        this.valueTextBox.Size = new Size(208, 20);
        this.valueTextBox.TabIndex = 0;
        this.valueTextBox.Text = "";
        // 
        // SingleValueForm
        // 
        this.AutoScaleBaseSize = new Size(5, 13);
        this.ClientSize = new Size(322, 87);
        this.Controls.AddRange(new Control[] {
                this.valueTextBox,
                this.captionLabel});
        this.Name = "SingleValueForm";
        this.Text = "Rename Category";
        this.ResumeLayout(false);
    }
    #endregion
    
    /// <summary>
    /// Hides the two inherited controls returned by GetDeleteButton() and GetHelpButton(), which this prompt does not
    /// show.
    /// </summary>
    private void HideActions() {
        this.GetDeleteButton().Visible = false;
        this.GetHelpButton().Visible = false;
    }
    
    /// <summary>
    /// Returns the text exactly as typed, with no trimming or check for an empty value.
    /// </summary>
    public string GetValue() {
        return this.valueTextBox.Text;
    }
    
    public void SetValue(string value) {
        this.valueTextBox.Text = value;
    }
}
