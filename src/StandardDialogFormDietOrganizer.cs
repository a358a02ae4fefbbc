/*
 * Holds an about box whose OK button is both the accept and cancel button, and a button class that
 * stores a key string. ApplyLocalizedText rewrites the visible texts after the designer layout and
 * hides the notes label. CalculatorButton is not selectable, and the calculator's click handlers
 * read the first character of its Key.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

//about box of the application
public sealed class AboutDialog:Form{
	private Button OKButton;
	private Label lbl1;
	private Label lbl2;
	private LinkLabel website;
	private Label notes;
	private Label other;
	private Label copyright;

	//Required designer variable.
	private System.ComponentModel.Container components = null;

	public AboutDialog(){
		//Required for Windows Form Designer support
		InitializeComponent();
		// Runs after InitializeComponent, so the texts set here override the designer values.
		ApplyLocalizedText();

	}

	//Clean up any resources being used.	
	protected override void Dispose(bool disposing){
		if(disposing){
			if(components != null){
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	#region Windows Form Designer generated code
	//Required method for Designer support- Do not modify
	private void InitializeComponent(){
		this.OKButton = new System.Windows.Forms.Button();
		this.lbl1 = new System.Windows.Forms.Label();
		this.lbl2 = new System.Windows.Forms.Label();
		this.website = new System.Windows.Forms.LinkLabel();
		this.notes = new System.Windows.Forms.Label();
		this.other = new System.Windows.Forms.Label();
		this.copyright = new System.Windows.Forms.Label();
		this.SuspendLayout();

		this.OKButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.OKButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.OKButton.Location = new System.Drawing.Point(322, 249);
		this.OKButton.Name = DietOrganizer.str.OKButton;
		this.OKButton.Size = new System.Drawing.Size(80, 24);
		this.OKButton.TabIndex = 0;
		this.OKButton.Text = DietOrganizer.str.OKButton;

		this.lbl1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.lbl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 26.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.lbl1.ForeColor = System.Drawing.Color.Navy;
		this.lbl1.Location = new System.Drawing.Point(8, 8);
		this.lbl1.Name = DietOrganizer.str.lbl1;
		this.lbl1.Size = new System.Drawing.Size(392, 46);
		this.lbl1.TabIndex = 1;
		this.lbl1.Text = DietOrganizer.str.app;
		this.lbl1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

		this.lbl2.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.lbl2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.lbl2.ForeColor = System.Drawing.Color.Navy;
		this.lbl2.Location = new System.Drawing.Point(8, 54);
		this.lbl2.Name = DietOrganizer.str.lbl2;
		this.lbl2.Size = new System.Drawing.Size(392, 15);
		this.lbl2.TabIndex = 2;
		this.lbl2.Text = DietOrganizer.str.by;
		this.lbl2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

		this.website.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.website.Location = new System.Drawing.Point(8, 253);
		this.website.Name = DietOrganizer.str.website;
		this.website.Size = new System.Drawing.Size(256, 16);
		this.website.TabIndex = 3;
		this.website.TabStop = true;
		this.website.Text = DietOrganizer.str.siteURL;
		this.website.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.website.Click+=new EventHandler(website_Click);

		this.notes.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.notes.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.notes.ForeColor = System.Drawing.Color.Red;
		this.notes.Location = new System.Drawing.Point(8, 74);
		this.notes.Name = DietOrganizer.str.notes;
		this.notes.Size = new System.Drawing.Size(392, 63);
		this.notes.TabIndex = 4;
		this.notes.Text = DietOrganizer.str.blessedWithAnxiety;
		this.notes.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

		this.other.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.other.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.other.ForeColor = System.Drawing.Color.Navy;
		this.other.Location = new System.Drawing.Point(8, 142);
		this.other.Name = DietOrganizer.str.other;
		this.other.Size = new System.Drawing.Size(392, 73);
		this.other.TabIndex = 6;
		this.other.Text = DietOrganizer.str.enjoyIt;
		this.other.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

		this.copyright.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.copyright.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.copyright.ForeColor = System.Drawing.Color.Navy;
		this.copyright.Location = new System.Drawing.Point(8, 225);
		this.copyright.Name = DietOrganizer.str.copyRight;
		this.copyright.Size = new System.Drawing.Size(392, 16);
		this.copyright.TabIndex = 7;
		this.copyright.Text = DietOrganizer.str.legal;
		this.copyright.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

		this.AcceptButton = this.OKButton;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CancelButton = this.OKButton;
		this.ClientSize = new System.Drawing.Size(410, 280);
		this.Controls.Add(this.copyright);
		this.Controls.Add(this.other);
		this.Controls.Add(this.notes);
		this.Controls.Add(this.website);
		this.Controls.Add(this.lbl2);
		this.Controls.Add(this.lbl1);
		this.Controls.Add(this.OKButton);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = DietOrganizer.str.AboutForm;
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		this.ResumeLayout(false);
	}
	#endregion

	public void ApplyLocalizedText(){
		Text = DietOrganizer.str.aboutApp;
		lbl1.Text = DietOrganizer.str.app;
		lbl2.Text = DietOrganizer.str.by;
		other.Text = DietOrganizer.str.enjoyIt;
		copyright.Text = DietOrganizer.str.legal;
		website.Text = DietOrganizer.str.siteURL;
		notes.Visible = false;
	}

	private void website_Click(object sender,System.EventArgs e){
		// Hands the siteURL string straight to Process.Start.
		System.Diagnostics.Process.Start(DietOrganizer.str.siteURL);
	}
}

//calculator button that carries its key
public sealed class CalculatorButton:Button{
	private string pValue;

	public CalculatorButton(){
		// Clicking such a button does not move focus to it, so focus stays where the form put it.
		this.SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);
	}

	/// <summary>
	/// Returns null for the buttons given Key(null); their click handlers never read it.
	/// </summary>
	public string Key(){
		return pValue;
	}
	public void Key(string value){
		pValue=value;
	}

}
