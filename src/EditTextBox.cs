/*
 * A notes editor that routes every user change (typing, Backspace, Delete, cut and paste) through
 * ApplyEdit, which edits the control's own text and then submits a command to the CommandBus from
 * DiaryDocumentManager.GetReminders(). The editing flag links ApplyEdit to OnRecordChanged: the
 * first day-changed notification after the control's own edit does not reload the text, while any
 * other notification reloads it from the stored record. SetRecord must be called before ReloadText
 * or any edit, since both read record. The class also answers IActionHandler queries, which drive
 * its context menu and the find dialog.
 */
using global::System;
using global::System.Windows.Forms;
using global::System.Drawing;


public sealed class EditTextBox : TextBox, IActionHandler {
    
    /// <summary>
    /// Account and record given to every command ApplyEdit builds; both are set only by SetRecord.
    /// </summary>
    private Account account;
    
    private DayRecord record;
    
    /// <summary>
    /// Set by ApplyEdit and cleared by each OnRecordChanged call, so it suppresses exactly one
    /// reload and keeps the caret left by the edit.
    /// </summary>
    private bool editing;
    
    /// <summary>
    /// The font comes from the profile's ChangeKind.Notes entry and is read again on each reset
    /// notification.
    /// </summary>
    public EditTextBox() {
        this.Font = DiaryDocumentManager.GetProfile().GetFont(ChangeKind.Notes);
        this.ContextMenu = this.CreateContextMenu();
        DiaryDocumentManager.AddDayChangedHandler(new DayChangedHandler(this.OnRecordChanged));
        DiaryDocumentManager.AddResetHandler(new ActionHandler(this.RefreshFont));
        DiaryDocumentManager.AddChangedHandler(new ChangedHandler(this.OnSelectRequested));
    }
    
    /// <summary>
    /// Acts only when this control is the source; position must be a boxed int, otherwise the cast
    /// throws InvalidCastException.
    /// </summary>
    public void OnSelectRequested(object source, object position) {
        if ((source == this)) {
            this.SelectionStart = ((int)(position));
            this.SelectionLength = 0;
            this.ScrollToCaret();
        }
    }
    
    private void RefreshFont() {
        this.Font = DiaryDocumentManager.GetProfile().GetFont(ChangeKind.Notes);
        this.Invalidate();
    }
    
    /// <summary>
    /// Both arguments are ignored, so a change to any day reloads this control from its own record.
    /// </summary>
    public void OnRecordChanged(Account changedAccount, DayRecord changedRecord) {
        if ((!this.editing)) {
            this.ReloadText();
        }
        this.editing = false;
    }
    
    public void SetRecord(Account newAccount, DayRecord newRecord) {
        this.account = newAccount;
        this.record = newRecord;
    }
    
    /// <summary>
    /// The caret goes to the end of the note, so a 12-character note leaves the caret at 12 with an
    /// empty selection.
    /// </summary>
    public void ReloadText() {
        this.Text = this.record.GetNote();
        this.SelectRange(this.record.GetNote().Length, 0);
    }
    
    public void SelectRange(int start, int length) {
        this.Select(start, length);
        this.ScrollToCaret();
    }
    
    /// <summary>
    /// The account and record arguments are ignored; the edit applies to the current record and,
    /// through ApplyEdit, submits a new command.
    /// </summary>
    public void ReplaceText(Account changedAccount, DayRecord changedRecord, int start, int length, string text) {
        this.ApplyEdit(start, length, text);
    }
    
    /// <summary>
    /// The current selection seeds the find text only when it is non-empty, and then tab 2 of the
    /// main frame's dialog is opened.
    /// </summary>
    private void ShowFindDialog() {
        ReplaceDialog findDialog = DiaryDocumentManager.GetMainFrame().FindDialog;
        if ((this.SelectedText != string.Empty)) {
            findDialog.SetFindText(this.SelectedText);
        }
        findDialog.OpenTab(2, null);
    }
    
    #region IActionHandler Members
    public void DoAction(object sender, ActionId action, object argument) {
        switch (action) {
            case ActionId.Cut:
                this.Cut();
                break;
            case ActionId.Copy:
                this.Copy();
                break;
            case ActionId.Paste:
                this.Paste();
                break;
            case ActionId.SelectAll:
                this.SelectAll();
                break;
            case ActionId.Find:
                this.ShowFindDialog();
                break;
        }
    }
    #endregion
    
    #region IActionHandler Members
    /// <summary>
    /// Paste is enabled only when the top-level form is not minimized and the clipboard holds a
    /// string. Cut and Copy need a non-empty selection, and every other action is enabled.
    /// </summary>
    public bool IsActionEnabled(object sender, ActionId action, object argument) {
        bool i0;
        switch (action) {
            case ActionId.Paste:
                try {
                    // This cast throws if the top-level control is not a Form; the catch below
                    // then reports Paste as disabled.
                    if ((((System.Windows.Forms.Form)(this.TopLevelControl)).WindowState != FormWindowState.Minimized)) {
                        System.Windows.Forms.IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
                        return iData.GetDataPresent(typeof(string));
                    }
                    return false;
                }
                catch (System.Exception ) {
                    return false;
                }
            case ActionId.Cut:
            case ActionId.Copy:
                i0 = (this.SelectionLength > 0);
                break;
            default:
                i0 = true;
                break;
        }
        return i0;
    }
    #endregion
    
    #region IActionHandler Members
    public bool IsActionChecked(object sender, ActionId action, object argument) {
        return false;
    }
    #endregion
    
    /// <summary>
    /// Each item gets this control as its handler, so its enabled state comes from IsActionEnabled;
    /// "-" items are separators.
    /// </summary>
    private ContextMenu CreateContextMenu() {
        ContextMenu acc = new ActionContextMenu();
        acc.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Cut, this));
        acc.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Copy, this));
        acc.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Paste, this));
        acc.MenuItems.Add(new MenuItem("-"));
        acc.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Find, this));
        acc.MenuItems.Add(new MenuItem("-"));
        acc.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.SelectAll, this));
        return acc;
    }
    
    /// <summary>
    /// The clipboard's "Text" data replaces the selection through ApplyEdit, so a paste is recorded
    /// like typing.
    /// </summary>
    private void Paste() {
        System.Windows.Forms.IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
        bool res = iData.GetDataPresent("Text");
        string info = ((string)(iData.GetData("Text")));
        this.ApplyEdit(this.SelectionStart, this.SelectionLength, info);
    }
    
    private void Cut() {
        // Copy runs first so the text is on the clipboard before ApplyEdit removes it.
        this.Copy();
        this.ApplyEdit(this.SelectionStart, this.SelectionLength, string.Empty);
    }
    
    private void Copy() {
        System.Windows.Forms.DataObject aData = new System.Windows.Forms.DataObject();
        aData.SetData(this.SelectedText);
        System.Windows.Forms.Clipboard.SetDataObject(aData);
    }
    
    /// <summary>
    /// Delete is handled here so the text box never removes text itself. When the caret sits on
    /// a "\r\n" pair, both characters are removed together.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e) {
        if ((e.KeyCode == Keys.Delete)) {
            e.Handled = true;
            if ((this.SelectionLength > 0)) {
                this.ApplyEdit(this.SelectionStart, this.SelectionLength, string.Empty);
            }
            else {
                // With the caret at the end of the text nothing is removed. For "a\r\nb" with the
                // caret at 1, two characters are removed, leaving "ab".
                if ((this.SelectionStart < this.Text.Length)) {
                    if (this.Text.Substring(this.SelectionStart).StartsWith("\r\n")) {
                        this.ApplyEdit(this.SelectionStart, 2, string.Empty);
                    }
                    else {
                        this.ApplyEdit(this.SelectionStart, 1, string.Empty);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Every key press is marked handled, so the text box never inserts text itself. Enter inserts
    /// "\n", and Tab and printable characters replace the selection.
    /// </summary>
    protected override void OnKeyPress(KeyPressEventArgs e) {
        if ((e.KeyChar == '\r')) {
            this.ApplyEdit(this.SelectionStart, this.SelectionLength, "\n");
        }
        else {
            if ((e.KeyChar == '\t')) {
                this.ApplyEdit(this.SelectionStart, this.SelectionLength, e.KeyChar.ToString());
            }
            else {
                if ((e.KeyChar == '\b')) {
                    if ((this.SelectionLength > 0)) {
                        this.ApplyEdit(this.SelectionStart, this.SelectionLength, string.Empty);
                    }
                    else {
                        // With nothing selected and the caret at 0 there is nothing to erase. When
                        // the caret follows a "\r\n" pair, both characters go together.
                        if ((this.SelectionStart > 0)) {
                            if (this.Text.Substring(0, this.SelectionStart).EndsWith("\r\n")) {
                                this.ApplyEdit((this.SelectionStart - 2), 2, string.Empty);
                            }
                            else {
                                this.ApplyEdit((this.SelectionStart - 1), 1, string.Empty);
                            }
                        }
                    }
                }
                else {
                    if ((!char.IsControl(e.KeyChar))) {
                        this.ApplyEdit(this.SelectionStart, this.SelectionLength, e.KeyChar.ToString());
                    }
                    else {
                        // Other control characters are not inserted; only their numeric code is
                        // written to the console.
                        Console.Out.WriteLine(((int)(e.KeyChar)));
                    }
                }
            }
        }
        e.Handled = true;
    }
    
    /// <summary>
    /// Selects the range, replaces it, and submits a command. If ReplaceTextCommand.ReplaceRange on
    /// the record gives exactly the control's text, a range command is sent; otherwise the whole
    /// text is sent as a TextChangeCommand. For "abc", ApplyEdit(1, 1, "X") gives "aXc" with the
    /// caret at 2.
    /// </summary>
    private void ApplyEdit(int start, int length, string text) {
        this.Select(start, length);
        this.SelectedText = text;
        this.ScrollToCaret();
        // The flag is set before the command runs, so the next day-changed notification does not
        // reload the text.
        this.editing = true;
        CommandBus model = DiaryDocumentManager.GetReminders();
        if ((ReplaceTextCommand.ReplaceRange(this.record, start, length, text) == this.Text)) {
            model.Execute(new ReplaceTextCommand(this.account, this.record, start, length, text, this, start, this.SelectionStart));
        }
        else {
            model.Execute(new TextChangeCommand(this.account, this.record, this.Text, this, start, this.SelectionStart));
        }
    }
}
