/*
 * Runs a four-function keypad calculator whose digit, operator, clear and backspace buttons and
 * the typed keys all go through the same few action methods. Typed digits build a text entry in
 * CurrentInput, and each operator first applies the previously pending operator to Accumulator and
 * that entry, then stores itself as the new pending operator. AwaitingOperand marks that the next
 * digit starts a fresh entry. The inherited OK button runs a final '=' step and sets the dialog
 * result, so a caller can then read the outcome through GetAccumulator, while ShowResult preloads
 * a value and a header before display.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;

//implements a numerical calculator user interface
public class CalculatorForm:HelpEnabledForm{
	protected string CurrentInput;					//displayed value
	protected char PendingOperator;				//waiting operator
	protected bool AwaitingOperand;				//if next number is first digit of the entry

	/// <summary>
	/// Holds the left operand between operator presses and the result after each one;
	/// GetAccumulator returns it.
	/// </summary>
	protected float Accumulator;					//middle calculation operand

	protected CalculatorButton ButtonRow1Col1,ButtonRow1Col2,ButtonRow1Col3,		//keypad buttons
		ButtonRow1Col4,ButtonRow2Col4,ButtonRow2Col3,ButtonRow2Col2,ButtonRow2Col1,
		ButtonRow3Col4,ButtonRow3Col3,ButtonRow3Col2,ButtonRow3Col1,
		ButtonRow4Col4,ButtonRow4Col3,ButtonRow4Col2,ButtonRow4Col1;
	protected CalculatorButton BackspaceButton;		//clear one character
	protected CalculatorButton ClearButton;			//clear all

	protected Label HeaderLabel;					//top label or title
	protected Label DisplayLabel;					//lower display of numbers
	protected CalculatorButton ClearEntryButton;		//clear the entry

	private System.ComponentModel.Container components = null;

	public CalculatorForm(){
		InitializeComponent();
		// Runs after InitializeComponent because it writes to DisplayLabel and walks the Controls
		// collection that InitializeComponent fills.
		reapplyPreferences();
	}

	protected override void Dispose( bool disposing ){
		if (disposing)
			if (components != null)
				components.Dispose();		
		base.Dispose( disposing );
	}

	//Designer Initialize
	private void InitializeComponent(){
		ButtonRow1Col1 = new CalculatorButton();
		ButtonRow1Col2 = new CalculatorButton();
		ButtonRow1Col3 = new CalculatorButton();
		ButtonRow1Col4 = new CalculatorButton();
		ButtonRow2Col4 = new CalculatorButton();
		ButtonRow2Col3 = new CalculatorButton();
		ButtonRow2Col2 = new CalculatorButton();
		ButtonRow2Col1 = new CalculatorButton();
		ButtonRow3Col4 = new CalculatorButton();
		ButtonRow3Col3 = new CalculatorButton();
		ButtonRow3Col2 = new CalculatorButton();
		ButtonRow3Col1 = new CalculatorButton();
		ButtonRow4Col4 = new CalculatorButton();
		ButtonRow4Col3 = new CalculatorButton();
		ButtonRow4Col2 = new CalculatorButton();
		ButtonRow4Col1 = new CalculatorButton();
		BackspaceButton = new CalculatorButton();
		ClearButton = new CalculatorButton();
		HeaderLabel = new Label();
		DisplayLabel = new Label();
		ClearEntryButton = new CalculatorButton();
		SuspendLayout();

		okButton.Location = new System.Drawing.Point(22,8);
		okButton.Visible=true;

		ButtonRow1Col1.FlatStyle = FlatStyle.System;
		ButtonRow1Col1.ForeColor = System.Drawing.Color.Blue;
		ButtonRow1Col1.Key(DietOrganizer.str._1);
		ButtonRow1Col1.Location = new System.Drawing.Point(8, 102);
		ButtonRow1Col1.Name = DietOrganizer.str.digit1;
		ButtonRow1Col1.Size = new System.Drawing.Size(36, 29);
		ButtonRow1Col1.TabIndex = 2;
		ButtonRow1Col1.TabStop = false;
		ButtonRow1Col1.Text = DietOrganizer.str._1;
		ButtonRow1Col1.Click += new System.EventHandler(this.digit_Click);

		ButtonRow1Col2.FlatStyle = FlatStyle.System;
		ButtonRow1Col2.ForeColor = System.Drawing.Color.Blue;
		ButtonRow1Col2.Key(DietOrganizer.str._2);
		ButtonRow1Col2.Location = new System.Drawing.Point(48, 102);
		ButtonRow1Col2.Name = DietOrganizer.str.digit2;
		ButtonRow1Col2.Size = new System.Drawing.Size(36, 29);
		ButtonRow1Col2.TabIndex = 23;
		ButtonRow1Col2.TabStop = false;
		ButtonRow1Col2.Text = DietOrganizer.str._2;
		ButtonRow1Col2.Click += new System.EventHandler(this.digit_Click);

		ButtonRow1Col3.FlatStyle = FlatStyle.System;
		ButtonRow1Col3.ForeColor = System.Drawing.Color.Blue;
		ButtonRow1Col3.Key(DietOrganizer.str._3);
		ButtonRow1Col3.Location = new System.Drawing.Point(88, 102);
		ButtonRow1Col3.Name = DietOrganizer.str.digit3;
		ButtonRow1Col3.Size = new System.Drawing.Size(36, 29);
		ButtonRow1Col3.TabIndex = 24;
		ButtonRow1Col3.TabStop = false;
		ButtonRow1Col3.Text = DietOrganizer.str._3;
		ButtonRow1Col3.Click += new System.EventHandler(this.digit_Click);

		ButtonRow1Col4.FlatStyle = FlatStyle.System;
		ButtonRow1Col4.ForeColor = System.Drawing.Color.Red;
		ButtonRow1Col4.Key(DietOrganizer.str.add);
		ButtonRow1Col4.Location = new System.Drawing.Point(128, 102);
		ButtonRow1Col4.Name = DietOrganizer.str.add;
		ButtonRow1Col4.Size = new System.Drawing.Size(36, 29);
		ButtonRow1Col4.TabIndex = 26;
		ButtonRow1Col4.TabStop = false;
		ButtonRow1Col4.Text = DietOrganizer.str.add;
		ButtonRow1Col4.Click += new System.EventHandler(this.operator_Click);

		ButtonRow2Col4.FlatStyle = FlatStyle.System;
		ButtonRow2Col4.ForeColor = System.Drawing.Color.Red;
		ButtonRow2Col4.Key(DietOrganizer.str.mult);
		ButtonRow2Col4.Location = new System.Drawing.Point(128, 136);
		ButtonRow2Col4.Name = DietOrganizer.str.mult;
		ButtonRow2Col4.Size = new System.Drawing.Size(36, 29);
		ButtonRow2Col4.TabIndex = 30;
		ButtonRow2Col4.TabStop = false;
		ButtonRow2Col4.Text = DietOrganizer.str.mult;
		ButtonRow2Col4.Click += new System.EventHandler(this.operator_Click);

		ButtonRow2Col3.FlatStyle = FlatStyle.System;
		ButtonRow2Col3.ForeColor = System.Drawing.Color.Blue;
		ButtonRow2Col3.Key(DietOrganizer.str._6);
		ButtonRow2Col3.Location = new System.Drawing.Point(88, 136);
		ButtonRow2Col3.Name = DietOrganizer.str.digit6;
		ButtonRow2Col3.Size = new System.Drawing.Size(36, 29);
		ButtonRow2Col3.TabIndex = 29;
		ButtonRow2Col3.TabStop = false;
		ButtonRow2Col3.Text = DietOrganizer.str._6;
		ButtonRow2Col3.Click += new System.EventHandler(this.digit_Click);

		ButtonRow2Col2.FlatStyle = FlatStyle.System;
		ButtonRow2Col2.ForeColor = System.Drawing.Color.Blue;
		ButtonRow2Col2.Key(DietOrganizer.str._5);
		ButtonRow2Col2.Location = new System.Drawing.Point(48, 136);
		ButtonRow2Col2.Name = DietOrganizer.str.digit5;
		ButtonRow2Col2.Size = new System.Drawing.Size(36, 29);
		ButtonRow2Col2.TabIndex = 28;
		ButtonRow2Col2.TabStop = false;
		ButtonRow2Col2.Text = DietOrganizer.str._5;
		ButtonRow2Col2.Click += new System.EventHandler(this.digit_Click);

		ButtonRow2Col1.FlatStyle = FlatStyle.System;
		ButtonRow2Col1.ForeColor = System.Drawing.Color.Blue;
		ButtonRow2Col1.Key(DietOrganizer.str._4);
		ButtonRow2Col1.Location = new System.Drawing.Point(8, 136);
		ButtonRow2Col1.Name = DietOrganizer.str.digit4;
		ButtonRow2Col1.Size = new System.Drawing.Size(36, 29);
		ButtonRow2Col1.TabIndex = 27;
		ButtonRow2Col1.TabStop = false;
		ButtonRow2Col1.Text = DietOrganizer.str._4;
		ButtonRow2Col1.Click += new System.EventHandler(this.digit_Click);

		ButtonRow3Col4.FlatStyle = FlatStyle.System;
		ButtonRow3Col4.ForeColor = System.Drawing.Color.Red;
		ButtonRow3Col4.Key(DietOrganizer.str.sub);
		ButtonRow3Col4.Location = new System.Drawing.Point(128, 170);
		ButtonRow3Col4.Name = DietOrganizer.str.sub;
		ButtonRow3Col4.Size = new System.Drawing.Size(36, 29);
		ButtonRow3Col4.TabIndex = 34;
		ButtonRow3Col4.TabStop = false;
		ButtonRow3Col4.Text = DietOrganizer.str.sub;
		ButtonRow3Col4.Click += new System.EventHandler(this.operator_Click);

		ButtonRow3Col3.FlatStyle = FlatStyle.System;
		ButtonRow3Col3.ForeColor = System.Drawing.Color.Blue;
		ButtonRow3Col3.Key(DietOrganizer.str._9);
		ButtonRow3Col3.Location = new System.Drawing.Point(88, 170);
		ButtonRow3Col3.Name = DietOrganizer.str.digit9;
		ButtonRow3Col3.Size = new System.Drawing.Size(36, 29);
		ButtonRow3Col3.TabIndex = 33;
		ButtonRow3Col3.TabStop = false;
		ButtonRow3Col3.Text = DietOrganizer.str._9;
		ButtonRow3Col3.Click += new System.EventHandler(this.digit_Click);

		ButtonRow3Col2.FlatStyle = FlatStyle.System;
		ButtonRow3Col2.ForeColor = System.Drawing.Color.Blue;
		ButtonRow3Col2.Key(DietOrganizer.str._8);
		ButtonRow3Col2.Location = new System.Drawing.Point(48, 170);
		ButtonRow3Col2.Name = DietOrganizer.str.digit8;
		ButtonRow3Col2.Size = new System.Drawing.Size(36, 29);
		ButtonRow3Col2.TabIndex = 32;
		ButtonRow3Col2.TabStop = false;
		ButtonRow3Col2.Text = DietOrganizer.str._8;
		ButtonRow3Col2.Click += new System.EventHandler(this.digit_Click);

		ButtonRow3Col1.FlatStyle = FlatStyle.System;
		ButtonRow3Col1.ForeColor = System.Drawing.Color.Blue;
		ButtonRow3Col1.Key(DietOrganizer.str._7);
		ButtonRow3Col1.Location = new System.Drawing.Point(8, 170);
		ButtonRow3Col1.Name = DietOrganizer.str.digit7;
		ButtonRow3Col1.Size = new System.Drawing.Size(36, 29);
		ButtonRow3Col1.TabIndex = 31;
		ButtonRow3Col1.TabStop = false;
		ButtonRow3Col1.Text = DietOrganizer.str._7;
		ButtonRow3Col1.Click += new System.EventHandler(this.digit_Click);

		ButtonRow4Col4.FlatStyle = FlatStyle.System;
		ButtonRow4Col4.ForeColor = System.Drawing.Color.Red;
		ButtonRow4Col4.Key(DietOrganizer.str.div);
		ButtonRow4Col4.Location = new System.Drawing.Point(128, 204);
		ButtonRow4Col4.Name = DietOrganizer.str.div;
		ButtonRow4Col4.Size = new System.Drawing.Size(36, 29);
		ButtonRow4Col4.TabIndex = 38;
		ButtonRow4Col4.TabStop = false;
		ButtonRow4Col4.Text = DietOrganizer.str.div;
		ButtonRow4Col4.Click += new System.EventHandler(this.operator_Click);

		ButtonRow4Col3.FlatStyle = FlatStyle.System;
		ButtonRow4Col3.ForeColor = System.Drawing.Color.Red;
		ButtonRow4Col3.Key(DietOrganizer.str._equals);
		ButtonRow4Col3.Location = new System.Drawing.Point(88, 204);
		ButtonRow4Col3.Name = DietOrganizer.str._equals;
		ButtonRow4Col3.Size = new System.Drawing.Size(36, 29);
		ButtonRow4Col3.TabIndex = 37;
		ButtonRow4Col3.TabStop = false;
		ButtonRow4Col3.Text = DietOrganizer.str._equals;
		ButtonRow4Col3.Click += new System.EventHandler(this.equalsButton_Click);

		ButtonRow4Col2.FlatStyle = FlatStyle.System;
		ButtonRow4Col2.ForeColor = System.Drawing.Color.Blue;
		ButtonRow4Col2.Key(DietOrganizer.str._decimal);
		ButtonRow4Col2.Location = new System.Drawing.Point(48, 204);
		ButtonRow4Col2.Name = DietOrganizer.str.digitDecimal;
		ButtonRow4Col2.Size = new System.Drawing.Size(36, 29);
		ButtonRow4Col2.TabIndex = 36;
		ButtonRow4Col2.TabStop = false;
		ButtonRow4Col2.Text = DietOrganizer.str._decimal;
		ButtonRow4Col2.Click += new System.EventHandler(this.decimal_Click);

		ButtonRow4Col1.FlatStyle = FlatStyle.System;
		ButtonRow4Col1.ForeColor = System.Drawing.Color.Blue;
		ButtonRow4Col1.Key(DietOrganizer.str._0);
		ButtonRow4Col1.Location = new System.Drawing.Point(8, 204);
		ButtonRow4Col1.Name = DietOrganizer.str.digit0;
		ButtonRow4Col1.Size = new System.Drawing.Size(36, 29);
		ButtonRow4Col1.TabIndex = 35;
		ButtonRow4Col1.TabStop = false;
		ButtonRow4Col1.Text = DietOrganizer.str._0;
		ButtonRow4Col1.Click += new System.EventHandler(this.digit_Click);

		BackspaceButton.FlatStyle = FlatStyle.System;
		BackspaceButton.ForeColor = System.Drawing.Color.Red;
		BackspaceButton.Key(null);
		BackspaceButton.Location = new System.Drawing.Point(8, 68);
		BackspaceButton.Name = DietOrganizer.str.backspace;
		BackspaceButton.Size = new System.Drawing.Size(76, 29);
		BackspaceButton.TabIndex = 39;
		BackspaceButton.TabStop = false;
		BackspaceButton.Text = DietOrganizer.str.backspace;
		BackspaceButton.Click += new System.EventHandler(this.backspace_Click);

		ClearButton.FlatStyle = FlatStyle.System;
		ClearButton.ForeColor = System.Drawing.Color.Red;
		ClearButton.Key(null);
		ClearButton.Location = new System.Drawing.Point(128, 68);
		ClearButton.Name = DietOrganizer.str.clearAll;
		ClearButton.Size = new System.Drawing.Size(36, 29);
		ClearButton.TabIndex = 41;
		ClearButton.TabStop = false;
		ClearButton.Text = DietOrganizer.str.allClear;
		ClearButton.Click += new System.EventHandler(this.clearAll_Click);

		HeaderLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		HeaderLabel.BackColor = System.Drawing.SystemColors.ControlDark;
		HeaderLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		HeaderLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
		HeaderLabel.Location = new System.Drawing.Point(8, 4);
		HeaderLabel.Name = DietOrganizer.str.lbl;
		HeaderLabel.Size = new System.Drawing.Size(242, 26);
		HeaderLabel.TabIndex = 43;
		HeaderLabel.Text = DietOrganizer.str.calculator_2;
		HeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

		DisplayLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		DisplayLabel.BackColor = System.Drawing.Color.White;
		DisplayLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		DisplayLabel.Location = new System.Drawing.Point(8, 35);
		DisplayLabel.Name = DietOrganizer.str.display;
		DisplayLabel.Size = new System.Drawing.Size(242, 24);
		DisplayLabel.TabIndex = 44;
		DisplayLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

		ClearEntryButton.FlatStyle = FlatStyle.System;
		ClearEntryButton.ForeColor = System.Drawing.Color.Red;
		ClearEntryButton.Key(null);
		ClearEntryButton.Location = new System.Drawing.Point(88, 68);
		ClearEntryButton.Name = DietOrganizer.str.clear;
		ClearEntryButton.Size = new System.Drawing.Size(36, 29);
		ClearEntryButton.TabIndex = 40;
		ClearEntryButton.TabStop = false;
		ClearEntryButton.Text = DietOrganizer.str.clear;
		ClearEntryButton.Click += new System.EventHandler(this.clear_Click);

		//Form Stuff
		AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		ClientSize = new System.Drawing.Size(258, 275);
		Controls.AddRange(new System.Windows.Forms.Control[] {
																	 DisplayLabel,
																	 HeaderLabel,
																	 ClearButton,
																	 ClearEntryButton,
																	 BackspaceButton,
																	 ButtonRow4Col4,
																	 ButtonRow4Col3,
																	 ButtonRow4Col2,
																	 ButtonRow4Col1,
																	 ButtonRow3Col4,
																	 ButtonRow3Col3,
																	 ButtonRow3Col2,
																	 ButtonRow3Col1,
																	 ButtonRow2Col4,
																	 ButtonRow2Col3,
																	 ButtonRow2Col2,
																	 ButtonRow2Col1,
																	 ButtonRow1Col4,
																	 ButtonRow1Col3,
																	 ButtonRow1Col2,
																	 ButtonRow1Col1});
		KeyPreview = true;
		Name = DietOrganizer.str.CalculatorForm;
		Text = DietOrganizer.str.calculator;		

		//Callbacks
		AddOkClickedHandler(new System.EventHandler(this.equals_Click));
		KeyPress+=new System.Windows.Forms.KeyPressEventHandler(calculator_keypress);
		Activated+=new System.EventHandler(this.Form_Activated);
		ResumeLayout(false);
	}

	private void digit_Click(object sender,System.EventArgs e){
		// Passes the first character of the button's stored key, so each keypad button's Key
		// string must be non-empty.
		digitAction(((CalculatorButton)sender).Key()[0]);
	}

	private void digitAction(char c){
		calculateDigit(c);
	}

	private void operator_Click(object sender,System.EventArgs e){
		operatorAction((((CalculatorButton)sender).Key())[0]);
	}

	private void operatorAction(char c){
		// An unparsable entry leaves temp at 0, so the operation continues with a zero operand.
		float temp=0f;
		try{
			temp=float.Parse(CurrentInput,CultureInfo.InvariantCulture);
		}catch(Exception){}

		// Applies the operator stored by the previous press, not c; a pending '=' matches no case,
		// so the entry simply becomes the new Accumulator. Example: 12 then '+' stores 12; 3 then
		// '=' computes 12+3=15, shows it, and leaves Accumulator 15 with '=' pending.
		switch(PendingOperator){

			case '*':
				temp=Accumulator*temp;
				CurrentInput=temp.ToString(CultureInfo.InvariantCulture);
				UpdateDisplay(CurrentInput);
				break;
			case '/':
				// A zero divisor shows the divZero text and resets Accumulator to 0, leaving
				// CurrentInput unchanged.
				if(temp==0)
				{
					DisplayLabel.Text=DietOrganizer.str.divZero;
					temp=0;
				}
				else
				{
					temp=Accumulator/temp;
					CurrentInput=temp.ToString(CultureInfo.InvariantCulture);
					UpdateDisplay(CurrentInput);
				}
				break;
			case '+':
				temp=Accumulator+temp;
				CurrentInput=temp.ToString(CultureInfo.InvariantCulture);
				UpdateDisplay(CurrentInput);
				break;
			case '-':
				temp=Accumulator-temp;
				CurrentInput=temp.ToString(CultureInfo.InvariantCulture);
				UpdateDisplay(CurrentInput);
				break;
		}

		Accumulator=temp;
		PendingOperator=c;
		// Makes the next digit replace the shown result instead of appending to it.
		AwaitingOperand=true;
	}


	private void decimal_Click(object sender,System.EventArgs e){
		decimalAction();
	}

	private void decimalAction(){
		calculateDigit('.');
	}

	private void equalsButton_Click(object sender,System.EventArgs e){
		operatorAction(((CalculatorButton)sender).Key()[0]);
	}

	private void backspace_Click(object sender,System.EventArgs e){
		backspace_Click();
	}

	private void backspace_Click(){
		// An entry of one character becomes empty here and is reset to the _0 string, so the entry
		// never stays empty.
		CurrentInput=CurrentInput.Substring(0,CurrentInput.Length-1);
		if(CurrentInput.Length==0)
		{
			CurrentInput=DietOrganizer.str._0;
		}
		UpdateDisplay(CurrentInput);
	}

	private void clear_Click(object sender,System.EventArgs e){
		// Resets only the current entry; Accumulator and the pending operator are kept.
		CurrentInput=DietOrganizer.str._0;
		UpdateDisplay(CurrentInput);
	}

	private void clearAll_Click(object sender,System.EventArgs e){
		Accumulator=0;
		PendingOperator='=';
		AwaitingOperand=true;
		CurrentInput=DietOrganizer.str._0;
		UpdateDisplay(CurrentInput);
	}

	private void equals_Click(object sender,System.EventArgs e){
		operatorAction('=');
		// Setting DialogResult closes the form when it was opened with ShowDialog.
		DialogResult = System.Windows.Forms.DialogResult.OK;
	}

	private void calculateDigit(char c){
		string buff = CurrentInput;
		if(AwaitingOperand)
			buff=DietOrganizer.str._0;
		if(buff==DietOrganizer.str._0&&c!='.')
		{
			buff=c.ToString();
		}else
		{
			buff+=c;
		}

		try{
			// The parse acts as a validator: an entry such as "1.2." fails to parse, so the
			// keystroke is dropped and the display keeps the previous text.
			float test=float.Parse(buff,CultureInfo.InvariantCulture);
			CurrentInput=buff;
			UpdateDisplay(CurrentInput);
		}catch(Exception){}

		// Cleared even when the parse fails, so later digits append to the old entry.
		AwaitingOperand=false;
	}

	private void reapplyPreferences(){
		CurrentInput=DietOrganizer.str._0;
		UpdateDisplay(CurrentInput);
		PendingOperator='=';
		AwaitingOperand=true;
		foreach(System.Windows.Forms.Control button in Controls){
			if(button is CalculatorButton){
				CalculatorButton but=(CalculatorButton)button;
				// Both parts must hold: version 5.1 gives System style, while 6.0 fails the Minor
				// test and gives Standard.
				if(System.Environment.OSVersion.Version.Major>4&&System.Environment.OSVersion.Version.Minor>0)
					but.FlatStyle = FlatStyle.System;
				else
					but.FlatStyle = FlatStyle.Standard;
			}
		}
	}

	public void ShowResult(string pass,float f,bool b){
		HeaderLabel.Text=pass;

		// A value equal to DiaryDocumentManager.ScaleFactor is shown as 0.
		if(f==DiaryDocumentManager.ScaleFactor)
			f=0;
		CurrentInput=f.ToString(CultureInfo.InvariantCulture);
		PendingOperator='=';
		AwaitingOperand=true;
		UpdateDisplay(CurrentInput);

		if(b)
			DisplayLabel.Text=DietOrganizer.str.previous+DisplayLabel.Text;

		okButton.Focus();
	}

	public float GetAccumulator(){
		return Accumulator;
	}

	//Keyboard modifications
	private void calculator_keypress(object sender, System.Windows.Forms.KeyPressEventArgs e){
		// KeyPreview makes the form see these keys before any control; ',', ':', ';' and '<' are
		// ignored, as is any unlisted character.
		switch(e.KeyChar){
			case '0':	//numeral 0-9
			case '1':
			case '2':
			case '3':
			case '4':
			case '5':
			case '6':
			case '7':
			case '8':
			case '9':
				digitAction(e.KeyChar);
				break;
			case '.':	//decimal
				decimalAction();
				break;
			case '*':	//operators * + - /
			case '+':
			case '-':
			case '/':
			case '=':	//equals sign
				operatorAction(e.KeyChar);
				break;
			case (char)8:	//backspace
				backspace_Click();
				break;
			case ',':
				break;
			case ':':
				break;
			case ';':
				break;
			case '<':
				break;
		}
	}

	/// <summary>
	/// Virtual so a derived form can change how values are shown; the divide-by-zero message
	/// bypasses it.
	/// </summary>
	protected virtual void UpdateDisplay(string text){
		DisplayLabel.Text=text;
	}

	private void Form_Activated(object sender,System.EventArgs e){
		okButton.Focus();
	}
}
