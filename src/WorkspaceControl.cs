/*
 * Lays out a left panel holding a read-only tab panel, the grid view in the middle and a chart
 * panel at the bottom, with two splitters between them. Initialize restores the side panels' size
 * and visibility from the profile, then hooks events that write each later change back. A title
 * bar click only hides its panel; the toggle actions both show and hide it, and IsActionChecked
 * reports the current state. Each splitter is shown and hidden together with its panel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

public sealed class WorkspaceControl : UserControl, IActionHandler, IActionSource
{
	private Panel _leftSidePanel;
	private ConfigTabPanel _foodSearchPanel;
	private TitleBar _leftSideButtons;
	private jc _collectionView;
	private Panel _rightSidePanel;
	private TitleBar _bottomButtons;
	private Splitter _hSplitter;
	private Splitter _vSplitter;
	private Panel _mealDescPanel;
	private ChartView _mealDescView;
	
	private System.ComponentModel.Container components = null;

	public WorkspaceControl()
	{
		InitializeComponent();
		Initialize();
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
		base.Dispose( disposing );
	}
    
	/// <summary>
	/// In each Controls.AddRange the Fill-docked control comes first. Windows Forms docks controls
	/// from the end of the collection, so the Fill control takes whatever space the edge-docked
	/// ones leave.
	/// </summary>
	private void InitializeComponent()
	{
		this._hSplitter = new System.Windows.Forms.Splitter();
		this._leftSidePanel = new System.Windows.Forms.Panel();
		this._foodSearchPanel = new ConfigTabPanel();
		this._leftSideButtons = new TitleBar();
		this._rightSidePanel = new System.Windows.Forms.Panel();
		this._collectionView = new jc();
		this._vSplitter = new System.Windows.Forms.Splitter();
		this._mealDescPanel = new System.Windows.Forms.Panel();
		this._bottomButtons = new TitleBar();
		this._mealDescView = new ChartView();
		_leftSidePanel.SuspendLayout();
		_rightSidePanel.SuspendLayout();
		_mealDescPanel.SuspendLayout();
		this.SuspendLayout();
		this._hSplitter.Location = new System.Drawing.Point(216, 0);
		this._hSplitter.Name = Resources2.ResolveString(475926222);
		this._hSplitter.Size = new System.Drawing.Size(5, 512);
		this._hSplitter.TabIndex = 1;
		this._hSplitter.TabStop = false;
		this._leftSidePanel.Controls.AddRange(new System.Windows.Forms.Control[] { this._foodSearchPanel, this._leftSideButtons });
		this._leftSidePanel.Dock = System.Windows.Forms.DockStyle.Left;
		this._leftSidePanel.Name = Resources2.ResolveString(475926271);
		this._leftSidePanel.Size = new System.Drawing.Size(216, 512);
		this._leftSidePanel.TabIndex = 3;
		this._foodSearchPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this._foodSearchPanel.SetReadOnly(true);
		this._foodSearchPanel.Location = new System.Drawing.Point(0, 21);
		this._foodSearchPanel.Name = Resources2.ResolveString(475923063);
		this._foodSearchPanel.Size = new System.Drawing.Size(216, 491);
		this._foodSearchPanel.TabIndex = 1;
		this._foodSearchPanel.Text = Resources2.ResolveString(475924390);
		this._foodSearchPanel.DockPadding.Top = 5;
		this._leftSideButtons.SetBorder(null);
		this._leftSideButtons.Dock = System.Windows.Forms.DockStyle.Top;
		this._leftSideButtons.Name = Resources2.ResolveString(475923050);
		this._leftSideButtons.TabStop = false;
		this._leftSideButtons.Text = Resources2.ResolveString(475922955);
		this._leftSideButtons.AddClickHandler(new EventHandler(ShowHideFoodPanel_Click));
		this._rightSidePanel.Controls.AddRange(new System.Windows.Forms.Control[] { this._collectionView, this._vSplitter, this._mealDescPanel });
		this._rightSidePanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this._rightSidePanel.Location = new System.Drawing.Point(221, 0);
		this._rightSidePanel.Name = Resources2.ResolveString(475925764);
		this._rightSidePanel.Size = new System.Drawing.Size(427, 512);
		this._rightSidePanel.TabIndex = 0;
		this._collectionView.SetBorder(null);
		this._collectionView.Dock = System.Windows.Forms.DockStyle.Fill;
		this._collectionView.Name = Resources2.ResolveString(475923001);
		this._collectionView.Size = new System.Drawing.Size(427, 387);
		this._collectionView.TabIndex = 3;
		this._collectionView.TabStop = false;
		this._collectionView.Text = Resources2.ResolveString(475923154);
		this._vSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
		this._vSplitter.Location = new System.Drawing.Point(0, 387);
		this._vSplitter.Name = Resources2.ResolveString(475923145);
		this._vSplitter.Size = new System.Drawing.Size(427, 5);
		this._vSplitter.TabIndex = 5;
		this._vSplitter.TabStop = false;
		this._mealDescPanel.Controls.AddRange(new System.Windows.Forms.Control[] { this._mealDescView, this._bottomButtons });
		this._mealDescPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
		this._mealDescPanel.Location = new System.Drawing.Point(0, 392);
		this._mealDescPanel.Name = Resources2.ResolveString(475925977);
		this._mealDescPanel.Size = new System.Drawing.Size(427, 125);
		this._mealDescPanel.TabIndex = 4;
		this._bottomButtons.SetBorder(null);
		this._bottomButtons.Dock = System.Windows.Forms.DockStyle.Top;
		this._bottomButtons.Name = Resources2.ResolveString(475923192);
		this._bottomButtons.Size = new System.Drawing.Size(427, 21);
		this._bottomButtons.TabIndex = 0;
		this._bottomButtons.TabStop = false;
		this._bottomButtons.Text = Resources2.ResolveString(475924150);
		this._bottomButtons.AddClickHandler(new EventHandler(ShowHideMealDescription_Click));
		this._mealDescView.Dock = System.Windows.Forms.DockStyle.Fill;
		this._mealDescView.DockPadding.All = 2;
		this._mealDescView.Location = new System.Drawing.Point(0, 21);
		this._mealDescView.Name = Resources2.ResolveString(475923092);
		this._mealDescView.Size = new System.Drawing.Size(427, 99);
		this._mealDescView.TabIndex = 1;
		this.Controls.AddRange(new System.Windows.Forms.Control[] { this._rightSidePanel, this._hSplitter, this._leftSidePanel });
		this.Name = Resources2.ResolveString(475923080);
		this.Size = new System.Drawing.Size(648, 512);
		_leftSidePanel.ResumeLayout(false);
		_rightSidePanel.ResumeLayout(false);
		_mealDescPanel.ResumeLayout(false);
		this.ResumeLayout(false);
	}
	
	private void Initialize()
	{
		// The bottom splitter cannot shrink the chart panel below the chart legend plus its title
		// bar, and it starts at that minimum until a stored height replaces it.
		_vSplitter.MinSize = _mealDescView.GetLegendHeight() + _bottomButtons.Height;
		_vSplitter.SplitPosition = _vSplitter.MinSize;
		
		_foodSearchPanel.SetFilter(_collectionView.GetGrid());
		DiaryDocumentManager.GetPlugins().Add(this);

		_collectionView.BackColor = Color.White;
		
		_leftSidePanel.Width = DiaryDocumentManager.GetProfile().GetInt(ChangeKind.FoodLeftPanelWidth);
		SetLeftVisible(DiaryDocumentManager.GetProfile().GetBool(ChangeKind.FoodLeftPanelVisible));
		// A stored height of -1 keeps the designer height of 125.
		if (DiaryDocumentManager.GetProfile().GetInt(ChangeKind.FoodBottomPanelHeight) != -1) _mealDescPanel.Height = DiaryDocumentManager.GetProfile().GetInt(ChangeKind.FoodBottomPanelHeight);
		SetBottomVisible(DiaryDocumentManager.GetProfile().GetBool(ChangeKind.FoodBottomPanelVisible));

		// Handlers are attached only after the stored values are applied, so restoring them does
		// not write the same values straight back.
		_leftSidePanel.SizeChanged += new EventHandler(_leftSidePanel_SizeChanged);
		_leftSidePanel.VisibleChanged += new EventHandler(_leftSidePanel_VisibleChanged);
		_mealDescPanel.SizeChanged += new EventHandler(_mealDescPanel_SizeChanged);
		_mealDescPanel.VisibleChanged += new EventHandler(_mealDescPanel_VisibleChanged);
	}
    
	private void ShowHideFoodPanel_Click(object sender, EventArgs e)
	{
		SetLeftVisible(false);
	}

	private void ShowHideMealDescription_Click(object sender, EventArgs e)
	{
		SetBottomVisible(false);
	}

	public bool IsLeftVisible()
	{
		return _leftSidePanel.Visible;
	}

	public void SetLeftVisible(bool show)
	{
		_leftSidePanel.Visible = show;
		_hSplitter.Visible = show;
	}
	
	public bool IsBottomVisible()
	{
		return _mealDescPanel.Visible;
	}
	
	public void SetBottomVisible(bool show)
	{
		_mealDescPanel.Visible = show;
		_vSplitter.Visible = show;
	}

	public BatchSink GetController()
	{
		return _collectionView.GetGrid();
	}

	public void DoAction(object sender, ActionId cmd, object arg)
	{
		switch (cmd)
		{
			case ActionId.ToggleLeftPanel:
				SetLeftVisible(!IsLeftVisible());
				break;
			case ActionId.ToggleBottomPanel:
				SetBottomVisible(!IsBottomVisible());
				break;
		}

	}

	/// <summary>
	/// Every action is reported as enabled, including those that DoAction ignores.
	/// </summary>
	public bool IsActionEnabled(object sender, ActionId cmd, object arg)
	{
		return true;
	}
	
	public bool IsActionChecked(object sender, ActionId cmd, object arg)
	{
		switch (cmd)
		{
			case ActionId.ToggleLeftPanel:
				return IsLeftVisible();
			case ActionId.ToggleBottomPanel:
				return IsBottomVisible();
		}
		return false;
	}

	public void RefreshContent()
	{
		_foodSearchPanel.RefreshPanels();
		_mealDescView.RefreshCharts();
	}

	public object GetSelectedItem()
	{
		object selectedFile = null;
		// Returns an entry only when the grid has focus and a current row, only one row is
		// selected, and that row is in group 1; otherwise it returns null.
		if (_collectionView.ContainsFocus && _collectionView.GetGrid().GetCurrentItem() != null && !_collectionView.GetGrid().HasMultipleSelection() && _collectionView.GetGrid().GetCurrentItem().GetGroup() == 1)
		{
			ColumnPanelBase.EntryRow fileListEntry = (ColumnPanelBase.EntryRow)_collectionView.GetGrid().GetCurrentItem().GetData();
			selectedFile = fileListEntry.GetEntry();
		}
		
		return selectedFile;
	}
	
	private void _leftSidePanel_SizeChanged(object sender, EventArgs e)
	{
		DiaryDocumentManager.GetProfile().SetValue(ChangeKind.FoodLeftPanelWidth, _leftSidePanel.Width);
	}

	private void _leftSidePanel_VisibleChanged(object sender, EventArgs e)
	{
		DiaryDocumentManager.GetProfile().SetValue(ChangeKind.FoodLeftPanelVisible, _leftSidePanel.Visible);
	}
	
	private void _mealDescPanel_SizeChanged(object sender, EventArgs e)
	{
		DiaryDocumentManager.GetProfile().SetValue(ChangeKind.FoodBottomPanelHeight, _mealDescPanel.Height);
	}
	
	private void _mealDescPanel_VisibleChanged(object sender, EventArgs e)
	{
		DiaryDocumentManager.GetProfile().SetValue(ChangeKind.FoodBottomPanelVisible, _mealDescPanel.Visible);
	}
}
