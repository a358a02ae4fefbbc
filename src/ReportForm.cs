/*
 * A calculator form whose layout makes every inherited button, label and the OK button visible and
 * fixes their positions. It changes only the display text, which shows each value with a unit
 * suffix.
 */
#pragma warning disable 108 // ScrollableControl.AutoScaleBaseSize hides inherited member base.AutoScaleBaseSize.

using global::System;
using global::System.Windows.Forms;
using global::System.Drawing;


public sealed class ReportForm : CalculatorForm {
    
    private System.ComponentModel.IContainer components = null;
    
    public ReportForm() {
        this.InitializeComponent();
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
    /// <summary>
    /// No controls are created here; the inherited calculator controls are only made visible,
    /// placed and added to this form.
    /// </summary>
    private void InitializeComponent() {
        this.SuspendLayout();
        // 
        // ButtonRow1Col1
        // 
        this.ButtonRow1Col1.Visible = true;
        // 
        // ButtonRow1Col2
        // 
        this.ButtonRow1Col2.Visible = true;
        // 
        // ButtonRow1Col3
        // 
        this.ButtonRow1Col3.Visible = true;
        // 
        // ButtonRow1Col4
        // 
        this.ButtonRow1Col4.Visible = true;
        // 
        // ButtonRow2Col4
        // 
        this.ButtonRow2Col4.Visible = true;
        // 
        // ButtonRow2Col3
        // 
        this.ButtonRow2Col3.Visible = true;
        // 
        // ButtonRow2Col2
        // 
        this.ButtonRow2Col2.Visible = true;
        // 
        // ButtonRow2Col1
        // 
        this.ButtonRow2Col1.Visible = true;
        // 
        // ButtonRow3Col4
        // 
        this.ButtonRow3Col4.Visible = true;
        // 
        // ButtonRow3Col3
        // 
        this.ButtonRow3Col3.Visible = true;
        // 
        // ButtonRow3Col2
        // 
        this.ButtonRow3Col2.Visible = true;
        // 
        // ButtonRow3Col1
        // 
        this.ButtonRow3Col1.Visible = true;
        // 
        // ButtonRow4Col4
        // 
        this.ButtonRow4Col4.Visible = true;
        // 
        // ButtonRow4Col3
        // 
        this.ButtonRow4Col3.Visible = true;
        // 
        // ButtonRow4Col2
        // 
        this.ButtonRow4Col2.Visible = true;
        // 
        // ButtonRow4Col1
        // 
        this.ButtonRow4Col1.Visible = true;
        // 
        // BackspaceButton
        // 
        this.BackspaceButton.Visible = true;
        // 
        // ClearButton
        // 
        this.ClearButton.Visible = true;
        // 
        // HeaderLabel
        // 
        this.HeaderLabel.Visible = true;
        // 
        // DisplayLabel
        // 
        this.DisplayLabel.Visible = true;
        // 
        // ClearEntryButton
        // 
        this.ClearEntryButton.Visible = true;
        // 
        // okButton
        // 
        this.okButton.Location = new Point(22, 8);
        this.okButton.Visible = true;
        // 
        // ReportForm
        // 
        this.AutoScaleBaseSize = new Size(5, 13);
        this.ClientSize = new Size(258, 275);
        this.Controls.AddRange(new Control[] {
                this.DisplayLabel,
                this.HeaderLabel,
                this.ClearButton,
                this.ClearEntryButton,
                this.BackspaceButton,
                this.ButtonRow4Col4,
                this.ButtonRow4Col3,
                this.ButtonRow4Col2,
                this.ButtonRow4Col1,
                this.ButtonRow3Col4,
                this.ButtonRow3Col3,
                this.ButtonRow3Col2,
                this.ButtonRow3Col1,
                this.ButtonRow2Col4,
                this.ButtonRow2Col3,
                this.ButtonRow2Col2,
                this.ButtonRow2Col1,
                this.ButtonRow1Col4,
                this.ButtonRow1Col3,
                this.ButtonRow1Col2,
                this.ButtonRow1Col1});
        this.helpProvider.SetHelpKeyword(this, "version.htm");
        this.helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
        this.Location = new Point(200, 200);
        this.Name = "ReportForm";
        this.helpProvider.SetShowHelp(this, true);
        this.ResumeLayout(false);
    }
    #endregion
    
    /// <summary>
    /// Every value shown gets " : " plus Amount.Minutes.GetDisplayName() appended, e.g. "12" becomes "12 : "
    /// followed by that text.
    /// </summary>
    protected override void UpdateDisplay(string text) {
        this.DisplayLabel.Text = (text + (" : " + Amount.Minutes.GetDisplayName()));
    }
}
