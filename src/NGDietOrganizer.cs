using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// Collection of all settings related to a view profile.
/// </summary>
public sealed class Profile : RecordBase
{
    /// <summary>
    /// The name of the profile.
    /// </summary>
    private string name;

    /// <summary>
    /// Indicates, whether the full screen mode is used.
    /// </summary>
    private bool fullScreen;

    /// <summary>
    /// The kind of period shown.
    /// </summary>
    private LookupItem kind;

    /// <summary>
    /// The first date of the displayed data.
    /// </summary>
    private DateTime startDate;

    /// <summary>
    /// The last date of the displayed data.
    /// </summary>
    private DateTime endDate;

    /// <summary>
    /// The note of the profile.
    /// </summary>
    private string note;

    /// <summary>
    /// Indicates, whether the profile is enabled.
    /// </summary>
    private bool isEnabled;

    /// <summary>
    /// The host the editor was created for.
    /// </summary>
    private ProfileHost host;

    /// <summary>
    /// Creates a new profile with default settings.
    /// </summary>
    public Profile()
    {
        name       = Resources2.ResolveString(475926688);
        fullScreen = false;
        kind       = LookupItem.Moderate;
        startDate  = DateTime.Now.Date;
        endDate    = DateTime.Now.Date;
        note       = Amount.Pounds.GetDisplayName();
        isEnabled  = true;
    }

    /// <summary>
    /// Gets the name of the profile.
    /// </summary>
    public override string Name()
    {
        return name;
    }

    /// <summary>
    /// Sets the name of the profile.
    /// </summary>
    public void Name(
        string newName)
    {
        name = newName;
    }

    /// <summary>
    /// Gets the indicator, whether the full screen mode is used.
    /// </summary>
    public bool FullScreenMode()
    {
        return fullScreen;
    }

    /// <summary>
    /// Gets the kind of period.
    /// </summary>
    public LookupItem Kind()
    {
        return kind;
    }

    /// <summary>
    /// Sets the kind of period.
    /// </summary>
    public void Kind(
        LookupItem newKind)
    {
        kind = newKind;
    }

    /// <summary>
    /// Gets the first displayed date.
    /// </summary>
    public DateTime StartDate()
    {
        return startDate;
    }

    /// <summary>
    /// Sets the first displayed date.
    /// </summary>
    public void StartDate(
        DateTime newStartDate)
    {
        startDate = newStartDate;
    }

    /// <summary>
    /// Gets the last displayed date.
    /// </summary>
    public DateTime EndDate()
    {
        return endDate;
    }

    /// <summary>
    /// Sets the last displayed date.
    /// </summary>
    public void EndDate(
        DateTime newEndDate)
    {
        endDate = newEndDate;
    }

    /// <summary>
    /// Gets the note.
    /// </summary>
    public string Note()
    {
        return note;
    }

    /// <summary>
    /// Sets the note.
    /// </summary>
    public void Note(
        string newNote)
    {
        note = newNote;
    }

    /// <summary>
    /// Gets the enabled indicator.
    /// </summary>
    public bool IsEnabled()
    {
        return isEnabled;
    }

    /// <summary>
    /// Sets the enabled indicator.
    /// </summary>
    public void IsEnabled(
        bool newIsEnabled)
    {
        isEnabled = newIsEnabled;
    }

    /// <summary>
    /// Reads the profile from the file.
    /// </summary>
    public void ReadXml(
        XmlReader xmlReader)
    {
        // Remember the element this reader starts on, so the loop below stops at its own closing
        // tag and leaves the reader there for the caller.
        string nodeName = xmlReader.Name;
        DateTimeFormatInfo dateTimeFormat = new DateTimeFormatInfo();
        dateTimeFormat.LongDatePattern = Resources2.ResolveString(475927791);

        while (xmlReader.Read())
        {
            // Empty elements are skipped, so their fields keep the defaults set in the
            // constructor.
            if (xmlReader.NodeType == XmlNodeType.Element && !xmlReader.IsEmptyElement)
            {
                string elementName = xmlReader.Name;

                if (elementName == Resources2.ResolveString(475927710))
                    name = xmlReader.ReadString();
                else if (elementName == Resources2.ResolveString(475927691))
                    kind = LookupItem.FromCode(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475927743))
                    startDate = DateTime.Parse(xmlReader.ReadString(), dateTimeFormat);
                else if (elementName == Resources2.ResolveString(475927720))
                    endDate = DateTime.Parse(xmlReader.ReadString(), dateTimeFormat);
                else if (elementName == Resources2.ResolveString(475926356))
                    note = xmlReader.ReadString();
                else if (elementName == Resources2.ResolveString(475926336))
                    isEnabled = xmlReader.ReadString() == Resources2.ResolveString(475926389);
            }
            else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == nodeName)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Saves the profile.
    /// </summary>
    public override void WriteXml(
        XmlWriter xmlWriter)
    {
        // Element names and formats here must match those read in ReadXml, or saved profiles will
        // not load back.
        xmlWriter.WriteStartElement(Resources2.ResolveString(475926397));
        xmlWriter.WriteElementString(Resources2.ResolveString(475927710), name);
        xmlWriter.WriteElementString(Resources2.ResolveString(475927691), kind.GetKey());
        xmlWriter.WriteElementString(Resources2.ResolveString(475927743), String.Format(Resources2.ResolveString(475927417), startDate));
        xmlWriter.WriteElementString(Resources2.ResolveString(475927720), String.Format(Resources2.ResolveString(475927417), endDate));
        xmlWriter.WriteElementString(Resources2.ResolveString(475926356), note);
        xmlWriter.WriteElementString(Resources2.ResolveString(475926336), isEnabled ? Resources2.ResolveString(475926389) : Resources2.ResolveString(475926291));
        xmlWriter.WriteEndElement();
    }

    public override string ToString()
    {
        return name;
    }

    /// <summary>
    /// Creates the control to edit this profile.
    /// </summary>
    public Control CreateEditor(
        ProfileHost profileHost)
    {
        // The host is kept so the profile can reach it after the editor exists.
        host = profileHost;
        FilterEditorControl editorControl = new FilterEditorControl(profileHost, this);
        editorControl.LoadItem(this);
        return editorControl;
    }

    /// <summary>
    /// Creates the formatter for this profile.
    /// </summary>
    public ReportFormatter CreateRenderer()
    {
        return new TimelineChartRenderer(this);
    }
}

/// <summary>
/// Class encapsulating the possible display modes.
/// </summary>
public sealed class DisplayMode
{
    /// <summary>
    /// The text representation of the mode.
    /// </summary>
    private string label;

    /// <summary>
    /// The handler used for this mode.
    /// </summary>
    private BarRendererBase handler;

    /// <summary>
    /// Private constructor (only the ones instanciated by this class itself are valid).
    /// </summary>
    private DisplayMode(string label, BarRendererBase handler)
    {
        this.label   = label;
        this.handler = handler;
    }

    public static DisplayMode Standard = new DisplayMode(Resources2.ResolveString(475926501), new BarRenderer());

    public static DisplayMode Compact = new DisplayMode(Resources2.ResolveString(475926421), new ChartStyle());

    public static DisplayMode Detailed = new DisplayMode(Resources2.ResolveString(475926413), new DetailedHandler());

    /// <summary>
    /// Gets the text of the mode.
    /// </summary>
    public string Label()
    {
        return label;
    }

    /// <summary>
    /// Gets the handler that corresponds to this mode.
    /// </summary>
    public BarRendererBase Handler()
    {
        return handler;
    }

    public override string ToString()
    {
        return label;
    }
}

/// <summary>
/// Control to edit the related profile data.
/// </summary>
public sealed class ProfileEditor : UserControl, IProfileEditor
{
    private Label kindLabel;
    private ComboBox kindComboBox;
    private ComboBox modeComboBox;
    private Label modeLabel;
    private Button okButton;
    private Label rangeLabel;
    private DateRangePicker dateRangeControl;
    private Label datesLabel;
    private ComboBox typeComboBox;
    private Label typeLabel;
    private Label nameLabel;
    private TextBox nameTextBox;

    /// <summary>
    /// The host that is informed about changes.
    /// </summary>
    private ProfileHost host;

    /// <summary>
    /// The profile data being edited.
    /// </summary>
    private ProfileData profileData;

    /// <summary>
    /// Container for other controls.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Constructor.
    /// </summary>
    public ProfileEditor(
        ProfileHost host,
        ProfileData profileData)
    {
        this.host        = host;
        this.profileData = profileData;

        InitializeComponent();
        InitControls();
    }

    /// <summary>
    /// Clean up all used resources.
    /// </summary>
    protected override void Dispose(
        bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        // Always called, even when not disposing, so the base control releases its own handle.
        base.Dispose(disposing);
    }

    /// <summary>
    /// Init the controls used by the editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.kindLabel = new System.Windows.Forms.Label();
        this.kindComboBox = new System.Windows.Forms.ComboBox();
        this.modeComboBox = new System.Windows.Forms.ComboBox();
        this.modeLabel = new System.Windows.Forms.Label();
        this.okButton = new System.Windows.Forms.Button();
        this.dateRangeControl = new DateRangePicker();
        this.rangeLabel = new System.Windows.Forms.Label();
        this.datesLabel = new System.Windows.Forms.Label();
        this.typeComboBox = new System.Windows.Forms.ComboBox();
        this.typeLabel = new System.Windows.Forms.Label();
        this.nameLabel = new System.Windows.Forms.Label();
        this.nameTextBox = new System.Windows.Forms.TextBox();
        this.SuspendLayout();
        // 
        // kindLabel
        // 
        this.kindLabel.AutoSize = true;
        this.kindLabel.Location = new System.Drawing.Point(8, 31);
        this.kindLabel.Name = Resources2.ResolveString(475929225);
        this.kindLabel.Size = new System.Drawing.Size(37, 16);
        this.kindLabel.TabIndex = 18;
        this.kindLabel.Text = Resources2.ResolveString(475927214);
        // 
        // kindComboBox
        // 
        this.kindComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.kindComboBox.Location = new System.Drawing.Point(56, 29);
        this.kindComboBox.Name = Resources2.ResolveString(475926873);
        this.kindComboBox.Size = new System.Drawing.Size(120, 21);
        this.kindComboBox.TabIndex = 19;
        this.kindComboBox.SelectedIndexChanged += new System.EventHandler(this.KindChanged);
        // 
        // modeComboBox
        // 
        this.modeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.modeComboBox.Location = new System.Drawing.Point(264, 29);
        this.modeComboBox.Name = Resources2.ResolveString(475926460);
        this.modeComboBox.Size = new System.Drawing.Size(120, 21);
        this.modeComboBox.TabIndex = 21;
        // 
        // modeLabel
        // 
        this.modeLabel.AutoSize = true;
        this.modeLabel.Location = new System.Drawing.Point(192, 31);
        this.modeLabel.Name = Resources2.ResolveString(475926096);
        this.modeLabel.Size = new System.Drawing.Size(63, 16);
        this.modeLabel.TabIndex = 20;
        this.modeLabel.Text = Resources2.ResolveString(475926084);
        // 
        // okButton
        // 
        this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.okButton.Location = new System.Drawing.Point(577, 73);
        this.okButton.Name = Resources2.ResolveString(475926858);
        this.okButton.Size = new System.Drawing.Size(80, 24);
        this.okButton.TabIndex = 23;
        this.okButton.Text = Resources2.ResolveString(475926904);
        this.okButton.Click += new System.EventHandler(this.OkButtonClicked);
        // 
        // dateRangeControl
        // 
        this.dateRangeControl.Location = new System.Drawing.Point(56, 53);
        this.dateRangeControl.Name = Resources2.ResolveString(475926890);
        this.dateRangeControl.Size = new System.Drawing.Size(128, 44);
        this.dateRangeControl.TabIndex = 24;
        // 
        // rangeLabel
        // 
        this.rangeLabel.AutoSize = true;
        this.rangeLabel.Location = new System.Drawing.Point(8, 55);
        this.rangeLabel.Name = Resources2.ResolveString(475928910);
        this.rangeLabel.Size = new System.Drawing.Size(34, 16);
        this.rangeLabel.TabIndex = 25;
        this.rangeLabel.Text = Resources2.ResolveString(475926785);
        // 
        // datesLabel
        // 
        this.datesLabel.AutoSize = true;
        this.datesLabel.Location = new System.Drawing.Point(8, 77);
        this.datesLabel.Name = Resources2.ResolveString(475926846);
        this.datesLabel.Size = new System.Drawing.Size(21, 16);
        this.datesLabel.TabIndex = 26;
        this.datesLabel.Text = Resources2.ResolveString(475926825);
        // 
        // typeComboBox
        // 
        this.typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.typeComboBox.Location = new System.Drawing.Point(264, 53);
        this.typeComboBox.Name = Resources2.ResolveString(475926999);
        this.typeComboBox.Size = new System.Drawing.Size(120, 21);
        this.typeComboBox.TabIndex = 28;
        // 
        // typeLabel
        // 
        this.typeLabel.AutoSize = true;
        this.typeLabel.Location = new System.Drawing.Point(192, 55);
        this.typeLabel.Name = Resources2.ResolveString(475926985);
        this.typeLabel.Size = new System.Drawing.Size(65, 16);
        this.typeLabel.TabIndex = 27;
        this.typeLabel.Text = Resources2.ResolveString(475927028);
        // 
        // nameLabel
        // 
        this.nameLabel.AutoSize = true;
        this.nameLabel.Location = new System.Drawing.Point(8, 6);
        this.nameLabel.Name = Resources2.ResolveString(475926651);
        this.nameLabel.Size = new System.Drawing.Size(38, 16);
        this.nameLabel.TabIndex = 29;
        this.nameLabel.Text = Resources2.ResolveString(475926630);
        // 
        // nameTextBox
        // 
        this.nameTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.nameTextBox.Location = new System.Drawing.Point(56, 4);
        this.nameTextBox.Name = Resources2.ResolveString(475926602);
        this.nameTextBox.Size = new System.Drawing.Size(600, 20);
        this.nameTextBox.TabIndex = 30;
        this.nameTextBox.Text = string.Empty;
        // 
        // ProfileEditor
        // 
        this.Controls.Add(this.nameTextBox);
        this.Controls.Add(this.nameLabel);
        this.Controls.Add(this.typeComboBox);
        this.Controls.Add(this.typeLabel);
        this.Controls.Add(this.datesLabel);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.rangeLabel);
        this.Controls.Add(this.dateRangeControl);
        this.Controls.Add(this.modeComboBox);
        this.Controls.Add(this.modeLabel);
        this.Controls.Add(this.kindComboBox);
        this.Controls.Add(this.kindLabel);
        this.Name = Resources2.ResolveString(475926138);
        this.Size = new System.Drawing.Size(664, 100);
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Init the controls locally.
    /// </summary>
    private void InitControls()
    {
        // The kind list is filled before a default is chosen, because SelectedItem only takes an
        // item that is already in the list.
        LookupItem.FillComboBox(kindComboBox);
        kindComboBox.SelectedItem = LookupItem.Snack;

        // The order items are added here is the order shown, and index 0 is the initial selection.
        typeComboBox.Items.Add(ItemType.Day);
        typeComboBox.Items.Add(ItemType.WeekRange);
        typeComboBox.Items.Add(ItemType.MonthRange);
        typeComboBox.SelectedIndex = 0;

        modeComboBox.Items.Add(DisplayMode.Detailed);
        modeComboBox.Items.Add(DisplayMode.Standard);
        modeComboBox.Items.Add(DisplayMode.Compact);
    }

    /// <summary>
    /// Fills the controls from the given data.
    /// </summary>
    public void LoadItem(
        RecordBase item)
    {
        ProfileData data = (ProfileData)item;

        nameTextBox.Text          = data.Name();
        // Setting the kind first lets the range control switch mode before the dates are applied.
        kindComboBox.SelectedItem = data.GetRange();
        // The range control may adjust the stored dates to fit the kind, so the adjusted range is
        // written back into the data at once.
        dateRangeControl.ApplyModeWithRange(data.GetRange(), data.GetStartDate(), data.GetEndDate());
        data.SetStartDate(dateRangeControl.GetRangeStart());
        data.SetEndDate(dateRangeControl.GetRangeEnd());
        typeComboBox.SelectedItem = data.GetPeriod();
        modeComboBox.SelectedItem = data.GetDisplayMode();
    }

    /// <summary>
    /// Stores the control values into the given data.
    /// </summary>
    public void SaveItem(
        RecordBase item)
    {
        ProfileData data = (ProfileData)item;

        data.Name(nameTextBox.Text);
        data.SetRange((LookupItem)kindComboBox.SelectedItem);
        data.SetStartDate(dateRangeControl.GetRangeStart());
        data.SetEndDate(dateRangeControl.GetRangeEnd());
        data.SetPeriod((ItemType)typeComboBox.SelectedItem);
        data.SetDisplayMode((DisplayMode)modeComboBox.SelectedItem);
    }

    /// <summary>
    /// Sets the choice of display modes.
    /// </summary>
    public void SetModes(DisplayMode[] modes)
    {
        // A null array hides the mode choice entirely instead of showing an empty list.
        if (modes == null)
        {
            modeLabel.Visible    = false;
            modeComboBox.Visible = false;
        }
        else
        {
            modeComboBox.Items.Clear();
            foreach (DisplayMode mode in modes)
            {
                modeComboBox.Items.Add(mode);
            }
            // An empty array throws here, because index 0 does not exist; pass null to hide the
            // choice.
            modeComboBox.SelectedIndex = 0;
            modeLabel.Visible    = true;
            modeComboBox.Visible = true;
        }
    }

    /// <summary>
    /// User changed the current kind.
    /// </summary>
    private void KindChanged(object sender, EventArgs e)
    {
        // Fires whenever the selection changes, including changes made by LoadItem.
        dateRangeControl.ApplyMode((LookupItem)kindComboBox.SelectedItem);
    }

    /// <summary>
    /// Gets the currently selected display mode.
    /// </summary>
    public DisplayMode SelectedMode()
    {
        return (DisplayMode)modeComboBox.SelectedItem;
    }

    /// <summary>
    /// Gets the currently selected type.
    /// </summary>
    public ItemType SelectedType()
    {
        return (ItemType)typeComboBox.SelectedItem;
    }

    public DateTime GetStartDate()
    {
        return dateRangeControl.GetRangeStart();
    }

    public DateTime GetEndDate()
    {
        return dateRangeControl.GetWeekStart();
    }

    public DateTime GetPeriodDate()
    {
        return dateRangeControl.GetMonthStart();
    }

    public DateTime GetDueDate()
    {
        return dateRangeControl.GetRangeEnd();
    }

    /// <summary>
    /// User pressed the OK button.
    /// </summary>
    private void OkButtonClicked(object sender, EventArgs e)
    {
        Save();
    }

    /// <summary>
    /// Stores the changes and informs the host.
    /// </summary>
    public void Save()
    {
        // The duplicate check runs only on a real rename, so saving under the unchanged name never
        // clashes with itself.
        if (nameTextBox.Text != profileData.Name())
        {
            if (DiaryDocumentManager.GetActiveDocument().GetObjectives().GetByKey(nameTextBox.Text) != null)
            {
                MessageBox.Show(this, string.Concat(Resources2.ResolveString(475926581), nameTextBox.Text, Resources2.ResolveString(475926560)), Resources2.ResolveString(475928962), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                nameTextBox.Focus();
                // On a clash nothing is stored and the host is not told, so the data keeps its
                // previous values.
                return;
            }
        }

        // The old name is taken before SaveItem overwrites it, so the host can still find the entry
        // under its former name.
        string oldName = profileData.Name();
        SaveItem(profileData);
        host.UpdateObject(oldName, profileData);
    }
}

/// <summary>
/// Layout of a text with its line ends and widths.
/// </summary>
public sealed class TextLayout
{
    private LayoutElement renderer;

    /// <summary>
    /// The end positions of the non-empty parts of the text.
    /// </summary>
    private int[] lineEnds;

    /// <summary>
    /// The measured width of each part.
    /// </summary>
    private float[] lineWidths;

    private Style fontSource;

    private string text;

    public TextLayout(LayoutElement renderer, string text, Style fontSource)
    {
        this.renderer   = renderer;
        this.text       = text;
        this.fontSource = fontSource;

        ComputeLineEnds();
    }

    public int[] LineEnds()
    {
        return lineEnds;
    }

    public float[] LineWidths()
    {
        return lineWidths;
    }

    public Style FontSource()
    {
        return fontSource;
    }

    public void FontSource(Style newFontSource)
    {
        fontSource = newFontSource;
    }

    public string Text()
    {
        return text;
    }

    public void Text(string newText)
    {
        text = newText;
    }

    /// <summary>
    /// Resolves the value of the given key from the style, the renderer or the default.
    /// </summary>
    public object GetValue(
        StyleKey key)
    {
        object value = null;

        // Values resolve in this order: own style, then the renderer, then the key's default; the
        // first non-null wins.
        if (fontSource != null)
            value = fontSource.GetValue(key);

        if (value == null && renderer != null)
            value = renderer.ResolveValue(key);

        if (value == null)
            value = key.Value();

        return value;
    }

    public Font GetFont()
    {
        return (Font)GetValue(StyleKey.FontKey);
    }

    public LayoutElement Renderer()
    {
        return renderer;
    }

    public void Renderer(LayoutElement newRenderer)
    {
        renderer = newRenderer;
    }

    /// <summary>
    /// Calculate the end of each non-empty entry of the whole text.
    /// </summary>
    private void ComputeLineEnds()
    {
        // Splits the text into parts that each end with the spaces after a word, so widths can be
        // summed per part.
        ArrayList notEmptyTextLines = new ArrayList();

        bool firstSpace = false;
        bool addLine    = false;

        // For "ab cd" the end indexes are 2 and 4, giving the parts "ab " and "cd"; for "a  b"
        // they are 2 and 3, so a run of spaces stays with the word before it.
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == ' ')
            {
                // Spaces before the first non-space character never start a new part, because
                // firstSpace is still false then.
                if (firstSpace)
                {
                    addLine = true;
                }
            }
            else
            {
                // A line break after some text ends a part; the break itself is included as that
                // part's last character.
                if (text[i] == '\n' && firstSpace)
                    addLine = true;

                if (addLine)
                {
                    // i - 1 is the last index before the current character, so each part includes
                    // its trailing spaces.
                    notEmptyTextLines.Add(i - 1);
                    addLine = false;
                }
                else
                    firstSpace = true;
            }
        }
        // The final part always ends at the last character; for empty text this adds -1, which
        // Measure turns into one empty part.
        notEmptyTextLines.Add(text.Length - 1);

        lineEnds = (int[])notEmptyTextLines.ToArray(typeof(int));
    }

    /// <summary>
    /// Calculates the width of each non-empty part of the output.
    /// </summary>
    public void Measure(Graphics graphics)
    {
        StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
        // Trailing spaces are measured so each part's width includes the gap that follows its
        // word.
        stringFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
        lineWidths = new float[lineEnds.Length];
        int lastStart = 0;

        for (int i = 0; i < lineEnds.Length; i++)
        {
            int lastVal = lineEnds[i];
            // Parts are contiguous: each starts one past the previous end, so together they cover
            // the whole text.
            string part = text.Substring(lastStart, lastVal - lastStart + 1);

            SizeF size = graphics.MeasureString(part, GetFont(), new PointF(0, 0), stringFormat);
            lineWidths[i] = size.Width;

            lastStart = lastVal + 1;
        }
    }
}

/// <summary>
/// Layout element showing a single text.
/// </summary>
public sealed class TextBlock : LayoutElement
{
    private string text;

    public TextBlock(string text, Style style)
    {
        this.text = text;
        SetStyle(style);
    }

    public string Text()
    {
        return text;
    }

    public void Text(string newText)
    {
        text = newText;
    }

    public override void Measure(Graphics graphics)
    {
        StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
        SizeF size = graphics.MeasureString(Resources2.ResolveString(475935876), GetFont(), new PointF(0, 0), stringFormat);
        // The least width is that of a fixed sample string, the wanted width the text's plus 10.
        SetTotalWidth((int)size.Width);
        size = graphics.MeasureString(text, GetFont(), new PointF(0, 0), stringFormat);
        SetTotalHeight((int)size.Width + 10);
    }

    public override void Arrange(Graphics graphics, int width)
    {
        StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
        SizeF size = graphics.MeasureString(text, GetFont(), width, stringFormat);
        // Height is at least one font height, and one pixel is added to both sizes to cover the
        // truncated fraction.
        SetHeight(Math.Max(GetFont().Height, (int)size.Height + 1));
        SetWidth((int)size.Width + 1);
    }

    public override void Paint(Graphics graphics, int x, int y)
    {
        StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
        graphics.DrawString(text, GetFont(), GetBrush(), new RectangleF(GetX() + x, GetY() + y, GetWidth(), GetHeight()), stringFormat);
    }
}

