/*
 * Shows a list box of the unit names from a FoodItem beside the inherited calculator keypad and
 * display. BindItems fills the list, chooses the initial selection and passes the headline and
 * width to ShowResult. After that, changing the selection or pressing a key that matches an item
 * updates the display label, which joins the current input and the selected name with a backslash.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

public sealed class FoodPickerDialog : CalculatorForm {

  // <summary>
	// Required designer variable.
	// </summary>
	private System.ComponentModel.Container components = null;
  private System.Windows.Forms.ListBox _ListBox;
  private System.Collections.ArrayList _FileNames;

	public FoodPickerDialog() {
    InitializeComponent();
	}

	// <summary>
	// Clean up any resources being used.
	// </summary>
	protected override void Dispose( bool disposing ) {
		if( disposing ) {
			if (components != null) {
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Windows Form Designer generated code
	// <summary>
	// Required method for Designer support - do not modify
	// the contents of this method with the code editor.
	// </summary>
	private void InitializeComponent() {
    this._ListBox = new System.Windows.Forms.ListBox();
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
    // _InfoLabel
    // 
    this.HeaderLabel.Location = new System.Drawing.Point(22, 8);
    this.HeaderLabel.Visible = true;
    // 
    // _ListBox
    // 
    this._ListBox.BackColor = System.Drawing.Color.White;
    this._ListBox.HorizontalScrollbar = true;
    this._ListBox.Location = new System.Drawing.Point(171, 68);
    this._ListBox.Name = "_ListBox";
    this._ListBox.Size = new System.Drawing.Size(79, 160);
    this._ListBox.TabIndex = 0;
    this._ListBox.SelectedIndexChanged += new System.EventHandler(this.OnChanged);
    // 
    // OpenFileDialog
    // 
    this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
    this.ClientSize = new System.Drawing.Size(258, 275);
    this.Controls.AddRange(new System.Windows.Forms.Control[] {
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
                                                                this.ButtonRow1Col1,
                                                                this._ListBox});
    helpProvider.SetHelpKeyword(this, "Create_File.htm");
    helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
    this.Location = new System.Drawing.Point(200, 200);
    this.Name = "OpenFileDialog";
    helpProvider.SetShowHelp(this, true);
    this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress);
    this.ResumeLayout(false);

  }
	#endregion

  /// <summary>
  /// With no selectedItem, the first name is chosen, unless the profile's default name, or failing
  /// that its fallback name, is in the list. A requested name that is absent falls back to the
  /// first entry, and an empty list leaves nothing selected. If a name appears twice, each match is
  /// selected in turn and the single selection ends on the later one.
  /// </summary>
  public void BindItems( string headline, FoodItem initDir, float width, string selectedItem, bool browsePermitted ) {
    _FileNames = initDir.GetUnits();
    string defaultName = DiaryDocumentManager.GetProfile().GetString( ChangeKind.DefaultName );
    string dummyName = DiaryDocumentManager.GetProfile().GetString( ChangeKind.FallbackName );
    if( selectedItem == null && _FileNames.Count > 0 ) {
      selectedItem = (string)_FileNames[0];
      if( _FileNames.Contains( defaultName ) ) {
        selectedItem = defaultName;
      } else if( _FileNames.Contains( dummyName ) ) {
        selectedItem = dummyName;
      }
    }
    bool found = false;
    _ListBox.Items.Clear();
    foreach( string name in _FileNames ) {
      int idx = _ListBox.Items.Add( name );
      if( name == selectedItem ) {
        _ListBox.SetSelected( idx, true );
        found = true;
      }
    }
    // if not found: use first
    if( !found && _ListBox.Items.Count > 0 )
      _ListBox.SetSelected( 0, true );
    // display settings   
    ShowResult( headline, width, browsePermitted );
  }

  public string GetSelectedEntry() {
    // The index lines up with _FileNames because the list box was filled from it in order. This
    // needs a selection, since SelectedIndex -1 makes the ArrayList indexer throw.
    return (string)_FileNames[_ListBox.SelectedIndex];
  }

  private void OnChanged( object sender, System.EventArgs e ) {
    UpdateDisplay( CurrentInput );
  }

  private void OnKeyPress( object sender, System.Windows.Forms.KeyPressEventArgs e ) {
    // get the item whose label String is the same as the key press String
    int index = _ListBox.FindString( e.KeyChar.ToString() );
    if( index != ListBox.NoMatches ) _ListBox.SelectedIndex = index;
  }

  protected override void UpdateDisplay( string type ) {
    // The update is skipped while _ListBox has not been created yet.
    if( _ListBox != null )
      DisplayLabel.Text = type + @"\" + _ListBox.SelectedItem;
  }
}
