/*
 * Lets the user edit a ReportSettings object through a title box, a group list, a date range
 * picker, a period list and a checked list of metrics whose order can be changed. loadData copies
 * the settings into the controls and SaveData copies them back. RefreshData saves only when the
 * new title is not already taken in the active document, then asks the host to rename the matching
 * tab. Changing the group switches the date picker's mode.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class ReportSettingsEditor : UserControl, ISettingsEditor
{
    private Label _bGraph_name;
    private ComboBox _bGraph_type;
    private Button _bGraph_refresh;
    private Label _dRangeLbl;
    private DateRangePicker _dRange;
    private CheckedListBox _statistics;
    private Label _bGraph_statisticLbl;
    private ComboBox _bGraph_TP;
    private Label _totalPeriodLbl;
    private ImageList imgStates;
    private Button btnMoveDown;
    private Button btnMoveUp;
    private IContainer components;
    private ReportHost _cxm;
    private TextBox _gp_gid;
    private Label _gridLbl;
    private ReportSettings _report;

    public ReportSettingsEditor(ReportHost cxm, ReportSettings report)
    {
        _cxm = cxm;
        _report = report;
        // The controls must exist before InitializeInternalItems fills the lists. Because the
        // group handler is attached in InitializeComponent, selecting the first group there
        // already updates the picker.
        InitializeComponent();
        InitializeInternalItems();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = (IContainer)new Container();
        System.ComponentModel.ComponentResourceManager resources = 
            new System.ComponentModel.ComponentResourceManager(typeof(ReportSettingsEditor));
        _bGraph_name = new System.Windows.Forms.Label();
        _bGraph_type = new System.Windows.Forms.ComboBox();
        _bGraph_refresh = new System.Windows.Forms.Button();
        _dRange = new DateRangePicker();
        _dRangeLbl = new System.Windows.Forms.Label();
        _statistics = new System.Windows.Forms.CheckedListBox();
        _bGraph_statisticLbl = new System.Windows.Forms.Label();
        _bGraph_TP = new System.Windows.Forms.ComboBox();
        _totalPeriodLbl = new System.Windows.Forms.Label();
        imgStates = new System.Windows.Forms.ImageList(components);
        btnMoveDown = new System.Windows.Forms.Button();
        btnMoveUp = new System.Windows.Forms.Button();
        _gp_gid = new System.Windows.Forms.TextBox();
        _gridLbl = new System.Windows.Forms.Label();
        SuspendLayout();
        _bGraph_name.AutoSize = true;
        _bGraph_name.Location = new System.Drawing.Point(8, 34);
        _bGraph_name.Name = "_itemTypeLbl";
        _bGraph_name.Size = new System.Drawing.Size(38, 13);
        _bGraph_name.TabIndex = 18;
        _bGraph_name.Text = "Name";
        _bGraph_type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        _bGraph_type.Location = new System.Drawing.Point(72, 32);
        _bGraph_type.Name = "_listBgType";
        _bGraph_type.Size = new System.Drawing.Size(120, 21);
        _bGraph_type.TabIndex = 19;
        _bGraph_type.SelectedIndexChanged += groupChanged;
        _bGraph_refresh.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        _bGraph_refresh.FlatStyle = System.Windows.Forms.FlatStyle.System;
        _bGraph_refresh.Location = new System.Drawing.Point(579, 101);
        _bGraph_refresh.Name = "_buttonBgRefresh";
        _bGraph_refresh.Size = new System.Drawing.Size(80, 24);
        _bGraph_refresh.TabIndex = 23;
        _bGraph_refresh.Text = "Refresh";
        _bGraph_refresh.Click += refreshData;
        _dRange.Location = new System.Drawing.Point(72, 56);
        _dRange.Name = "_statisticTimeSpace";
        _dRange.Size = new System.Drawing.Size(120, 48);
        _dRange.TabIndex = 24;
        _dRangeLbl.AutoSize = true;
        _dRangeLbl.Location = new System.Drawing.Point(8, 56);
        _dRangeLbl.Name = ("CXM_T_B");
        _dRangeLbl.Size = new System.Drawing.Size(33, 13);
        _dRangeLbl.TabIndex = 25;
        _dRangeLbl.Text = ("Range");
        _statistics.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        _statistics.CheckOnClick = true;
        _statistics.Location = new System.Drawing.Point(200, 32);
        _statistics.Name = "_statisticsCheck";
        _statistics.Size = new System.Drawing.Size(368, 94);
        _statistics.TabIndex = 26;
        _bGraph_statisticLbl.AutoSize = true;
        _bGraph_statisticLbl.Location = new System.Drawing.Point(8, 80);
        _bGraph_statisticLbl.Name = "_statisticsListLbl";
        _bGraph_statisticLbl.Size = new System.Drawing.Size(23, 13);
        _bGraph_statisticLbl.TabIndex = 27;
        _bGraph_statisticLbl.Text = "Stat";
        _bGraph_TP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        _bGraph_TP.Location = new System.Drawing.Point(72, 104);
        _bGraph_TP.Name = "_cb_gp";
        _bGraph_TP.Size = new System.Drawing.Size(120, 21);
        _bGraph_TP.TabIndex = 30;
        _totalPeriodLbl.AutoSize = true;
        _totalPeriodLbl.Location = new System.Drawing.Point(8, 106);
        _totalPeriodLbl.Name = "_totPeriodLbl";
        _totalPeriodLbl.Size = new System.Drawing.Size(61, 13);
        _totalPeriodLbl.TabIndex = 29;
        _totalPeriodLbl.Text = "Total period";
        imgStates.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imgStates.ImageStream");
        imgStates.TransparentColor = System.Drawing.Color.Silver;
        btnMoveDown.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        btnMoveDown.Image = (System.Drawing.Image)resources.GetObject("_gChAll.Image");
        btnMoveDown.Location = new System.Drawing.Point(577, 59);
        btnMoveDown.Name = "_gChAll";
        btnMoveDown.Size = new System.Drawing.Size(24, 24);
        btnMoveDown.TabIndex = 32;
        btnMoveDown.Click += moveDown_Click;
        btnMoveUp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        btnMoveUp.Image = (System.Drawing.Image)resources.GetObject("_gUnChAll.Image");
        btnMoveUp.Location = new System.Drawing.Point(577, 32);
        btnMoveUp.Name = ("_gUnChAll");
        btnMoveUp.Size = new System.Drawing.Size(24, 24);
        btnMoveUp.TabIndex = 31;
        btnMoveUp.Click += moveUp_Click;
        _gp_gid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        _gp_gid.Location = new System.Drawing.Point(72, 8);
        _gp_gid.Name = ("_gp_gid");
        _gp_gid.Size = new System.Drawing.Size(584, 20);
        _gp_gid.TabIndex = 34;
        _gridLbl.AutoSize = true;
        _gridLbl.Location = new System.Drawing.Point(8, 10);
        _gridLbl.Name = ("Grid");
        _gridLbl.Size = new System.Drawing.Size(38, 13);
        _gridLbl.TabIndex = 33;
        _gridLbl.Text = ("GRID");
        Controls.Add(_gp_gid);
        Controls.Add(_gridLbl);
        Controls.Add(btnMoveDown);
        Controls.Add(btnMoveUp);
        Controls.Add(_bGraph_TP);
        Controls.Add(_totalPeriodLbl);
        Controls.Add(_bGraph_statisticLbl);
        Controls.Add(_statistics);
        Controls.Add(_bGraph_refresh);
        Controls.Add(_dRangeLbl);
        Controls.Add(_dRange);
        Controls.Add(_bGraph_type);
        Controls.Add(_bGraph_name);
        Name = ("CXM_MM_CONS_B");
        Size = new System.Drawing.Size(664, 128);
        ResumeLayout(false);
        PerformLayout();
    }

    private void InitializeInternalItems()
    {
        LookupItem.FillComboBox(_bGraph_type);
        _bGraph_type.SelectedItem = LookupItem.Moderate;
        
        _bGraph_TP.Items.Add((object)ItemType.Day);
        _bGraph_TP.Items.Add((object)ItemType.WeekRange);
        _bGraph_TP.Items.Add((object)ItemType.MonthRange);
        _bGraph_TP.SelectedItem = ItemType.Day;
    }

    public void loadData(IReportSettings obj)
    {
        ReportSettings report = (ReportSettings)obj;
        _gp_gid.Text = report.Title;
        _bGraph_type.SelectedItem = report.Group();
        // The dates are read back from the picker after it receives them, so the settings hold
        // whatever range the picker shows.
        _dRange.ApplyModeWithRange(report.Group(), report.StartDate(), report.EndDate());
        report.StartDate(_dRange.GetRangeStart());
        report.EndDate(_dRange.GetRangeEnd());
        _bGraph_TP.SelectedItem = report.Period();
        ArrayList arrayList = Metric.CreateAllMetrics();
        ArrayList incoming = report.MetricNames();
        _statistics.Items.Clear();
        // Saved keys come first, checked and in saved order, with empty and invalid keys dropped.
        // The hashtable, keyed by serialized key, then stops the full metric list from adding them
        // a second time, and the remaining metrics follow unchecked.
        Hashtable hashtable = new Hashtable();
        foreach (string statGuid in incoming)
        {
            if (statGuid != string.Empty)
            {
                Metric statistic = new Metric(statGuid);
                if (statistic.IsValid())
                {
                    _statistics.Items.Add((object)statistic, true);
                    hashtable.Add((object)statistic.GetSerializedKey(), (object)statistic);
                }
            }
        }
        foreach (Metric statistic in arrayList)
        {
            if (!hashtable.Contains((object)statistic.GetSerializedKey()))
                _statistics.Items.Add((object)statistic, false);
        }
    }

    public void SaveData(IReportSettings obj)
    {
        ReportSettings bCtrl = (ReportSettings)obj;
        bCtrl.Title = _gp_gid.Text;
        bCtrl.Group((LookupItem)_bGraph_type.SelectedItem);
        bCtrl.StartDate(_dRange.GetRangeStart());
        bCtrl.EndDate(_dRange.GetRangeEnd());
        bCtrl.Period((ItemType)_bGraph_TP.SelectedItem);
        // CheckedItems follows display order, so moving items up or down changes the order of the
        // saved keys.
        bCtrl.MetricNames().Clear();
        foreach (Metric statisticData in _statistics.CheckedItems)
            bCtrl.MetricNames().Add((object)statisticData.GetSerializedKey());
    }

    private void groupChanged(object obj, EventArgs evt)
    {
        _dRange.ApplyMode((LookupItem)_bGraph_type.SelectedItem);
    }

    private void refreshData(object obj, EventArgs evt)
    {
        RefreshData();
    }

    public void RefreshData()
    {
        string oldPrefix;
        // A title is rejected only when it differs from the current one and the active document
        // already has an objective under that key.
        if (_gp_gid.Text != _report.Title && DiaryDocumentManager.GetActiveDocument().GetObjectives().GetByKey(_gp_gid.Text) != null)
        {
            MessageBox.Show(
                (IWin32Window)this, 
                Resources2.ResolveString(475926581) + _gp_gid.Text + Resources2.ResolveString(475926560), 
                Resources2.ResolveString(475928962), 
                MessageBoxButtons.OK, 
                MessageBoxIcon.Asterisk
            );
            _gp_gid.Focus();
        }
        else
        {
            // The old title is captured before SaveData overwrites it, so the host can still find
            // the tab that carries it.
            oldPrefix = _report.Title;
            this.SaveData(_report);
            this._cxm.updateContainerTabName(oldPrefix, this._report);
        }
    }

    private void moveUp_Click(object evt, EventArgs obj)
    {
        Utils.MoveCheckedItemUp(_statistics);
    }

    private void moveDown_Click(object evt, EventArgs obj)
    {
        Utils.MoveCheckedItemDown(_statistics);
    }

    public DateTime SelectedStartDate()
    {
        return _dRange.GetRangeStart();
    }

    public DateTime SelectedEndDate()
    {
        return _dRange.GetRangeEnd();
    }

    public IList CheckedMetrics()
    {
        return _statistics.CheckedItems;
    }

    public ItemType SelectedPeriod()
    {
        return (ItemType)_bGraph_TP.SelectedItem;
    }
}
