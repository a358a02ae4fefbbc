/*
 * Two forms. ChartDemoForm fills one grid with a ten-point bar and line chart of random values and
 * a second grid with a one-category summary of fixed values. It can render the first chart as HTML
 * into an embedded browser and print it. ItemEditDialog edits the name and single value of a
 * Definition in a caller-supplied list box. In add mode it appends a new Definition; otherwise it
 * rewrites the selected one in place. Before either, it rejects empty names, text containing a
 * resource-defined substring, and names already in use.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#region ChartDemoForm

public sealed class ChartDemoForm : Form
{
	private PrintableGridControl chartGrid;
	/// <summary>
	/// InitializeForm2 reassigns this field and categoryAxis, so after construction both hold the
	/// summary chart's axes.
	/// </summary>
	private AxisOptions valueAxis;
	private AxisOptions secondaryAxis;
	private AxisOptions categoryAxis;
	private PrintableGridControl summaryGrid;
	private Button button1;
	private WebBrowser WebBrowser1;
	private Button quitButton;
	private Button printNewButton;
	private ToolTip toolTip;

	#region Components
	
	/// <summary>
	/// Owns toolTip, which is created with it, and is disposed with the form.
	/// </summary>
	private System.ComponentModel.IContainer important;

	#endregion

	#region Constructor

	public ChartDemoForm()
		: base()
	{
		//
		// Required for WindowsForm.Designer support
		//
		InitializeComponent();
		// Both fill data sets of grids made in InitializeComponent, so they must run after it.
		InitializeForm();
		InitializeForm2();
	}

	#endregion

	#region Override methods

	/// <summary>
	/// Clean up work resources
	/// </summary>
	protected override void Dispose(bool disposing_)
	{
		if(disposing_)
		{
			if(important != null)
			{
				important.Dispose();
			}
		}
		base.Dispose(disposing_);
	}
	
	#endregion
	
	#region Initialize

	/// <summary>
	/// Required for WindowsForm.Designer
	/// </summary>
	private void InitializeComponent()
	{
		this.important = new System.ComponentModel.Container();
		this.chartGrid = new PrintableGridControl();
		this.summaryGrid = new PrintableGridControl();
		this.button1 = new System.Windows.Forms.Button();
		this.WebBrowser1 = new System.Windows.Forms.WebBrowser();
		this.quitButton = new System.Windows.Forms.Button();
		this.printNewButton = new System.Windows.Forms.Button();
		this.toolTip = new System.Windows.Forms.ToolTip(this.important);
		this.SuspendLayout();
		// 
		// chartGrid
		// 
		this.chartGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.chartGrid.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
		this.chartGrid.SetBorder(null);
		this.chartGrid.Font = new System.Drawing.Font(Resources2.ResolveString(475928162), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.chartGrid.Location = new System.Drawing.Point(8, 16);
		this.chartGrid.Name = Resources2.ResolveString(475925819);
		this.chartGrid.Size = new System.Drawing.Size(500, 128);
		this.chartGrid.TabIndex = 0;
		this.chartGrid.TabStop = false;
		// 
		// summaryGrid
		// 
		this.summaryGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.summaryGrid.BackColor = System.Drawing.Color.White;
		this.summaryGrid.SetBorder(null);
		this.summaryGrid.Location = new System.Drawing.Point(8, 160);
		this.summaryGrid.Name = Resources2.ResolveString(475947322);
		this.summaryGrid.Size = new System.Drawing.Size(408, 64);
		this.summaryGrid.TabIndex = 3;
		this.summaryGrid.TabStop = false;
		// 
		// button1
		// 
		this.button1.Location = new System.Drawing.Point(440, 160);
		this.button1.Name = Resources2.ResolveString(475947306);
		this.button1.Size = new System.Drawing.Size(64, 24);
		this.button1.TabIndex = 4;
		this.button1.Text = Resources2.ResolveString(475947476);
		this.button1.Click += new System.EventHandler(this.button1_Click);
		// 
		// WebBrowser1
		// 
		this.WebBrowser1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this.WebBrowser1.Location = new System.Drawing.Point(8, 232);
		this.WebBrowser1.Name = Resources2.ResolveString(475947459);
		this.WebBrowser1.Size = new System.Drawing.Size(504, 224);
		this.WebBrowser1.TabIndex = 5;
		// 
		// quitButton
		// 
		this.quitButton.Location = new System.Drawing.Point(440, 192);
		this.quitButton.Name = Resources2.ResolveString(475947468);
		this.quitButton.Size = new System.Drawing.Size(64, 24);
		this.quitButton.TabIndex = 6;
		this.quitButton.Text = Resources2.ResolveString(475935656);
		this.quitButton.Click += new System.EventHandler(this.quitButton_Click);
		// 
		// printNewButton
		// 
		this.printNewButton.Location = new System.Drawing.Point(416, 160);
		this.printNewButton.Name = Resources2.ResolveString(475947518);
		this.printNewButton.Size = new System.Drawing.Size(16, 64);
		this.printNewButton.TabIndex = 7;
		this.printNewButton.Text = Resources2.ResolveString(475947518);
		this.printNewButton.Click += new System.EventHandler(this.printNewButton_Click);
		// 
		// ChartDemoForm
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(520, 461);
		this.Controls.AddRange(new System.Windows.Forms.Control[] { this.printNewButton, this.quitButton, this.WebBrowser1, this.button1, this.summaryGrid, this.chartGrid });
		this.Name = Resources2.ResolveString(475947496);
		this.Text = Resources2.ResolveString(475947496);
		this.ResumeLayout(false);
	}
	#endregion

	/// <summary>
	/// Builds the chart from three axes: a left value axis for bars, a right axis for the second
	/// series, and a bottom index axis shared by both models.
	/// </summary>
	private void InitializeForm()
	{
		int count = 10;

		valueAxis = new AxisOptions(AxisPosition.Left);
		valueAxis.Minimum = -100d;
		valueAxis.Maximum = 300d;
		valueAxis.SetTickSpacing(10d);
		valueAxis.SetTitle(Resources2.ResolveString(475927991));
		valueAxis.SetSampleText(Resources2.ResolveString(475927087));

		ChartModel firstModel = new ChartModel(valueAxis, new BarRenderer());
		ChartSeries firstSeries = new ChartSeries(Resources2.ResolveString(475924294), System.Drawing.Color.Red);
		for (int i = 0; i < count; i++)
		{
			// Next(300) yields 0 to 299, so each bar falls between -100 and 199, inside the left
			// axis range.
			firstSeries.AddValue(Utils.random.Next(300) - 100);
		}
		firstModel.AddSeries(firstSeries);

		secondaryAxis = new AxisOptions(AxisPosition.Right);
		secondaryAxis.Minimum = 0d;
		secondaryAxis.Maximum = 170d;
		secondaryAxis.SetTickSpacing(2d);
		secondaryAxis.SetTitle(Resources2.ResolveString(475924705));
		secondaryAxis.SetSampleText(Resources2.ResolveString(475927087));
		secondaryAxis.SetShowPoints(true);

		ChartModel secondModel = new ChartModel(secondaryAxis, new ChartStyle());
		ChartSeries secondSeries = new ChartSeries(Resources2.ResolveString(475924348), System.Drawing.Color.Blue);
		for (int i = 0; i < count; i++)
		{
			// Values from 0 to 59 fit within the right axis range of 0 to 170.
			secondSeries.AddValue(Utils.random.Next(60));
		}
		secondModel.AddSeries(secondSeries);

		categoryAxis = new AxisOptions(AxisPosition.Bottom);
		// Points sit at indexes 0 to 9. The lower end of -0.5 leaves half a slot before the first
		// point, and the upper end of 10 leaves a full slot after the last.
		categoryAxis.Minimum = -0.5;
		categoryAxis.Maximum = count;
		categoryAxis.SetTickSpacing(1d);
		categoryAxis.SetTitle(Resources2.ResolveString(475927572));
		categoryAxis.SetSampleText(Resources2.ResolveString(475927087));
		// Tick labels come from OpenLink, which turns each index into a date.
		categoryAxis.SetLabelFormatter(new AxisFormatter(OpenLink));
		categoryAxis.SetSampleText(string.Format(Resources2.ResolveString(475928016), DateTime.Now) + Resources2.ResolveString(475927552));
		categoryAxis.SetShowPoints(true);

		// Both models go into chartGrid's data set and share the category axis as the index axis.
		ChartDataSet dataSet = chartGrid.Table();
		dataSet.SetIndexAxis(categoryAxis);
		dataSet.AddModel(firstModel);
		dataSet.AddModel(secondModel);
		dataSet.SetMargins(new Insets(10, 10, 10, 10));
		dataSet.SetTitle(Resources2.ResolveString(475947423));
		dataSet.SetLegendVisible(true);
	}

	/// <summary>
	/// Draws horizontal bars. Values run along a bottom axis from 0 to 50 with no labels. A single
	/// category at 0 sits centred on a left axis from -0.5 to 0.5. The bar model holds five series
	/// (18.5, 6.5, 5, 10, 15), and a detail model holds one series of 23.
	/// </summary>
	private void InitializeForm2()
	{
		valueAxis = new AxisOptions(AxisPosition.Bottom);
		valueAxis.Minimum = 0d;
		valueAxis.Maximum = 50d;
		valueAxis.SetTickSpacing(10d);
		valueAxis.SetLabelsVisible(false);

		ChartModel barModel = new ChartModel(valueAxis, new ChartStyle());
		ChartSeries series = new ChartSeries(Resources2.ResolveString(475947404), System.Drawing.Color.Yellow);
		series.AddValue(18.5);
		barModel.AddSeries(series);

		series = new ChartSeries(Resources2.ResolveString(475947426), System.Drawing.Color.Green);
		series.AddValue(6.5);
		barModel.AddSeries(series);

		series = new ChartSeries(Resources2.ResolveString(475947437), System.Drawing.Color.Green);
		series.AddValue(5d);
		barModel.AddSeries(series);

		series = new ChartSeries(Resources2.ResolveString(475947100), System.Drawing.Color.Orange);
		series.AddValue(10d);
		barModel.AddSeries(series);

		series = new ChartSeries(Resources2.ResolveString(475947080), System.Drawing.Color.Red);
		series.AddValue(15d);
		barModel.AddSeries(series);

		// Shares the bar model's value axis, so 23 is drawn on the same 0 to 50 scale.
		ChartModel detailModel = new ChartModel(valueAxis, new DetailedHandler());
		series = new ChartSeries(Resources2.ResolveString(475947107), System.Drawing.Color.Cyan);
		series.AddValue(23d);
		detailModel.AddSeries(series);

		categoryAxis = new AxisOptions(AxisPosition.Left);
		categoryAxis.Minimum = -0.5;
		categoryAxis.Maximum = 0.5;
		categoryAxis.SetTickSpacing(1d);
		categoryAxis.SetSampleText(Resources2.ResolveString(475947116));
		categoryAxis.SetTitle(Resources2.ResolveString(475947116));
		categoryAxis.SetShowPoints(false);

		ChartDataSet dataSet = summaryGrid.Table();
		dataSet.SetIndexAxis(categoryAxis);
		dataSet.AddModel(barModel);
		dataSet.AddModel(detailModel);
		dataSet.SetLegendVisible(true);
	}

	/// <summary>
	/// Truncates the axis position toward zero and adds that many days to the current time. For
	/// example, 3.7 becomes 3, giving the date three days ahead, and -0.5 becomes 0, giving today.
	/// It uses the same format string as the sample text.
	/// </summary>
	private string OpenLink(ValueAxis a, double x)
	{
		int idx = (int)x;
		DateTime dataIndex = DateTime.Now;
		dataIndex = dataIndex.AddDays(idx);

		return string.Format(Resources2.ResolveString(475928016), dataIndex);
	}

	/// <summary>
	/// Maps truncated positions 0 through 6 to fixed resource strings and anything else to an empty
	/// string. For example, 2.9 picks the entry for 2, while 7 and -1 return empty.
	/// </summary>
	private string LongLabeler(ValueAxis a, double value)
	{
		switch ((int)value)
		{
			case 0:
			{
				return Resources2.ResolveString(475927540);
			}
			case 1:
			{
				return Resources2.ResolveString(475944396);
			}
			case 2:
			{
				return Resources2.ResolveString(475944243);
			}
			case 3:
			{
				return Resources2.ResolveString(475944214);
			}
			case 4:
			{
				return Resources2.ResolveString(475944298);
			}
			case 5:
			{
				return Resources2.ResolveString(475944283);
			}
			case 6:
			{
				return Resources2.ResolveString(475947034);
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Wraps the chart's 600 by 400 image in the resource prefix and suffix and shows it in the
	/// embedded browser.
	/// </summary>
	private void button1_Click(object sender, System.EventArgs e)
	{
		string tableHtml = chartGrid.Table().ToHtml(600, 400);
		string htmltext = Resources2.ResolveString(475947014) + tableHtml + Resources2.ResolveString(475947049);
		WebBrowser1.DocumentText = htmltext;
	}

	private void quitButton_Click(object sender, System.EventArgs e)
	{
		WebBrowser1.ShowPrintDialog();
	}

	/// <summary>
	/// Builds the same HTML as button1_Click, then opens the browser's print dialog.
	/// </summary>
	private void printNewButton_Click(object sender, System.EventArgs e)
	{
		string tableHtml = chartGrid.Table().ToHtml(600, 400);
		string htmltext = Resources2.ResolveString(475947014) + tableHtml + Resources2.ResolveString(475947049);
		WebBrowser1.DocumentText = htmltext;
		WebBrowser1.ShowPrintDialog();
	}
}
#endregion

#region ItemEditDialog

public sealed class ItemEditDialog : HelpEnabledForm
{
	#region Variables

	private System.Windows.Forms.Label nameLabel;
	private System.Windows.Forms.TextBox nameTextBox;
	private System.Windows.Forms.Label valueLabel;
	private System.Windows.Forms.TextBox valueTextBox;
	/// <summary>
	/// Caller-owned list whose items must all be Definition objects; the dialog adds to it or edits
	/// its selected item directly.
	/// </summary>
	private System.Windows.Forms.ListBox theListBox;
	/// <summary>
	/// True when OK creates a new Definition, false when it edits the list's selected item; fixed
	/// at construction.
	/// </summary>
	private bool added;

	#endregion

	#region Components

	private System.ComponentModel.IContainer theContainer = null;

	#endregion

	#region Constructor

	public ItemEditDialog(System.Windows.Forms.ListBox theListBox, bool added)
		: base()
	{
		this.theListBox = theListBox;
		// Set before InitializeForm, which reads both to prefill the boxes.
		this.added = added;

		//
		// Required for WindowsForm.Designer support
		//
		InitializeComponent();
		InitializeForm();
	}

	#endregion

	#region Override methods

	/// <summary>
	/// Clean up work resources
	/// </summary>
	protected override void Dispose(bool disposing_)
	{
		if (disposing_)
		{
			if (theContainer != null)
			{
				theContainer.Dispose();
			}
		}
		base.Dispose(disposing_);
	}

	#endregion

	#region Initialize

	/// <summary>
	/// Required for WindowsForm.Designer
	/// </summary>
	private void InitializeComponent()
	{
		nameLabel = new System.Windows.Forms.Label();
		nameTextBox = new System.Windows.Forms.TextBox();
		valueTextBox = new System.Windows.Forms.TextBox();
		valueLabel = new System.Windows.Forms.Label();
		SuspendLayout();
		okButton.Location = new System.Drawing.Point(86, 8);
		okButton.Name = Resources2.ResolveString(475929745);

		nameLabel.AutoSize = true;
		nameLabel.Location = new System.Drawing.Point(10, 16);
		nameLabel.Name = Resources2.ResolveString(475940683);
		nameLabel.Size = new System.Drawing.Size(77, 16);
		nameLabel.TabIndex = 101;
		nameLabel.Text = Resources2.ResolveString(475960412);

		nameTextBox.Location = new System.Drawing.Point(95, 12);
		nameTextBox.Name = Resources2.ResolveString(475926602);
		nameTextBox.Size = new System.Drawing.Size(208, 20);
		nameTextBox.TabIndex = 0;
		nameTextBox.Text = string.Empty;

		valueTextBox.Location = new System.Drawing.Point(95, 40);
		valueTextBox.Name = Resources2.ResolveString(475960433);
		valueTextBox.Size = new System.Drawing.Size(85, 20);
		valueTextBox.TabIndex = 1;
		valueTextBox.Text = string.Empty;

		valueLabel.AutoSize = true;
		valueLabel.Location = new System.Drawing.Point(10, 42);
		valueLabel.Name = Resources2.ResolveString(475929225);
		valueLabel.Size = new System.Drawing.Size(33, 16);
		valueLabel.TabIndex = 103;
		valueLabel.Text = Resources2.ResolveString(475926325);

		AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		ClientSize = new System.Drawing.Size(322, 120);
		Controls.Add(valueTextBox);
		Controls.Add(valueLabel);
		Controls.Add(nameTextBox);
		Controls.Add(nameLabel);
		Name = Resources2.ResolveString(475960418);
		Text = Resources2.ResolveString(475960350);
		AddOkClickedHandler(new System.EventHandler(okButton_Click));
		Controls.SetChildIndex(nameLabel, 0);
		Controls.SetChildIndex(nameTextBox, 0);
		Controls.SetChildIndex(valueLabel, 0);
		Controls.SetChildIndex(valueTextBox, 0);
		ResumeLayout(false);
	}

	#endregion

	#region Event handlers

	/// <summary>
	/// Checks run in a fixed order: empty name, forbidden substring in the name, the same substring
	/// in the value, hidden registry names, then names in the list. The first failure shows a
	/// warning, focuses the offending box and keeps the dialog open. Only a full pass sets
	/// DialogResult.OK.
	/// </summary>
	private void okButton_Click(object sender, System.EventArgs e)
	{
		int selectedIndex = theListBox.SelectedIndex;
		string name = nameTextBox.Text.Trim();
		string value = valueTextBox.Text.Trim();

		if (name == string.Empty)
		{
			MessageBox.Show(this, Resources2.ResolveString(475960383), Resources2.ResolveString(475928962), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			nameTextBox.Focus();
		}
		else if (name.IndexOf(Resources2.ResolveString(475946129)) != -1)
		{
			MessageBox.Show(this, Resources2.ResolveString(475960532), Resources2.ResolveString(475928962), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			nameTextBox.Focus();
		}
		else if (value.IndexOf(Resources2.ResolveString(475946129)) != -1)
		{
			MessageBox.Show(this, Resources2.ResolveString(475960566), Resources2.ResolveString(475928962), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			valueTextBox.Focus();
		}
		else
		{
			// Names are compared case-insensitively through ToUpper, so "salt" is refused when a
			// hidden definition is named "SALT".
			foreach (Definition definition in Definition.Registry)
			{
				if (definition.IsHidden() && definition.GetDisplayName().ToUpper() == name.ToUpper())
				{
					MessageBox.Show(this, Resources2.ResolveString(475960464), Resources2.ResolveString(475928962), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					nameTextBox.Focus();
					return;
				}
			}

			// The index tracks list position so that, in edit mode, the selected item itself is
			// skipped and an unchanged name can be saved. In add mode every match counts. Editing
			// item 2 named "Tea" passes, but renaming it to item 0's name fails.
			int index = 0;
			foreach (Definition definition in theListBox.Items)
			{
				if (definition.GetDisplayName().ToUpper() == name.ToUpper() && (added || index != selectedIndex))
				{
					MessageBox.Show(this, Resources2.ResolveString(475960464), Resources2.ResolveString(475928962), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					nameTextBox.Focus();
					return;
				}
				index++;
			}

			// Either branch stores exactly one Amount, parsed from the trimmed value.
			Amount[] tags;
			if (added)
			{
				tags = new Amount[1];
				tags[0] = Amount.Parse(value);
				// The name fills all three name arguments of the new Definition.
				Definition definition = new Definition(name, name, name, tags, EntryTypeKind.IsEqualTo, false);
				theListBox.Items.Add(definition);
			}
			else
			{
				// Mutates the Definition the list box already holds, so nothing is removed or
				// re-added.
				Definition definition = (Definition)theListBox.SelectedItem;
				tags = new Amount[1];
				tags[0] = Amount.Parse(value);
				definition.SetDisplayName(name);
				definition.SetAltName(name);
				definition.SetKey(name);
				definition.SetTags(tags);
			}

			DialogResult = System.Windows.Forms.DialogResult.OK;
		}
	}
    
	#endregion

	#region Properties

	/// <summary>
	/// Returns trimmed text, the same form okButton_Click validates.
	/// </summary>
	public string GetItemName()
	{
		return nameTextBox.Text.Trim();
	}

	public void SetItemName(string name)
	{
		nameTextBox.Text = name;
	}

	public string GetItemValue()
	{
		return valueTextBox.Text.Trim();
	}

	public void SetItemValue(string value)
	{
		valueTextBox.Text = value;
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Edit mode needs a selected Definition with at least one tag. The name and the first tag's
	/// display name prefill the boxes. The base form's Cancel and Delete buttons are hidden in both
	/// modes.
	/// </summary>
	private void InitializeForm()
	{
		int selectedIndex = theListBox.SelectedIndex;

		if (!added)
		{
			Definition row = (Definition)theListBox.SelectedItem;
			nameTextBox.Text = row.GetDisplayName();
			valueTextBox.Text = row.GetTags()[0].GetDisplayName();
		}

		GetCancelButton().Visible = false;
		GetDeleteButton().Visible = false;
	}
	#endregion
}

#endregion
