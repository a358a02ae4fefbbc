/*
 * A panel that lists one day's entries for the current account of the active diary document. The
 * user picks entries and adds them through OK, Enter, a double-click or a context menu, and the
 * panel itself handles that menu's actions. The date bar drives the list: a date change reloads
 * it. Document closing and refresh events move the bar to a date chosen from the account's
 * records.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

public sealed class SchedulePanel : System.Windows.Forms.UserControl, IActionHandler, IActionSource
{
	private ConfigTabPanel configPanel;
	private FoodListControl foodList;
	private BatchSink batchSink;
	private ScrollablePanel scroller;
	private System.Windows.Forms.Button okButton;
	private System.Windows.Forms.ToolTip toolTip;
	private DateBar dateBar;
	private System.Windows.Forms.CheckBox accountCheckBox;
	private System.ComponentModel.IContainer components;
	public SchedulePanel(ConfigTabPanel configPanel)
	{
		this.configPanel = configPanel;
		// InitializeComponent has to run first, since SetUpItemList uses the scroller and date bar
		// it creates.
		InitializeComponent();
		SetUpItemList();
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
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.scroller = new ScrollablePanel();
		this.okButton = new System.Windows.Forms.Button();
		this.accountCheckBox = new System.Windows.Forms.CheckBox();
		this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		this.dateBar = new DateBar();
		this.SuspendLayout();
		this.scroller.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
		this.scroller.BackColor = System.Drawing.Color.White;
		this.scroller.SetBorder(null);
		this.scroller.Location = new System.Drawing.Point(0, 40);
		this.scroller.Name = Resources2.ResolveString(475925073);
		this.scroller.Size = new System.Drawing.Size(264, 408);
		this.scroller.TabIndex = 1;
		this.scroller.TabStop = false;
		this.scroller.Text = Resources2.ResolveString(475925063);
		this.okButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.okButton.Location = new System.Drawing.Point(223, 450);
		this.okButton.Name = Resources2.ResolveString(475925118);
		this.okButton.Size = new System.Drawing.Size(41, 24);
		this.okButton.TabIndex = 5;
		this.okButton.TabStop = false;
		this.okButton.Text = Resources2.ResolveString(475925096);
		this.toolTip.SetToolTip(this.okButton, Resources2.ResolveString(475925014));
		this.okButton.Click += new System.EventHandler(OnOkClick);
		this.accountCheckBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
		this.accountCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.accountCheckBox.Location = new System.Drawing.Point(0, 454);
		this.accountCheckBox.Name = Resources2.ResolveString(475925005);
		this.accountCheckBox.Size = new System.Drawing.Size(143, 16);
		this.accountCheckBox.TabIndex = 7;
		this.accountCheckBox.TabStop = false;
		this.accountCheckBox.Text = Resources2.ResolveString(475925030);
		this.toolTip.SetToolTip(this.accountCheckBox, Resources2.ResolveString(475925209));
		this.accountCheckBox.CheckedChanged += new System.EventHandler(OnAccountCheckedChanged);
		this.dateBar.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
		this.dateBar.BackColor = System.Drawing.SystemColors.ActiveCaption;
		this.dateBar.SetBorder(null);
		this.dateBar.SetDate(new System.DateTime(2002, 10, 24, 22, 51, 0, 692));
		this.dateBar.ForeColor = System.Drawing.SystemColors.ControlLightLight;
		this.dateBar.Location = new System.Drawing.Point(2, 5);
		this.dateBar.Name = Resources2.ResolveString(475925216);
		this.dateBar.Size = new System.Drawing.Size(260, 26);
		this.dateBar.TabIndex = 8;
		this.dateBar.TabStop = false;
		this.dateBar.Text = Resources2.ResolveString(475925136);
		this.Controls.Add(this.scroller);
		this.Controls.Add(this.dateBar);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.accountCheckBox);
		this.Name = Resources2.ResolveString(475923948);
		this.Size = new System.Drawing.Size(264, 476);
		this.ResumeLayout(false);
	}
	public void SetUpItemList()
	{
		foodList = new FoodListControl();
		foodList.SetMultiSelect(true);
		scroller.SetContent(foodList, null, null);
		OutlineDecorator outline = new OutlineDecorator();
		// This outline replaces the null border set in InitializeComponent.
		scroller.SetBorder(outline);
		foodList.SetScroller(scroller);
		foodList.DoubleClick += new EventHandler(OnListDoubleClick);
		foodList.AddSelectionChanged(new EventHandler(OnSelectionChanged));
		foodList.MouseUp += new MouseEventHandler(OnListMouseUp);
		foodList.KeyDown += new KeyEventHandler(OnListKeyDown);

		dateBar.AddDateChanged(new EventHandler(OnDateChanged));

		// Closing and refreshing the document both reset the date, while a summary update reloads
		// the list only for the shown day.
		DiaryDocumentManager.AddClosingHandler(new ActionHandler(RefreshItems));
		DiaryDocumentManager.AddRefreshedHandler(new ActionHandler(RefreshItems));
		DiaryDocumentManager.AddSummaryUpdatedHandler(new DataChangedHandler(OnDataChanged));
	}
	public void ApplyDate()
	{
		// OK stays off until OnSelectionChanged sees a selected group-2 item in the reloaded list.
		okButton.Enabled = false;
		System.DateTime date = dateBar.GetDate();
		Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
		foodList.ShowDayEntries(account, date);
	}
	public BatchSink GetSelected()
	{
		return batchSink;
	}
	public void SetSelected(BatchSink sink)
	{
		batchSink = sink;
	}
	public void RefreshItems()
	{
		System.DateTime lastSaved = DiaryDocumentManager.GetActiveDocument().GetLastSaved();
		Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
		// Starts from today. Each record dated before the last save that has transactions replaces
		// that date, so the last such record in the account's enumeration order wins; with none,
		// the bar shows today.
		System.DateTime date = System.DateTime.Now;
		foreach (DayRecord record in account.Entries())
		{
			if (Utils.CompareDates(record.GetDate(), lastSaved) == -1 && record.GetTransactions().Count() > 0)
			{
				date = record.GetDate();
			}
		}
		dateBar.SetDate(date);
	}
	private void OnDataChanged(Account account, DayRecord record)
	{
		// A change to any other day leaves the shown list alone.
		if (Utils.CompareDates(record.GetDate(), dateBar.GetDate()) == 0)
		{
			ApplyDate();
		}
	}
	private void OnDateChanged(object sender, System.EventArgs e)
	{
		ApplyDate();
	}
	private void OnSelectionChanged(object sender, System.EventArgs e)
	{
		// Only selected items in group 2 count, the same items OnOkClick adds.
		int count = 0;
		foreach (ItemListControl.ListItem item in foodList.GetItemAccessor())
		{
			if (item.IsSelected() == true && item.GetGroup() == 2)
			{
				count++;
			}
		}
		if (count > 0)
		{
			okButton.Enabled = true;
		}
		else
		{
			okButton.Enabled = false;
		}
	}
	private void OnListKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		System.Windows.Forms.Keys key = e.KeyCode;
		if (key != System.Windows.Forms.Keys.Return) return;
		OnOkClick(this, System.EventArgs.Empty);
	}
	private void OnListDoubleClick(object sender, System.EventArgs e)
	{
		OnOkClick(this, System.EventArgs.Empty);
	}
	private void OnListMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		if (e.Button == System.Windows.Forms.MouseButtons.Right == true)
		{
			ItemListControl.ListItem item = foodList.GetCurrentItem();
			if (item != null)
			{
				// Edit is left out when the entry's day id equals
				// DiaryDocumentManager.MinimumWidth.
				if (item.GetGroup() == 2)
				{
					ActivityEntry entry = ((ActivityEntry)item.GetData());
					ActionContextMenu menu = new ActionContextMenu();

					menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Add, this, null));
					if (entry.GetDayId() != DiaryDocumentManager.MinimumWidth) menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Edit, this, null));
					menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.Find, this, null));

					menu.Show(foodList, new System.Drawing.Point(e.X, e.Y));
				}
			}
		}
	}
	private void OnOkClick(object sender, System.EventArgs e)
	{
		// Selected group-2 entries are gathered first, so the walk over the list's items ends
		// before any AddFood call runs.
		System.Collections.ArrayList entries = new System.Collections.ArrayList();
		foreach (ItemListControl.ListItem item in foodList.GetItemAccessor())
		{
			if (item.IsSelected() == true && item.GetGroup() == 2)
			{
				ActivityEntry entry = ((ActivityEntry)item.GetData());
				entries.Add(entry);
			}
		}
		foreach (ActivityEntry entry in entries)
		{
			bool added = foodList.AddFood(entry.GetNotes(), entry.GetDay(), batchSink, accountCheckBox.Checked, System.String.Empty);
			// The first entry AddFood rejects stops the rest from being added.
			if (!added) break;
		}
	}
	public void SetAutoCheck(bool check)
	{
		accountCheckBox.Checked = check;
	}
	private void OnAccountCheckedChanged(object sender, EventArgs e)
	{
		// The configuration panel is read-only exactly while the account box is checked, including
		// when SetAutoCheck changes its value.
		configPanel.SetReadOnly(accountCheckBox.Checked);
	}
	
	public void DoAction(object sender, ActionId action, object tag)
	{
		// Actions other than Add, Edit and Find do nothing.
		switch(action)
		{
			case ActionId.Add: 
				OnOkClick(this, System.EventArgs.Empty);
				break;
			case ActionId.Edit: 
				foodList.EditSelected();
				break;
			case ActionId.Find: 
				foodList.FindSelected();
				break;
		}
	}
	
	public bool IsActionEnabled(object sender, ActionId action, object tag)
	{
		// Every action is enabled and none is checked, so ActionMenuItem.OnClick always runs the
		// menu's actions.
		return true;
	}
	
	public bool IsActionChecked(object sender, ActionId action, object tag)
	{
		return false;
	}

	public object GetSelectedItem()
	{
		return foodList.GetSelectedItem();
	}
}	
