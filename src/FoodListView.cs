/*
 * A panel that lists the active document's item groups in a single-select list, with one button to
 * use the current group and one to create a new group. Using a group by the button, Enter,
 * double-click or the context menu always goes through OnSelect. OnSelect hands the group to the
 * sink last given to OnFoodListKeyDown. The list is rebuilt whenever DiaryDocumentManager raises
 * its exporting event, and PaintFoodItem draws each row.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DietDiary.Dialogs;

public sealed class FoodListView : System.Windows.Forms.UserControl, IActionHandler, IActionSource {

	ConfigTabPanel m_unregistered_product_handler;
	ItemListControl m_list;
	BatchSink m_selection_handler;

	private ScrollablePanel m_food_panel;
	private System.Windows.Forms.Button m_select_button;
	private System.Windows.Forms.ToolTip m_tip;
	private System.Windows.Forms.Button m_add_unregistered_button;
	private System.ComponentModel.IContainer components;


	/// <summary>
	/// SetupFoodList must follow InitializeComponent because it places the list inside
	/// m_food_panel, which InitializeComponent creates.
	/// </summary>
	public FoodListView(ConfigTabPanel unregistered_product_handler) {
		m_unregistered_product_handler = unregistered_product_handler;

		InitializeComponent();

		SetupFoodList();
	}

	protected override void Dispose( bool disposing ) {
		if( disposing ) {
			if(components != null) {
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	private void InitializeComponent() {
		this.components = new System.ComponentModel.Container();
		m_food_panel = new ScrollablePanel();
		m_select_button = new System.Windows.Forms.Button();
		m_tip = new System.Windows.Forms.ToolTip(this.components);
		m_add_unregistered_button = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// m_food_panel
		// 
		m_food_panel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		m_food_panel.BackColor = System.Drawing.Color.White;
		m_food_panel.SetBorder(null);
		m_food_panel.Location = new System.Drawing.Point(0, 8);
		m_food_panel.Name = "m_food_panel";
		m_food_panel.Size = new System.Drawing.Size(264, 440);
		m_food_panel.TabIndex = 1;
		m_food_panel.TabStop = false;
		m_food_panel.Text = "";
		// 
		// m_select_button
		// 
		m_select_button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		m_select_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
		m_select_button.Location = new System.Drawing.Point(223, 450);
		m_select_button.Name = "m_select_button";
		m_select_button.Size = new System.Drawing.Size(41, 24);
		m_select_button.TabIndex = 5;
		m_select_button.TabStop = false;
		m_select_button.Text = "Use";
		m_tip.SetToolTip(m_select_button, "ui.foodlist.use.tip");
		m_select_button.Click += new System.EventHandler(this.OnSelect);
		// 
		// m_add_unregistered_button
		// 
		m_add_unregistered_button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
		m_add_unregistered_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
		m_add_unregistered_button.Location = new System.Drawing.Point(0, 450);
		m_add_unregistered_button.Name = "m_add_unregistered_button";
		m_add_unregistered_button.Size = new System.Drawing.Size(48, 24);
		m_add_unregistered_button.TabIndex = 6;
		m_add_unregistered_button.Text = "Add";
		m_tip.SetToolTip(m_add_unregistered_button, "ui.unregistred.add.tip");
		m_add_unregistered_button.Click += new System.EventHandler(this.OnAdd);
		// 
		// FoodListView
		// 
		this.Controls.Add(m_add_unregistered_button);
		this.Controls.Add(m_food_panel);
		this.Controls.Add(m_select_button);
		this.Name = "FoodListView";
		this.Size = new System.Drawing.Size(264, 476);
		this.ResumeLayout(false);

	}

	
	/// <summary>
	/// Builds the list, hosts it in the scroll panel and wires its input events and painter. It
	/// also subscribes OnMenusChanged, so document exports trigger RefreshFoodList.
	/// </summary>
	public void SetupFoodList() {
		m_list = new ItemListControl();
		m_list.SetMultiSelect(false);
		m_list.SetPageSize(500);
		m_list.BackColor = Color.White;
		m_food_panel.SetContent(m_list, null, null);
		m_list.SetScroller(m_food_panel);
		m_list.BackColor = Color.White;
		OutlineDecorator border = new OutlineDecorator();
		m_food_panel.SetBorder(border);
		m_list.DoubleClick += new EventHandler(this.OnListDoubleClick);
		m_list.MouseUp += new MouseEventHandler(this.OnListMouseUp);
		m_list.KeyDown += new KeyEventHandler(this.OnListKeyDown);
		m_list.AddItemPainter(new ItemChangedHandler(this.PaintFoodItem));
		DiaryDocumentManager.AddExportingHandler(new ActionHandler(this.OnMenusChanged));
	}

	public void RefreshFoodList() {
		// The Use button is disabled first and re-enabled only if at least one group was loaded;
		// the first group also becomes the current item.
		m_select_button.Enabled = false;
		KeyedItemList groups = DiaryDocumentManager.GetActiveDocument().GetItemGroups();
		m_list.GetItemAccessor().Clear();
		ArrayList items = new ArrayList();
		foreach(ItemGroup group in groups) {
			items.Add(new ItemListControl.ListItem(group));
		}
		m_list.GetItemAccessor().AddRange(items);
		if(m_list.GetItemAccessor().Count() > 0) {
			m_list.SetCurrentItem(m_list.GetItemAccessor().GetAt(0), true);
			m_select_button.Enabled = true;
		}
		else {
			m_select_button.Enabled = false;
		}
	}

	public BatchSink GetSelectionHandler() {
		return m_selection_handler;
	}

	/// <summary>
	/// Only records the sink that OnSelect passes chosen groups to.
	/// </summary>
	public void OnFoodListKeyDown(BatchSink selection_handler) {
		m_selection_handler = selection_handler;
	}

	void OnListKeyDown(object o, KeyEventArgs e) {
		// Only Return triggers a selection; other keys are ignored here.
		if(e.KeyCode != Keys.Return)
			return;
		OnSelect(this, EventArgs.Empty);
	}

	void OnListDoubleClick(object o, EventArgs e) {
		OnSelect(this, EventArgs.Empty);
	}

	void OnListMouseUp(object o, MouseEventArgs e) {
		// A menu appears only for a right-button release while there is a current item. Its two
		// entries are built with this view as their target, so they come back through DoAction.
		if(e.Button == MouseButtons.Right) {
			ItemListControl.ListItem current = m_list.GetCurrentItem();
			if(current != null) {
				ActionContextMenu menu = new ActionContextMenu();
				menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.FoodListUse, this, null));
				menu.MenuItems.Add(MenuFactory.CreateMenuItem(ActionId.FoodListEdit, this, null));
				menu.Show(m_list, new Point(e.X, e.Y));
			}
		}
	}

	void OnSelect(object o, EventArgs e) {
		ItemListControl.ListItem current = m_list.GetCurrentItem();
		// Does nothing when there is no current item or its data is null.
		if(current == null)
			return;
		ItemGroup group = (ItemGroup)current.GetData();
		if(group != null)
			m_selection_handler.Accept(group);
	}

	public void DoAction(object sender, ActionId command, object o) {
		// The current item is read before the switch. Edit opens the dialog on that group with
		// false, while OnAdd passes a new group with true.
		ItemGroup group = (ItemGroup)m_list.GetCurrentItem().GetData();
		switch(command) {
			case ActionId.FoodListUse:
				OnSelect(this, EventArgs.Empty);
				break;
			case ActionId.FoodListEdit: {
				FoodMenuDialog fm_dlg = new FoodMenuDialog();
				fm_dlg.LoadMenu(group, false);
				Utils.CenterOnScreen(fm_dlg);
				fm_dlg.ShowDialog(this);
				fm_dlg.Dispose();
				break;
			}
		}
	}

	public bool IsActionEnabled(object sender, ActionId command, object o) {
		return true;
	}

	public bool IsActionChecked(object sender, ActionId command, object o) {
		return false;
	}

	public object GetSelectedItem() {
		if(m_list.GetCurrentItem() != null) {
			ItemGroup group = (ItemGroup)m_list.GetCurrentItem().GetData();
			// Returns the label only while this control holds focus, so a caller gets null when
			// focus is elsewhere.
			if(this.ContainsFocus && group != null)
				return group.GetLabel();
		}
		return null;
	}

	void PaintFoodItem(Graphics g, ItemListControl.ListItem item) {
		m_list.PaintItemBackground(g, item);
		Brush brush = SystemBrushes.ControlText;
		if(item.IsSelected())
			brush = SystemBrushes.HighlightText;
		// Text stays on one line, is cut with an ellipsis and is centred vertically.
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags = StringFormatFlags.NoWrap;
		format.Trimming = StringTrimming.EllipsisCharacter;
		format.Alignment = StringAlignment.Near;
		format.LineAlignment = StringAlignment.Center;
		Rectangle bounds = item.GetBounds();
		// Shrinks the rectangle by 2 pixels on each side and 1 at top and bottom, so a 200x20 row
		// draws its text into 196x18.
		bounds.Inflate(-2, -1);
		ItemGroup group = (ItemGroup)item.GetData();
		g.DrawString(group.GetLabel(), this.Font, brush, bounds, format);
	}

	void OnMenusChanged() {
		RefreshFoodList();
	}

	private void OnAdd(object sender, System.EventArgs e) {
		FoodMenuDialog fm_dlg = new FoodMenuDialog();
		ItemGroup menu = new ItemGroup();
		fm_dlg.LoadMenu(menu, true);
		Utils.CenterOnScreen(fm_dlg);
		fm_dlg.ShowDialog(this);
		fm_dlg.Dispose();
	}

}
