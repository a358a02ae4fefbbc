/*
 * Holds the settings of a comparison chart: name, range kind, start and stop dates, horizontal
 * period and a list of range strings. It saves these settings to XML and loads them back. WriteXml
 * emits a CompareRanges element whose child names are the ones ReadXml switches on, so the two
 * must change together. The range list travels as one '|'-joined string. CreateEditor supplies an
 * editing control for these settings, and CreateRenderer supplies a ComparisonChartRenderer that
 * reads them when drawing.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

public sealed class ComparisonChartDefinition : RecordBase
{
    // 绘图名称
    private string graphName = "";
    private bool nameCanModify = true;
    // 申报期间
    private LookupItem reportRange = LookupItem.Moderate;
    // 统计期间的起止日期
    private DateTime piechartStartDate = DateTime.Now.Date;
    private DateTime piechartStopDate = DateTime.Now.Date;
    // 横轴间隔
    private ItemType horizontalTickSpan = ItemType.Day;
    // 账户信息
    private ArrayList accountList = new ArrayList();

    // 此绘图格式的编辑窗口
    private ProfileHost mainWnd = null;

    public ComparisonChartDefinition()
    {
    }

    // << iml >>
    public override string Name() { return graphName; }

    public void Name(string value) { graphName = value; }

    /// <summary>
    /// nameCanModify is only set at its declaration, so this returns true for every instance.
    /// </summary>
    public bool CanRename
    {
        get { return nameCanModify; }
    }

    public LookupItem ChartKind
    {
        get { return reportRange; }
        set { reportRange = value; }
    }

    public DateTime StartDate
    {
        get { return piechartStartDate; }
        set { piechartStartDate = value; }
    }

    public DateTime EndDate
    {
        get { return piechartStopDate; }
        set { piechartStopDate = value; }
    }

    public ItemType Period
    {
        get { return horizontalTickSpan; }
        set { horizontalTickSpan = value; }
    }

    /// <summary>
    /// Returns the list itself, so changes made by callers affect both what WriteXml saves and what
    /// the renderer reads.
    /// </summary>
    public ArrayList Items
    {
        get { return accountList; }
    }

    // << IXmlFile >>
    public void ReadXml(System.Xml.XmlReader reader)
    {
        // The start element's name is remembered so the loop stops at that element's own end tag;
        // end tags with other names do not stop it.
        string barsGraphName = reader.Name;
        System.Globalization.DateTimeFormatInfo dateFormat = new System.Globalization.DateTimeFormatInfo();
        // Dates are parsed with a format info whose long date pattern matches the yyyy-MM-dd text
        // written by WriteXml.
        dateFormat.LongDatePattern = "yyyy-MM-dd";
        while (reader.Read())
        {
            // 读取绘图
            if ((reader.NodeType == System.Xml.XmlNodeType.Element) && (!reader.IsEmptyElement))
            {
                switch (reader.Name)
                {
                    case "Label":
                        graphName = reader.ReadString();
                        break;
                    case "Period":
                        reportRange = LookupItem.FromCode(reader.ReadString());
                        break;
                    case "StartDate":
                        piechartStartDate = DateTime.Parse(reader.ReadString(), dateFormat);
                        break;
                    case "StopDate":
                        piechartStopDate = DateTime.Parse(reader.ReadString(), dateFormat);
                        break;
                    case "Span":
                        horizontalTickSpan = ItemType.FromCode(reader.ReadString());
                        break;
                    case "Accounts":
                        {
                            string firstAcc = reader.ReadString();
                            // allAcc 对于每个绘图格式都是正确而完整的
                            string[] allAcc = firstAcc.Split('|');
                            // The loaded list replaces the current contents rather than being
                            // appended to them.
                            accountList.Clear();
                            foreach (string account in allAcc)
                                accountList.Add(account);
                        }
                        break;
                    default:
                        break;
                }
            }
            else if ((reader.NodeType == System.Xml.XmlNodeType.EndElement) && (reader.Name == barsGraphName))
                break;
        }
    }

    public override void WriteXml(System.Xml.XmlWriter writer)
    {
        writer.WriteStartElement("CompareRanges");
        writer.WriteElementString("Label", graphName);
        writer.WriteElementString("Period", reportRange.GetKey());
        // Invariant culture keeps the date text in the yyyy-MM-dd form whatever the current
        // culture is, so ReadXml can parse it back.
        writer.WriteElementString("StartDate", string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd}", piechartStartDate));
        writer.WriteElementString("StopDate", string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd}", piechartStopDate));
        writer.WriteElementString("Span", horizontalTickSpan.GetKey());
        string accounts = string.Empty;
        // Joins with '|' between entries only: ["x", "y"] becomes "x|y", and an empty list becomes
        // an empty string.
        for (int i = 0; i < accountList.Count; ++i)
        {
            accounts += (string)accountList[i];
            if (i < accountList.Count - 1)
                accounts += '|';
        }
        writer.WriteElementString("Accounts", accounts);
        writer.WriteEndElement();
    }

    /// <summary>
    /// 直接显示该绘图格式的名称
    /// </summary>
    public override string ToString()
    {
        return graphName;
    }

    public Control CreateEditor(ProfileHost mainWindow)
    {
        mainWnd = mainWindow;
        // The editor receives both the host window and this definition, and LoadItem then fills
        // its fields from this object.
        EventEditorControl pieChart = new EventEditorControl(mainWindow, this);
        pieChart.LoadItem(this);
        return pieChart;
    }

    public ReportFormatter CreateRenderer()
    {
        return new ComparisonChartRenderer(this);
    }
}
