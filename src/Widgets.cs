using System;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
#pragma warning disable 1591

/// <summary>
/// Asks the user for a password.  A simple password control.
/// </summary>
public sealed class PasswordPrompt : HelpEnabledForm {
	private Label lblPassword;
	private TextBox txtPassword;
	private Label lblInstr;

	private System.ComponentModel.IContainer components = null;

	public PasswordPrompt() {
		InitializeComponent();
		Initialize();
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing ) {
		if( disposing ) {
			if(components != null) {
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent() {
		this.lblPassword = new Label();
		this.txtPassword = new TextBox();
		this.lblInstr = new Label();
		this.SuspendLayout();
		// 
		// okButton
		// 
		this.okButton.Location = new Point(110, 8);
		this.okButton.Visible = true;
		// 
		// lblPassword
		// 
		this.lblPassword.AutoSize = true;
		this.lblPassword.Location = new Point(8, 39);
		this.lblPassword.Name = "l";
		this.lblPassword.Size = new Size(57, 13);
		this.lblPassword.TabIndex = 101;
		this.lblPassword.Text = "Password:";
		// 
		// txtPassword
		// 
		this.txtPassword.CharacterCasing = CharacterCasing.Upper;
		this.txtPassword.Location = new Point(91, 35);
		this.txtPassword.Name = "txtPassword";
		this.txtPassword.PasswordChar = '*';
		this.txtPassword.Size = new Size(184, 20);
		this.txtPassword.TabIndex = 0;
		this.txtPassword.Text = "";
		// 
		// lblInstr
		// 
		this.lblInstr.Location = new Point(8, 8);
		this.lblInstr.Name = "lblInstr";
		this.lblInstr.Size = new Size(328, 16);
		this.lblInstr.TabIndex = 103;
		this.lblInstr.Text = "This is a restricted area.  Please enter a password to proceed:";
		// 
		// PasswordDialog
		// 
		this.AutoScaleBaseSize = new Size(5, 13);
		this.ClientSize = new Size(346, 111);
		this.Controls.AddRange(new Control[] {
		   this.lblInstr,
		   this.txtPassword,
		   this.lblPassword});
		this.Name = "PasswordDialog";
		this.Text = "Diet Organizer";
		this.ResumeLayout(false);
	}
	#endregion
	private void Initialize() {
		// Only the OK button is offered, so the prompt can only be dismissed with OK.
		this.GetCancelButton().Visible = false;
	}

	/// <summary>
	/// Returns the password entered.
	/// </summary>
	/// <returns></returns>
	public string GetPassword() {
		return this.txtPassword.Text;
	}
	public void SetPassword(string password) {
		this.txtPassword.Text = password;
	}
}

/// <summary>
/// A button that draws two arrows side by side.
/// </summary>
public sealed class SortButton : ImageLabel {
	private ArrowDirection direction;
	public SortButton() {
		this.direction = ArrowDirection.Down;
	}
	/// <summary>
	/// Gets the direction of the arrows.
	/// </summary>
	public ArrowDirection GetDirection() {
		return this.direction;
	}
	/// <summary>
	/// Sets the direction of the arrows.
	/// </summary>
	public void SetDirection( ArrowDirection value ) {
		this.direction = value;
		Invalidate();
	}
	protected override void PaintContent( Graphics g, Rectangle bounds ) {
		// One pixel is removed so the arrows stay inside the border. Halving the width gives each
		// of the two arrows its own half.
		bounds.Width -= 1;
		bounds.Height -= 1;
		bounds.Width /= 2;
		// When the button is pressed, the drawing shifts one pixel down and right to give a
		// pushed-in look.
		if( IsPressed() ) bounds.Offset( 1, 1 );
		DrawingHelper.DrawArrow( g, bounds, new SolidBrush( ForeColor ), direction );
		// The second arrow is drawn in the right half, directly beside the first.
		bounds.Offset( bounds.Width, 0 );
		DrawingHelper.DrawArrow( g, bounds, new SolidBrush( ForeColor ), direction );
	}
}

/// <summary>
/// A combo box widget used by Diet Organizer.
/// </summary>
public sealed class ComboBoxEditor : DropDownHost, IKeyInvoker, IActionSource {
	private ChangeHandler3 keyInvoked;
	private DropDownForm dropDown;
	private ScrollablePanel scrollPanel;
	private ItemListControl listControl;
	private AmountBox amountBox;
	private int searchIndex;
	/// <summary>
	/// Constructs and initializes a combo box.
	/// </summary>
	public ComboBoxEditor() {
		this.amountBox = new AmountBox();
		this.amountBox.GetTextBox().SetRestrictInput( true );
		this.amountBox.GetTextBox().SetAllowedChars( DiaryDocumentManager.GetCurrentFileName() );
		this.dropDown = new DropDownForm();
		this.scrollPanel = new ScrollablePanel();
		this.listControl = new ItemListControl();
		this.scrollPanel.SetContent( this.listControl, null, null );
		this.scrollPanel.SetBorder( new ItemSource() );
		this.scrollPanel.Dock = DockStyle.Fill;
		this.listControl.SetScroller( this.scrollPanel );
		this.listControl.SetPageSize( 0 );
		this.listControl.TabStop = false;
		this.listControl.BackColor = Color.White;
		this.dropDown.Controls.Add( this.scrollPanel );
		this.dropDown.BackColor = Color.White;
		// The amount box acts as the editor, and the drop-down form holding the scrolling list
		// pops up under it.
		this.Attach( this.amountBox, this.dropDown );
		this.listControl.AddItemActivated( new EventHandler( this.OnItemActivated ) );
		this.listControl.Click += new EventHandler( this.OnListClick );
		this.listControl.AddItemPainter( new ItemChangedHandler( this.PaintItem ) );
		this.amountBox.GetTextBox().KeyPress += new KeyPressEventHandler( this.OnEditorKeyPress );
		this.amountBox.GetTextBox().KeyDown += new KeyEventHandler( this.OnEditorKeyDown );
		this.dropDown.VisibleChanged += new EventHandler( this.OnDropDownVisibleChanged );
		this.TabStop = false;
		this.searchIndex = 0;
	}
	/// <summary></summary>
	public void AddKeyInvoked( ChangeHandler3 value ){
		// Lock-free add: the handler is combined with a snapshot of the field and stored with
		// CompareExchange. If another thread changed the field in between, the loop retries with
		// the new value.
		ChangeHandler3 handler = this.keyInvoked;
		ChangeHandler3 newValue;
		do{
			newValue = handler;
			handler = System.Threading.Interlocked.CompareExchange( ref this.keyInvoked, (ChangeHandler3)Delegate.Combine( newValue, value ), newValue );
		}while( handler != newValue );
	}
	/// <summary></summary>
	public void RemoveKeyInvoked( ChangeHandler3 value ){
		// Lock-free removal, with the same retry loop as AddKeyInvoked.
		ChangeHandler3 handler = this.keyInvoked;
		ChangeHandler3 newValue;
		do{
			newValue = handler;
			handler = System.Threading.Interlocked.CompareExchange( ref this.keyInvoked, (ChangeHandler3)Delegate.Remove( newValue, value ), newValue );
		}while( handler != newValue );
	}
	private void OnDropDownVisibleChanged( object sender, EventArgs e ) {
		if( this.dropDown.Visible ) {
			// While the list is open, only Return and Escape are accepted as editor keys, and the
			// type-ahead search starts again from the first item.
			this.amountBox.GetTextBox().SetAllowedKeys( new Keys[] { Keys.Return, Keys.Escape } );
			this.searchIndex = 0;
		}
		else this.amountBox.GetTextBox().SetAllowedKeys( null );
	}
	/// <summary>
	/// Gets a reference to the control's editor.
	/// </summary>
	public FilteredTextBox GetEditor() {
		return this.amountBox.GetTextBox();
	}
	/// <summary>
	/// Gets a value indicating whether the editable part of the control is enabled.
	/// </summary>
	public bool IsEditorEnabled() {
		return this.amountBox.IsInputEnabled();
	}
	/// <summary>
	/// Sets a value indicating whether the editable part of the control is enabled.
	/// </summary>
	public void SetEditorEnabled( bool value ) {
		this.amountBox.SetInputEnabled( value );
	}
	/// <summary>
	/// Removes all items from the drop down list.
	/// </summary>
	public void ClearItems() {
		this.listControl.GetItemAccessor().Clear();
	}
	/// <summary>
	/// Returns a reference to the drop down list.
	/// </summary>
	public ItemListControl GetListBox() {
		return this.listControl;
	}
	/// <summary>
	/// Adds the specified object to the list.
	/// </summary>
	public void AddItem( string text, object value ) {
		this.listControl.GetItemAccessor().Add( new ItemListControl.ListItem( new ComboItem( text, value ), 0 ) );
		this.ResizeDropDown();
	}
	/// <summary>
	/// Gets or sets the text of the edit box.
	/// </summary>
	public override string Text {
		get {
			return this.amountBox.GetTextBox().Text;
		}
		set {
			this.amountBox.GetTextBox().Text = value;
		}
	}
	/// <summary>
	/// Puts an allowed character into the edit box, otherwise searches the loaded items for a text beginning with the specified character and selects it if found.
	/// </summary>
	public void TypeCharacter( char value ) {
		// Allowed characters replace the editor text, and the caret is placed after the character.
		// Other characters act as a type-ahead search in the list.
		if( this.amountBox.GetTextBox().GetAllowedChars().IndexOf( value ) != -1 ) {
			this.amountBox.GetTextBox().Text = value.ToString();
			this.amountBox.GetTextBox().SelectionStart = 1;
		}
		else
			this.SelectNextItemStartingWith( value );
	}
	/// <summary>
	/// Returns the selected object text.
	/// </summary>
	/// <returns></returns>
	public string GetSelectedText() {
		ItemListControl.ListItem aItem = listControl.GetCurrentItem();
		if( aItem != null )
			return ((ComboItem)aItem.GetData()).GetText();
		return null;
	}
	/// <summary>
	/// Sets the list selection by the specified text value.
	/// </summary>
	/// <param name="text"></param>
	public void SelectItemByText( string text ) {
		ItemListControl.ListItem aItem;
		ComboItem anObject;
		foreach( ItemListControl.ListItem tempItem in listControl.GetItemAccessor() ) {
			aItem = tempItem;
			anObject = (ComboItem)aItem.GetData();
			if( text == anObject.GetText() ) {
				listControl.SetCurrentItem( aItem, true );
				break;
			}
		}
		// If no item's text matches, the first item is selected, so a non-empty list always ends
		// with a current item.
		if( listControl.GetItemAccessor().Count() > 0 && listControl.GetCurrentItem() == null )
			listControl.SetCurrentItem( listControl.GetItemAccessor().GetAt( 0 ), true );
	}
	/// <summary>
	/// Returns the user specified value of the selected item.  This is useful for working with databases and such.
	/// </summary>
	public object GetSelectedValue() {
		ItemListControl.ListItem aItem = listControl.GetCurrentItem();
		if( aItem != null )
			return ((ComboItem)aItem.GetData()).GetValue();
		return null;
	}
	/// <summary>
	/// Sets the list selection by the specified user value.
	/// </summary>
	/// <param name="value"></param>
	public void SelectItemByValue( object value ) {
		ItemListControl.ListItem aItem;
		ComboItem anObject;
		foreach( ItemListControl.ListItem tempItem in listControl.GetItemAccessor() ) {
			aItem = tempItem;
			anObject = (ComboItem)aItem.GetData();
			if( Equals( value, anObject.GetValue() ) ) {
				listControl.SetCurrentItem( aItem, true );
				break;
			}
		}
		// If no item's value matches, the first item is selected, as in SelectItemByText.
		if( listControl.GetItemAccessor().Count() > 0 && listControl.GetCurrentItem() == null )
			listControl.SetCurrentItem( listControl.GetItemAccessor().GetAt( 0 ), true );
	}
	/// <summary>
	/// Sizes the drop down list to fit under the control.
	/// </summary>
	public void ResizeDropDown() {
		// The drop-down is never narrower than the control, and its height is limited to a third
		// of the primary screen's working area. With a 900-pixel working area, a long list gets a
		// 300-pixel drop-down and scrolls.
		this.dropDown.Size = new Size( Math.Max( this.DropDown().GetMinWidth(), Width ), Math.Min( Screen.PrimaryScreen.WorkingArea.Height / 3, this.listControl.Height + this.scrollPanel.GetPadding().HorizontalInset() ) );
	}
	private void PaintItem( Graphics graphics, ItemListControl.ListItem aItem ) {
		this.listControl.PaintItemBackground( graphics, aItem );
		Brush brush = SystemBrushes.ControlText;
		// A selected item is drawn in the highlight text colour over the background painted by the
		// list.
		if( aItem.IsSelected() )
			brush = SystemBrushes.HighlightText;
		StringFormat format = new StringFormat( StringFormat.GenericTypographic );
		format.FormatFlags = StringFormatFlags.NoWrap;
		format.Trimming = StringTrimming.EllipsisCharacter;
		format.Alignment = StringAlignment.Near;
		format.LineAlignment = StringAlignment.Center;
		Rectangle rectangle = aItem.GetBounds();
		// Shrinks the text area by 2 pixels on each side and 1 pixel top and bottom so the text
		// does not touch the item edges.
		rectangle.Inflate( -2, -1 );
		ComboItem anObject = (ComboItem)aItem.GetData();
		graphics.DrawString( anObject.GetText(), Font, brush, (RectangleF)rectangle, format );
	}
	/// <summary>
	/// A click in the list is reported as if Return had been pressed.
	/// </summary>
	private void OnListClick( object sender, EventArgs e ) {
		this.RaiseKeyInvoked( Keys.Return, false, false );
	}
	private void OnEditorKeyPress( object sender, KeyPressEventArgs e ) {
		this.SelectNextItemStartingWith( e.KeyChar );
	}
	private void SelectNextItemStartingWith( char c ) {
		if( this.listControl.GetItemAccessor().Count() == 0 ) return;
		int j = this.searchIndex;
		// searchIndex can be out of range after items are cleared or after the last item matched,
		// so it is brought back to the first item before the loop starts.
		if( ( j >= 0 && j < this.listControl.GetItemAccessor().Count() ) == false ) this.searchIndex = 0;
		j = this.searchIndex;
		ItemListControl.ListItem aItem;
		ComboItem anObject;
		string strA;
		do {
			aItem = this.listControl.GetItemAccessor().GetAt( j );
			anObject = (ComboItem)aItem.GetData();
			strA = anObject.GetText();
			// The comparison is case-insensitive, because both the item text and the typed
			// character are upper-cased first.
			if( strA.ToUpper().StartsWith( c.ToString().ToUpper() ) ) {
				this.listControl.ClearSelection();
				this.listControl.SetCurrentItem( aItem, true );
				break;
			}
			j++;
			if( j >= this.listControl.GetItemAccessor().Count() ) j = 0;
		} while( j != this.searchIndex );
		// Searching resumes after the match on the next keystroke. A value past the end is brought
		// back into range on the next call.
		this.searchIndex = j + 1;
	}
	/// <summary></summary>
	public void RaiseKeyInvoked( Keys key, bool shft, bool ctrl ){
		if( this.keyInvoked != null ) this.keyInvoked( key, shft, ctrl );
	}
	private void OnEditorKeyDown( object sender, KeyEventArgs e ) {
		// While the list is open, navigation keys go to the list first.
		if( this.dropDown.Visible ) {
			this.listControl.HandleNavigationKey( e.KeyCode, e.Shift, e.Control );
			switch( e.KeyCode ) {
				case Keys.Tab:
					this.RaiseKeyInvoked( e.KeyCode, e.Shift, e.Control );
					break;
				case Keys.Return:
				case Keys.Escape:
					// The list is hidden before listeners are told, so they see it closed. Marking
					// the key as handled keeps it from reaching the text box.
					this.dropDown.Hide();
					this.RaiseKeyInvoked( e.KeyCode, e.Shift, e.Control );
					e.Handled = true;
					break;
				case Keys.Up:
				case Keys.Down:
					// Handled so the arrow keys move the list selection and not the text caret.
					e.Handled = true;
					break;
			}
		}
		else {
			// When the list is closed, these keys are passed straight to listeners.
			switch( e.KeyCode ) {
				case Keys.Tab:
				case Keys.Return:
				case Keys.Escape:
				case Keys.Up:
				case Keys.Down:
					this.RaiseKeyInvoked( e.KeyCode, e.Shift, e.Control );
					break;
			}
		}
	}
	private void OnItemActivated( object sender, EventArgs e ) {
		if( this.listControl.GetCurrentItem() != null ) {
			ComboItem anObject = (ComboItem)this.listControl.GetCurrentItem().GetData();
			this.amountBox.GetEditControl().Text = anObject.GetText();
		}
	}
	/// <summary>
	/// Raises the System.Windows.Forms.Control.BackColorChanged event.
	/// </summary>
	protected override void OnBackColorChanged( EventArgs e ) {
		this.amountBox.BackColor = this.BackColor;
		base.OnBackColorChanged( e );
	}
	/// <summary>
	/// Returns the value of the highlighted item while the control has focus and the drop down list is shown, otherwise null.
	/// </summary>
	/// <returns></returns>
	public object GetSelectedItem() {
		object value = null;
		// Returns null unless the control has focus, the list is open and an item is highlighted.
		if( this.ContainsFocus && this.dropDown.Visible && this.listControl.GetCurrentItem() != null ) {
			value = ((ComboItem)this.listControl.GetCurrentItem().GetData()).GetValue();
		}
		return value;
	}
	/// <summary>
	/// The object which represents the items in the drop down list.  This is useful for working with databases and the like.
	/// </summary>
	public sealed class ComboItem {
		private string text;
		private object value;
		/// <summary>
		/// Sets the item's properties.
		/// </summary>
		public ComboItem( string text, object value ) {
			this.text = text;
			this.value = value;
		}
		public string GetText() {
			return this.text;
		}
		public object GetValue() {
			return this.value;
		}
	}
}

/// <summary>
/// A label that sizes itself to its text and shows a drop down arrow.
/// </summary>
public sealed class AutoSizeLabel : ImageLabel {
	public AutoSizeLabel() {
	}
	/// <summary>
	/// This method computes the preffered label size based on its current settings and font.
	/// </summary>
	public override void RefreshLayout(){
		if( this.autoSize ) {
			ChartTitle title = new ChartTitle( this.Text, this.image );
			Graphics mr = CreateGraphics();
			try {
				Size av = DrawingHelper.MeasureContent( mr, Font, title );
				Height = av.Height + this.GetPadding().HorizontalInset() + 2;
				// The extra 11 pixels leave room for the drop-down arrow, and the extra 2 pixels
				// allow for the border.
				Width = av.Width + this.GetPadding().VerticalInset() + 2 + 11;
			}
			finally {
				if( mr != null ) ((IDisposable)mr).Dispose();
			}
		}
		Invalidate();
	}
	protected override void PaintContent( Graphics g, Rectangle bounds ) {
		g.SmoothingMode = SmoothingMode.HighQuality;
		g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
		Brush brush = new SolidBrush( ForeColor );
		try {
			Rectangle aRect = bounds;
			// Keeps the text out of the 11-pixel strip reserved for the arrow.
			aRect.Width -= 11;
			aRect.Width -= 1;
			aRect.Height -= 1;

			if( this.pressed ) aRect.Offset( 1, 1 );

			ChartTitle title = new ChartTitle( this.Text, this.image );
			DrawingHelper.DrawContent( g, aRect, Font, brush, title );

			// The 7x4 arrow sits 2 pixels in from the right and bottom edges, inside the reserved
			// strip. It is drawn only when the label is enabled.
			aRect = new Rectangle( bounds.Right - 9, bounds.Bottom - 6, 7, 4 );
			if( this.pressed ) aRect.Offset( 1, 1 );
			if( Enabled ) DrawingHelper.DrawArrow( g, aRect, brush, ArrowDirection.Down );
		}
		finally {
			if( brush != null ) ((IDisposable)brush).Dispose();
		}
	}
}

/// <summary>
/// A context menu that updates the enabled state of its action items when it pops up.
/// </summary>
public sealed class ActionContextMenu : ContextMenu {
	public ActionContextMenu() {
	}
	protected override void OnPopup( EventArgs e ) {
		// Enabled state is looked up each time the menu opens, so it matches the current state.
		// Items that are not ActionMenuItem are left unchanged.
		foreach( MenuItem aUiCommand in this.MenuItems ) {
			if( aUiCommand is ActionMenuItem ) {
				ActionMenuItem instance = (ActionMenuItem)aUiCommand;
				instance.Enabled = instance.GetHandler().IsActionEnabled( instance, instance.GetAction(), instance.GetArgument() );
				instance.Checked = instance.GetHandler().IsActionChecked( instance, instance.GetAction(), instance.GetArgument() );
			}
		}
	}
}

public sealed class TrackingDatePicker : DateTimePicker {
	private EventHandler dateCommitted;
	private bool droppedDown;
	private DateTime valueOnDropDown;
	public TrackingDatePicker() {
		this.DropDown += new EventHandler( this.HandleDropDown );
		this.CloseUp += new EventHandler( this.HandleCloseUp );
		this.ValueChanged += new EventHandler( this.HandleValueChanged );
	}
	/// <summary></summary>
	public void AddDateCommitted( EventHandler value ){
		EventHandler handler = this.dateCommitted;
		EventHandler newValue;
		do{
			newValue = handler;
			handler = System.Threading.Interlocked.CompareExchange( ref this.dateCommitted, (EventHandler)Delegate.Combine( newValue, value ), newValue );
		}while( handler != newValue );
	}
	/// <summary></summary>
	public void RemoveDateCommitted( EventHandler value ){
		EventHandler handler = this.dateCommitted;
		EventHandler newValue;
		do{
			newValue = handler;
			handler = System.Threading.Interlocked.CompareExchange( ref this.dateCommitted, (EventHandler)Delegate.Remove( newValue, value ), newValue );
		}while( handler != newValue );
	}
	/// <summary>
	/// Scrolling through the open calendar raises ValueChanged many times. Those changes are
	/// ignored here, and HandleCloseUp reports the final choice once.
	/// </summary>
	private void HandleValueChanged( object sender, EventArgs e ) {
		if( this.droppedDown == false && this.dateCommitted != null ) this.dateCommitted( this, EventArgs.Empty );
	}
	/// <summary>
	/// Remembers the value shown when the calendar opened, so closing it only reports a commit if
	/// the date actually changed.
	/// </summary>
	private void HandleDropDown( object sender, EventArgs e ) {
		this.droppedDown = true;
		this.valueOnDropDown = Value;
	}
	private void HandleCloseUp( object sender, EventArgs e ) {
		this.droppedDown = false;
		// Only the date part is compared, so a change in time of day alone is not reported as a
		// commit.
		if( ( Value.Date != this.valueOnDropDown.Date ) && this.dateCommitted != null ) this.dateCommitted( this, EventArgs.Empty );
	}
}

/// <summary>
/// A button that shows its text beside an arrow.
/// </summary>
public sealed class DropDownButton : ImageLabel {
	private ArrowDirection direction;
	public DropDownButton() {
		this.direction = ArrowDirection.Down;
	}
	/// <summary>
	/// Gets the direction of the arrow.
	/// </summary>
	public ArrowDirection GetDirection() {
		return this.direction;
	}
	/// <summary>
	/// Sets the direction of the arrow.
	/// </summary>
	public void SetDirection( ArrowDirection value ) {
		this.direction = value;
		Invalidate();
	}
	public override void RefreshLayout(){
		if( this.autoSize ) {
			ChartTitle title = new ChartTitle( this.Text, this.image );
			Graphics mr = CreateGraphics();
			try {
				Size av = DrawingHelper.MeasureContent( mr, Font, title );
				// size is the button height needed for the text. Half of it plus 4 pixels is added
				// to the width for the arrow. For a text 16 pixels high with no padding, size is
				// 18 and the width grows by 13.
				int size = av.Height + this.GetPadding().HorizontalInset() + 2;
				Width = av.Width + this.GetPadding().VerticalInset() + 2 + ( size / 2 + 4 );
				// The height is at least one line of the font plus padding, even when the measured
				// title is shorter.
				Height = Math.Max( Font.Height + this.GetPadding().HorizontalInset() + 2, size );
			}
			finally {
				if( mr != null ) ((IDisposable)mr).Dispose();
			}
		}
		Invalidate();
	}
	protected override void PaintContent( Graphics g, Rectangle bounds ) {
		bounds.Width -= 1;
		bounds.Height -= 1;

		if( IsPressed() ) bounds.Offset( 1, 1 );

		int right = bounds.Right;
		// The arrow strip is about half the button height wide. For a content height of 19 it is
		// 10 pixels.
		int sideSize = bounds.Height / 2 + 1;

		Rectangle textBounds;
		Rectangle arrowBounds;

		// A left arrow is placed before the text. Any other direction puts the arrow after the
		// text, with a 2-pixel gap.
		if( this.direction == ArrowDirection.Left ) {
			textBounds = new Rectangle( bounds.X + sideSize + 2, bounds.Y, bounds.Width - sideSize - 2, bounds.Height );
			arrowBounds = new Rectangle( bounds.X, bounds.Y, sideSize, bounds.Height );
		}
		else {
			textBounds = new Rectangle( bounds.X, bounds.Y, bounds.Width - sideSize - 2, bounds.Height );
			arrowBounds = new Rectangle( textBounds.Right + 2, bounds.Y, sideSize, bounds.Height );
		}

		Color color = ForeColor;
		if( Enabled == false )
			color = SystemColors.GrayText;

		Brush brush = new SolidBrush( color );
		try {
			if( this.Text != string.Empty ) {
				bounds.Width -= Height / 2 + 4;
				ChartTitle title = new ChartTitle( this.Text, this.image );
				DrawingHelper.DrawContent( g, textBounds, Font, brush, title );

				bounds.Width = Height / 2 + 2;
				bounds.X = (right - bounds.Width);
			}
			// Shrinks the arrow 1 pixel on each side horizontally and 2 pixels vertically, so it
			// sits inside its strip.
			arrowBounds.Inflate( -1, -2 );
			DrawingHelper.DrawArrow( g, arrowBounds, brush, this.direction );
		}
		finally {
			if( brush != null ) ((IDisposable)brush).Dispose();
		}
	}
}

public sealed class DateRangePicker : UserControl {
	protected System.Globalization.CultureInfo culture;
	protected System.Globalization.DateTimeFormatInfo dateFormat;
	private DateTime rangeStart;
	private DateTime weekStart;
	private DateTime monthStart;
	private DateTime rangeEnd;
	private bool updating;
	private TrackingDatePicker endPicker;
	private TrackingDatePicker startPicker;
	private LookupItem mode;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

	/// <summary>
	/// Default constructor initializes the component.
	/// </summary>
	public DateRangePicker() {
		this.InitializeComponent();
		this.Initialize();
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing ) {
		if( disposing ) {
			if(components != null) {
				components.Dispose();
			}
			DiaryDocumentManager.RemoveClosingHandler(new ActionHandler(this.OnDocumentEvent));
			DiaryDocumentManager.RemoveOpenedHandler(new ActionHandler(this.OnDocumentEvent));
			DiaryDocumentManager.RemoveRefreshedHandler(new ActionHandler(this.OnDocumentEvent));
		}
		base.Dispose( disposing );
	}

	#region Component Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent() {
		this.endPicker = new TrackingDatePicker();
		this.startPicker = new TrackingDatePicker();
		this.SuspendLayout();
		// 
		// llxEndDate
		// 
		this.endPicker.Enabled = false;
		this.endPicker.Format = DateTimePickerFormat.Short;
		this.endPicker.Location = new System.Drawing.Point(0, 24);
		this.endPicker.Name = "llxEndDate";
		this.endPicker.Size = new System.Drawing.Size(120, 20);
		this.endPicker.TabIndex = 9;
		this.endPicker.AddDateCommitted(new System.EventHandler(this.OnEndDateCommitted));
		// 
		// llxStartDate
		// 
		this.startPicker.Enabled = false;
		this.startPicker.Format = DateTimePickerFormat.Short;
		this.startPicker.Name = "llxStartDate";
		this.startPicker.Size = new System.Drawing.Size(120, 20);
		this.startPicker.TabIndex = 8;
		this.startPicker.AddDateCommitted(new System.EventHandler(this.OnStartDateCommitted));
		// 
		// DateRange
		// 
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
		   this.endPicker,
		   this.startPicker});
		this.Name = "DateRange";
		this.Size = new System.Drawing.Size(120, 44);
		this.ResumeLayout(false);

	}
	#endregion

	private void Initialize() {
		this.culture = CultureInfo.CurrentCulture;
		this.dateFormat = this.culture.DateTimeFormat;

		DiaryDocumentManager.AddClosingHandler(new ActionHandler(this.OnDocumentEvent));
		DiaryDocumentManager.AddOpenedHandler(new ActionHandler(this.OnDocumentEvent));
		DiaryDocumentManager.AddRefreshedHandler(new ActionHandler(this.OnDocumentEvent));
	}
	/// <summary>
	/// Reapplies the current mode when a diary document is closed, opened or refreshed, so ranges
	/// computed from the mode are recalculated.
	/// </summary>
	private void OnDocumentEvent() {
		ApplyMode( mode );
	}
	/// <summary>
	/// Sets the DateRange mode to the specified value.
	/// </summary>
	public void ApplyMode( LookupItem value ) {
		this.ApplyModeWithRange( value, this.startPicker.Value, this.endPicker.Value );
	}
	/// <summary>
	/// Sets the DateRange mode to the specified value and loads the specified dateRange.
	/// </summary>
	public void ApplyModeWithRange( LookupItem value, DateTime dateStart, DateTime dateEnd ) {
		// The mode is stored so that document events can reapply it later through ApplyMode.
		mode = value;
		// Sedentary lets both dates be edited. Active allows only the start date, and the end
		// follows it. Any other mode computes its range with Utils.GetDateRange and locks both
		// pickers.
		if( value == LookupItem.Sedentary ) {
			this.startPicker.Enabled = true;
			this.endPicker.Enabled = true;
		}
		else if( value == LookupItem.Active ) {
			this.startPicker.Enabled = true;
			this.endPicker.Enabled = false;
		}
		else {
			Utils.GetDateRange( ref dateStart, ref dateEnd, value );
			this.startPicker.Enabled = false;
			this.endPicker.Enabled = false;
		}
		SetRange( dateStart, dateEnd );
	}
	/// <summary>
	/// Sets the DateRange to the specified values and refreshes it.
	/// </summary>
	public void SetRange( DateTime dateStart, DateTime dateEnd ) {
		// Assigning picker values below raises DateCommitted. This flag makes OnStartDateCommitted
		// and OnEndDateCommitted ignore those events instead of calling SetRange again.
		updating = true;

		// The range is always stored with start on or before end by date. Reversed arguments are
		// swapped.
		if( dateStart.Date <= dateEnd.Date ) {
			rangeStart = dateStart;
			rangeEnd = dateEnd;
		}
		else {
			rangeStart = dateEnd;
			rangeEnd = dateStart;
		}

		this.startPicker.Value = rangeStart;
		this.endPicker.Value = rangeEnd;

		weekStart = rangeStart;

		// Steps back at most six days to the culture's first day of the week. For example, if the
		// week starts on Sunday and rangeStart is a Wednesday, weekStart becomes the Sunday three
		// days earlier.
		while( this.weekStart.DayOfWeek != this.dateFormat.FirstDayOfWeek )
			weekStart = weekStart.AddDays( -1 );

		// Moves back to day 1 of the same month and keeps the time of day. The 17th minus 16 days
		// gives the 1st.
		monthStart = rangeStart.AddDays( -( rangeStart.Day - 1 ) );
		updating = false;
	}
	private void OnStartDateCommitted( object sender, EventArgs e ) {
		if( this.updating == false ) {
			// If the start date has moved past the end date, the end is pushed forward to keep the
			// pickers ordered.
			if( this.startPicker.Value.Date > this.endPicker.Value.Date )
				this.endPicker.Value = this.startPicker.Value;

			// In Active mode the end picker is disabled and the range always becomes the single
			// start day.
			if( mode == LookupItem.Active )
				SetRange( this.startPicker.Value, this.startPicker.Value );
			else SetRange( this.startPicker.Value, this.endPicker.Value );
		}
	}
	private void OnEndDateCommitted( object sender, EventArgs e ) {
		if( updating == false ) {
			// If the end date has moved before the start date, the start is pulled back to match.
			if( this.startPicker.Value.Date > this.endPicker.Value.Date )
				this.startPicker.Value = this.endPicker.Value;

			SetRange( this.startPicker.Value, this.endPicker.Value );
		}
	}
	/// <summary>
	/// Returns the real, unaltered start date of the range.  This date is not adjusted to the beginning of the Week or Month, but is true.
	/// </summary>
	public DateTime GetRangeStart() {
		return rangeStart;
	}
	/// <summary>
	/// Returns the start date of the range adjusted to the first day of its week.
	/// </summary>
	public DateTime GetWeekStart() {
		return weekStart;
	}
	/// <summary>
	/// Returns the date of the range which has been adjusted to be at the beginning of the month that it appears in.
	/// </summary>
	public DateTime GetMonthStart() {
		return monthStart;
	}
	/// <summary>
	/// Returns the real, unaltered end date of the range.
	/// </summary>
	public DateTime GetRangeEnd() {
		return rangeEnd;
	}
}
