/*
 * Lays out the measurement page: the entry grid host sits above a strip of two buttons, and a
 * trend chart with a title bar sits below a splitter. The chart panel's height and visibility come
 * from the profile and are written back when they change. Each button computes a number for the
 * active account and date and, if it is not zero, stores it as a fixed definition's value for that
 * day.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public sealed class DiaryContainerPanel : System.Windows.Forms.UserControl, IActionHandler
{
	Panel _mainPanel;
	EntryPanelHost _host;
	Panel _chartPanel;
	Splitter _splitter;
	TitleBar _titleBar;
	TrendChartControl _chart;
	Panel _buttonPanel;
	Button _calculateButton;
	Button _enterButton;
	System.ComponentModel.Container components = null;

	public DiaryContainerPanel()
	{
		InitializeComponent();
		ApplySettings();
	}

	protected override void Dispose( bool disposing )
	{
		if ( disposing )
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	/// <summary>
	/// Docked controls are laid out starting from the last one added: _chartPanel takes the bottom
	/// first, the splitter sits above it and _mainPanel fills the rest, so this Add order sets the
	/// stacking.
	/// </summary>
	void InitializeComponent()
	{
		_mainPanel = new Panel();
		_host = new EntryPanelHost();
		_buttonPanel = new Panel();
		_calculateButton = new Button();
		_enterButton = new Button();
		_chartPanel = new Panel();
		_chart = new TrendChartControl();
		_titleBar = new TitleBar();
		_splitter = new Splitter();
		_mainPanel.SuspendLayout();
		_buttonPanel.SuspendLayout();
		_chartPanel.SuspendLayout();
		this.SuspendLayout();

		_mainPanel.Controls.Add(_host);
		_mainPanel.Controls.Add(_buttonPanel);
		_mainPanel.Dock = DockStyle.Fill;
		_mainPanel.Location = new Point(0, 0);
		_mainPanel.Name = Resources2.ResolveString(475925764);
		_mainPanel.Size = new Size(520, 323);
		_mainPanel.TabIndex = 0;

		_host.SetBorder(null);
		_host.Dock = DockStyle.Fill;
		_host.Location = new Point(0, 0);
		_host.Name = Resources2.ResolveString(475922850);
		_host.Size = new Size(520, 295);
		_host.TabIndex = 0;
		_host.TabStop = false;
		_host.Text = Resources2.ResolveString(475922524);

		_buttonPanel.Controls.Add(_calculateButton);
		_buttonPanel.Controls.Add(_enterButton);
		_buttonPanel.Dock = DockStyle.Bottom;
		_buttonPanel.Location = new Point(0, 295);
		_buttonPanel.Name = Resources2.ResolveString(475924670);
		_buttonPanel.Size = new Size(520, 28);
		_buttonPanel.TabIndex = 1;

		_calculateButton.FlatStyle = FlatStyle.System;
		_calculateButton.Location = new Point(157, 3);
		_calculateButton.Name = Resources2.ResolveString(475922556);
		_calculateButton.Size = new Size(145, 24);
		_calculateButton.TabIndex = 1;
		_calculateButton.Text = Resources2.ResolveString(475922458);
		_calculateButton.Click += new EventHandler(CalculateButton_Click);

		_enterButton.FlatStyle = FlatStyle.System;
		_enterButton.Location = new Point(4, 3);
		_enterButton.Name = Resources2.ResolveString(475922480);
		_enterButton.Size = new Size(145, 24);
		_enterButton.TabIndex = 0;
		_enterButton.Text = Resources2.ResolveString(475922643);
		_enterButton.Click += new EventHandler(EnterButton_Click);

		_chartPanel.Controls.Add(_chart);
		_chartPanel.Controls.Add(_titleBar);
		_chartPanel.Dock = DockStyle.Bottom;
		_chartPanel.Location = new Point(0, 328);
		_chartPanel.Name = Resources2.ResolveString(475925977);
		_chartPanel.Size = new Size(520, 160);
		_chartPanel.TabIndex = 1;

		_chart.Dock = DockStyle.Fill;
		_chart.DockPadding.All = 2;
		_chart.Location = new Point(0, 21);
		_chart.Name = Resources2.ResolveString(475922674);
		_chart.Size = new Size(520, 139);
		_chart.TabIndex = 1;
		_chart.SetContainer(null);

		_titleBar.SetBorder(null);
		_titleBar.Dock = DockStyle.Top;
		_titleBar.Location = new Point(0, 0);
		_titleBar.Name = Resources2.ResolveString(475924054);
		_titleBar.SetIsActive(true);
		_titleBar.Size = new Size(520, 21);
		_titleBar.TabIndex = 0;
		_titleBar.TabStop = false;
		_titleBar.Text = Resources2.ResolveString(475924150);
		_titleBar.AddClickHandler(new EventHandler(TitleBar_Click));

		_splitter.Dock = DockStyle.Bottom;
		_splitter.Location = new Point(0, 323);
		_splitter.Name = Resources2.ResolveString(475923145);
		_splitter.Size = new Size(520, 5);
		_splitter.TabIndex = 2;
		_splitter.TabStop = false;

		this.Controls.Add(_mainPanel);
		this.Controls.Add(_splitter);
		this.Controls.Add(_chartPanel);
		this.Name = Resources2.ResolveString(475922656);
		this.Size = new Size(520, 488);
		_mainPanel.ResumeLayout(false);
		_buttonPanel.ResumeLayout(false);
		_chartPanel.ResumeLayout(false);
		this.ResumeLayout(false);
	}

	/// <summary>
	/// Runs after InitializeComponent so that SetContainer can hook the grid created there. The
	/// size and visibility handlers are attached only after the saved values are applied, so
	/// applying them writes nothing back to the profile.
	/// </summary>
	void ApplySettings()
	{
		_host.BackColor = Color.White;
		_chart.SetContainer(this);
		_chartPanel.Height = DiaryDocumentManager.GetProfile().GetInt(ChangeKind.MeasurementChartHeight);
		SetChartVisible(DiaryDocumentManager.GetProfile().GetBool(ChangeKind.MeasurementChartVisible));
		_chartPanel.SizeChanged += new EventHandler(ChartPanel_SizeChanged);
		_chartPanel.VisibleChanged += new EventHandler(ChartPanel_VisibleChanged);
	}

	public DailyEntryView GetEntryView()
	{
		return _host.GetEntryView();
	}

	public bool IsChartVisible()
	{
		return _chartPanel.Visible;
	}

	public void SetChartVisible(bool visible)
	{
		_chartPanel.Visible = visible;
		_splitter.Visible = visible;
	}

	public void DoAction(object sender, ActionId action, object argument)
	{
		if (action != ActionId.ShowChart)
			return;
		SetChartVisible(!IsChartVisible());
	}

	public bool IsActionEnabled(object sender, ActionId action, object argument)
	{
		return true;
	}

	public bool IsActionChecked(object sender, ActionId action, object argument)
	{
		if (action == ActionId.ShowChart)
			return IsChartVisible();
		return false;
	}

	public void RefreshChart()
	{
		_chart.RefreshChart();
	}

	void TitleBar_Click(object obj, EventArgs e)
	{
		SetChartVisible(false);
	}

	void EnterButton_Click(object obj, EventArgs e)
	{
		Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
		DateTime date = DiaryDocumentManager.GetActiveDocument().GetCurrentDate();
		DayRecord day = account.Entries().Find(date);
		int value = account.PromptAmount(this, date, true);
		// A zero from PromptAmount sends nothing; otherwise the amount is stored in kilocalories
		// under Definition.Preset02, with no view or layout to restore.
		if (value != 0)
			DiaryDocumentManager.GetReminders().Execute(new dy(account, day, Definition.Preset02, (float) value,
				Amount.Kilocalories.GetDisplayName(), null, null));
	}

	void CalculateButton_Click(object obj, EventArgs e)
	{
		Account account = DiaryDocumentManager.GetActiveDocument().GetCurrentAccount();
		DateTime date = DiaryDocumentManager.GetActiveDocument().GetCurrentDate();
		DayRecord day = account.Entries().Find(date);
		// The balance is rounded before the zero test, so a result such as 0.4 sends nothing.
		double value = Math.Round(account.ComputeBalance(date, true));
		if (value != 0d)
			DiaryDocumentManager.GetReminders().Execute(new dy(account, day, Definition.Preset15, (float) value,
				Amount.Percent.GetDisplayName(), null, null));
	}

	void ChartPanel_SizeChanged(object obj, EventArgs e)
	{
		DiaryDocumentManager.GetProfile().SetValue(ChangeKind.MeasurementChartHeight, _chartPanel.Height);
	}

	void ChartPanel_VisibleChanged(object obj, EventArgs e)
	{
		DiaryDocumentManager.GetProfile().SetValue(ChangeKind.MeasurementChartVisible, _chartPanel.Visible);
	}
}
