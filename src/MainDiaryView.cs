/*
 * A split view with a navigator on the left and, on the right, an activity panel above a target
 * label and a chart legend. The navigator and the activity panel share one folder model. The view
 * registers as a plugin and for food-logged events, so the target label follows changes. Either
 * side panel can be hidden by clicking its title bar or toggled through DoAction, and their sizes
 * and visibility are restored from and written back to the profile.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

public sealed class MainDiaryView :
	System.Windows.Forms.UserControl,
	IActionHandler,
	IActionSource {

	private System.Windows.Forms.Panel m_nav_panel;
	private ConfigHost m_navigator;
	private TitleBar m_navigator_label;
	private ActivityPanelHost m_unregfoodlistview;
	private System.Windows.Forms.Panel m_foodview_panel;
	private TitleBar m_legend_label;
	private System.Windows.Forms.Splitter m_tile_splitter;
	private System.Windows.Forms.Splitter m_unregfoodlistview_splitter;
	private System.Windows.Forms.Panel m_foodview_legend_panel;
	private System.Windows.Forms.Label m_unregfoodlistview_label;
	private ChartPanel m_legend;
	private System.ComponentModel.Container components = null;

	public MainDiaryView() {
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();
		
		this.Initialize();
	}

	void Initialize() {
		// Keeps the bottom panel at least as tall as the legend's label row plus its title bar,
		// and starts the panel at that minimum.
		m_unregfoodlistview_splitter.MinSize = m_legend.GetLabelHeight() + m_legend_label.Height;
		m_unregfoodlistview_splitter.SplitPosition = m_unregfoodlistview_splitter.MinSize;
		// Points the navigator at the activity panel's folder so both work on the same model.
		m_navigator.SetFolder(m_unregfoodlistview.GetFolder());

		DiaryDocumentManager.GetPlugins().Add(this);
		DiaryDocumentManager.AddFoodLoggedHandler(new FoodLoggedHandler(this.OnFoodLogged));

		m_unregfoodlistview.BackColor = Color.White;

		m_nav_panel.Width = DiaryDocumentManager.GetProfile().GetInt(ChangeKind.UI_NAV_PANEL);
		SetLeftPanelVisible(DiaryDocumentManager.GetProfile().GetBool(ChangeKind.UI_NAV_PANEL_VISIBLE));
		// The saved legend height is applied only when the profile holds something other than -1;
		// otherwise the designer height of 120 stays.
		if(DiaryDocumentManager.GetProfile().GetInt(ChangeKind.UI_LEGEND_PANEL) != -1)
			m_foodview_legend_panel.Height = DiaryDocumentManager.GetProfile().GetInt(ChangeKind.UI_LEGEND_PANEL);
		SetBottomPanelVisible(DiaryDocumentManager.GetProfile().GetBool(ChangeKind.UI_LEGEND_PANEL_VISIBLE));

		// Handlers are attached after the saved layout is applied, so restoring the layout does
		// not write the same values back.
		m_nav_panel.SizeChanged += new EventHandler(this.writeNavigatorCache);
		m_nav_panel.VisibleChanged += new EventHandler(this.writeNavigatorVisibleCache);
		m_foodview_legend_panel.SizeChanged += new EventHandler(this.writeLegendCache);
		m_foodview_legend_panel.VisibleChanged += new EventHandler(this.writeLegendVisibleCache);
	}

	void OnFoodLogged(Account account, DayRecord day, Definition definition) {
		// Only a change to Preset01 affects the target text.
		if(definition == Definition.Preset01) {
			UpdateTargetLabel();
		}
	}

	void UpdateTargetLabel() {
		Allocation allocation = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount().FindValue(Definition.Preset01, DiaryDocumentManager.GetActiveDocument().GetCurrentDate());
		// An allocation with value 150 and unit name lb gives "Target: 150 lb".
		if(allocation != null) {
			m_unregfoodlistview_label.Text = string.Concat("Target: ", allocation.GetValue(), " ", allocation.GetUnitName());
		}
		else
			m_unregfoodlistview_label.Text = "Target: none, " + Amount.Pounds.GetDisplayName();
	}

	void OnNavigatorClose(object sender, EventArgs e) {
		SetLeftPanelVisible(false);
	}

	void OnLegendClose(object sender, EventArgs e) {
		SetBottomPanelVisible(false);
	}

	protected override void Dispose(bool disposing) {
		if( disposing ) { 
			if(components != null) { 
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}
	
	void InitializeComponent() {
		this.m_tile_splitter = new System.Windows.Forms.Splitter();
		this.m_nav_panel = new System.Windows.Forms.Panel();
		this.m_navigator = new ConfigHost();
		this.m_navigator_label = new TitleBar();
		this.m_foodview_panel = new System.Windows.Forms.Panel();
		this.m_unregfoodlistview = new ActivityPanelHost();
		this.m_unregfoodlistview_label = new System.Windows.Forms.Label();
		this.m_unregfoodlistview_splitter = new System.Windows.Forms.Splitter();
		this.m_foodview_legend_panel = new System.Windows.Forms.Panel();
		this.m_legend = new ChartPanel();
		this.m_legend_label = new TitleBar();
		this.m_nav_panel.SuspendLayout();
		this.m_foodview_panel.SuspendLayout();
		this.m_foodview_legend_panel.SuspendLayout();
		this.SuspendLayout();
		// 
		// m_tile_splitter
		// 
		this.m_tile_splitter.Location = new System.Drawing.Point(216, 0);
		this.m_tile_splitter.Name = "m_tile_splitter";
		this.m_tile_splitter.Size = new System.Drawing.Size(5, 384);
		this.m_tile_splitter.TabIndex = 1;
		this.m_tile_splitter.TabStop = false;
		// 
		// m_nav_panel
		// 
		this.m_nav_panel.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.m_navigator,
																				  this.m_navigator_label});
		this.m_nav_panel.Dock = System.Windows.Forms.DockStyle.Left;
		this.m_nav_panel.Name = "m_nav_panel";
		this.m_nav_panel.Size = new System.Drawing.Size(216, 384);
		this.m_nav_panel.TabIndex = 3;
		// 
		// m_navigator
		// 
		this.m_navigator.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_navigator.SetAddToExistingMeal(true);
		this.m_navigator.Location = new System.Drawing.Point(0, 21);
		this.m_navigator.Name = "m_navigator";
		this.m_navigator.Size = new System.Drawing.Size(216, 363);
		this.m_navigator.TabIndex = 1;
		this.m_navigator.Text = "navigatorPanel1";
		this.m_navigator.DockPadding.Top = 5;
		// 
		// m_navigator_label
		// 
		this.m_navigator_label.SetBorder(null);
		this.m_navigator_label.Dock = System.Windows.Forms.DockStyle.Top;
		this.m_navigator_label.Name = "m_navigator_label";
		this.m_navigator_label.SetIsActive(true);
		this.m_navigator_label.Size = new System.Drawing.Size(216, 21);
		this.m_navigator_label.TabIndex = 2;
		this.m_navigator_label.TabStop = false;
		this.m_navigator_label.Text = "title.navigator.panel";
		this.m_navigator_label.AddClickHandler(new System.EventHandler(this.OnNavigatorClose));
		// 
		// m_foodview_panel
		// 
		this.m_foodview_panel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.m_unregfoodlistview,
																					   this.m_unregfoodlistview_label,
																					   this.m_unregfoodlistview_splitter,
																					   this.m_foodview_legend_panel});
		this.m_foodview_panel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_foodview_panel.Location = new System.Drawing.Point(221, 0);
		this.m_foodview_panel.Name = "m_foodview_panel";
		this.m_foodview_panel.Size = new System.Drawing.Size(387, 384);
		this.m_foodview_panel.TabIndex = 0;
		// 
		// m_unregfoodlistview
		// 
		this.m_unregfoodlistview.SetBorder(null);
		this.m_unregfoodlistview.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_unregfoodlistview.Name = "m_unregfoodlistview";
		this.m_unregfoodlistview.Size = new System.Drawing.Size(387, 235);
		this.m_unregfoodlistview.TabIndex = 3;
		this.m_unregfoodlistview.TabStop = false;
		this.m_unregfoodlistview.Text = "";
		// 
		// m_unregfoodlistview_label
		// 
		this.m_unregfoodlistview_label.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.m_unregfoodlistview_label.Location = new System.Drawing.Point(0, 235);
		this.m_unregfoodlistview_label.Name = "m_unregfoodlistview_label";
		this.m_unregfoodlistview_label.Size = new System.Drawing.Size(387, 24);
		this.m_unregfoodlistview_label.TabIndex = 6;
		this.m_unregfoodlistview_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// m_unregfoodlistview_splitter
		// 
		this.m_unregfoodlistview_splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.m_unregfoodlistview_splitter.Location = new System.Drawing.Point(0, 259);
		this.m_unregfoodlistview_splitter.Name = "m_unregfoodlistview_splitter";
		this.m_unregfoodlistview_splitter.Size = new System.Drawing.Size(387, 5);
		this.m_unregfoodlistview_splitter.TabIndex = 5;
		this.m_unregfoodlistview_splitter.TabStop = false;
		// 
		// m_foodview_legend_panel
		// 
		this.m_foodview_legend_panel.Controls.AddRange(new System.Windows.Forms.Control[] {
																							  this.m_legend,
																							  this.m_legend_label});
		this.m_foodview_legend_panel.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.m_foodview_legend_panel.Location = new System.Drawing.Point(0, 264);
		this.m_foodview_legend_panel.Name = "m_foodview_legend_panel";
		this.m_foodview_legend_panel.Size = new System.Drawing.Size(387, 120);
		this.m_foodview_legend_panel.TabIndex = 4;
		// 
		// m_legend
		// 
		this.m_legend.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_legend.DockPadding.All = 2;
		this.m_legend.Location = new System.Drawing.Point(0, 21);
		this.m_legend.Name = "m_legend";
		this.m_legend.Size = new System.Drawing.Size(387, 99);
		this.m_legend.TabIndex = 1;
		// 
		// m_legend_label
		// 
		this.m_legend_label.SetBorder(null);
		this.m_legend_label.Dock = System.Windows.Forms.DockStyle.Top;
		this.m_legend_label.Name = "m_legend_label";
		this.m_legend_label.SetIsActive(true);
		this.m_legend_label.Size = new System.Drawing.Size(387, 21);
		this.m_legend_label.TabIndex = 0;
		this.m_legend_label.TabStop = false;
		this.m_legend_label.Text = "catalog.menu.marker_legend";
		this.m_legend_label.AddClickHandler(new System.EventHandler(this.OnLegendClose));
		// 
		// MainDiaryView
		// 
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
																	  this.m_foodview_panel,
																	  this.m_tile_splitter,
																	  this.m_nav_panel});
		this.Name = "MainDiaryView";
		this.Size = new System.Drawing.Size(608, 384);
		this.m_nav_panel.ResumeLayout(false);
		this.m_foodview_panel.ResumeLayout(false);
		this.m_foodview_legend_panel.ResumeLayout(false);
		this.ResumeLayout(false);

	}

	public bool IsLeftPanelVisible() {
		return m_nav_panel.Visible;
	}
	
	public void SetLeftPanelVisible(bool val) {
		// The splitter is hidden along with the panel, so no bare splitter is left at the edge.
		m_nav_panel.Visible = val;
		m_tile_splitter.Visible = val;
	}

	public bool IsBottomPanelVisible() {
		return m_foodview_legend_panel.Visible;
	}
	
	public void SetBottomPanelVisible(bool val) {
		m_foodview_legend_panel.Visible = val;
		m_unregfoodlistview_splitter.Visible = val;
	}

	public FolderItem GetDiaryModel() {
		return m_unregfoodlistview.GetFolder();
	}
	
	#region IActionHandler methods

	public void DoAction(object sender, ActionId n, object o) {
		switch(n) {
			case ActionId.ViewNavigateLeft:
				SetLeftPanelVisible(!IsLeftPanelVisible());
				break;
			case ActionId.ViewNavigateBottom:
				SetBottomPanelVisible(!IsBottomPanelVisible());
				break;
		}
	}

	public bool IsActionEnabled(object sender, ActionId n, object o) {
		return true;
	}

	public bool IsActionChecked(object sender, ActionId n, object o) {
		// Reports panel visibility so callers can show the state of the two toggle actions.
		switch(n) {
			case ActionId.ViewNavigateLeft:
				return IsLeftPanelVisible();
			case ActionId.ViewNavigateBottom:
				return IsBottomPanelVisible();
			default:
				return false;
		}
	}

	#endregion

	public void RefreshView() {
		UpdateTargetLabel();

		m_navigator.ResetDisplay();
		m_legend.RefreshData();
	}

	public object GetSelectedItem() {
		object o = null;

		// Returns a line only when the activity panel has focus and its current item is in group
		// 0, whose data is an ExerciseGrid.GridItem; otherwise it returns null.
		if(m_unregfoodlistview.ContainsFocus && m_unregfoodlistview.GetFolder().GetCurrentItem() != null) {
			if(m_unregfoodlistview.GetFolder().GetCurrentItem().GetGroup() == 0) {
				ExerciseGrid.GridItem item = (ExerciseGrid.GridItem)m_unregfoodlistview.GetFolder().GetCurrentItem().data;
				o = item.Line;
			}
		}
		return o;
	}

	/// <summary>
	/// Each of these four handlers saves one layout value to the profile every time that value
	/// changes, and Initialize reads the values back.
	/// </summary>
	void writeNavigatorCache(object sender, EventArgs e) {
		DiaryDocumentManager.GetProfile().SetValue(ChangeKind.UI_NAV_PANEL, m_nav_panel.Width);
	}

	void writeNavigatorVisibleCache(object sender, EventArgs e) {
		DiaryDocumentManager.GetProfile().SetValue(ChangeKind.UI_NAV_PANEL_VISIBLE, m_nav_panel.Visible);
	}
	
	void writeLegendCache(object sender, EventArgs e) {
		DiaryDocumentManager.GetProfile().SetValue(ChangeKind.UI_LEGEND_PANEL, m_foodview_legend_panel.Height);
	}

	void writeLegendVisibleCache(object sender, EventArgs e) {
		DiaryDocumentManager.GetProfile().SetValue(ChangeKind.UI_LEGEND_PANEL_VISIBLE, m_foodview_legend_panel.Visible);
	}

}
