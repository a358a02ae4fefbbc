/*
 * Holds a periodic report's title, group, date range, totalling period and ordered list of
 * serialized metric keys. ReadXml and WriteXml move these fields through child elements of one XML
 * element. CreateEditor hands the object to a ReportSettingsEditor, which loads and saves the same
 * fields, and CreateRenderer gives it to a ScheduleHtmlRenderer, which builds the report from
 * them.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

public sealed class ReportSettings : RecordBase, IReportSettings
{
    private string _name;
    private LookupItem _type;
    private DateTime _beginDate;
    private DateTime _endDate;
    private ItemType _totPeriod;
    /// <summary>
    /// Serialized metric keys in display order. MetricNames returns this list itself, so a caller
    /// that clears or adds to it changes these settings.
    /// </summary>
    private ArrayList relatedStatistics;
    private ReportHost _control;

    public ReportSettings()
    {
        // Both dates default to today with the time cut off, and four metrics start selected,
        // stored as serialized keys.
        _name = Resources2.ResolveString(475936674);
        _type = LookupItem.Water;
        _beginDate = DateTime.Now.Date;
        _endDate = DateTime.Now.Date;
        _totPeriod = ItemType.Day;
        relatedStatistics = new ArrayList();
        relatedStatistics.Add(new Metric(DataSource.FieldKindOne, Metric2.Metric208, Metric2.Metric208.GetTrait(), StatKind.Default).GetSerializedKey());
        relatedStatistics.Add(new Metric(DataSource.FieldKindOne, Metric2.Metric205, Metric2.Metric205.GetTrait(), StatKind.Default).GetSerializedKey());
        relatedStatistics.Add(new Metric(DataSource.FieldKindOne, Metric2.Metric203, Metric2.Metric203.GetTrait(), StatKind.Default).GetSerializedKey());
        relatedStatistics.Add(new Metric(DataSource.FieldKindOne, Metric2.Metric204, Metric2.Metric204.GetTrait(), StatKind.Default).GetSerializedKey());
    }

    public string Title
    {
        get { return _name; }
        set { _name = value; }
    }

    public override string Name()
    {
        return _name;
    }

    public LookupItem Group()
    {
        return _type;
    }

    public void Group(LookupItem value)
    {
        _type = value;
    }

    public DateTime StartDate()
    {
        return _beginDate;
    }

    public void StartDate(DateTime value)
    {
        _beginDate = value;
    }

    public DateTime EndDate()
    {
        return _endDate;
    }

    public void EndDate(DateTime value)
    {
        _endDate = value;
    }

    public ItemType Period()
    {
        return _totPeriod;
    }

    public void Period(ItemType value)
    {
        _totPeriod = value;
    }

    public ArrayList MetricNames()
    {
        return relatedStatistics;
    }

    /// <summary>
    /// Reads until the end tag whose name matches the element the reader stood on at entry, so it
    /// must be called while positioned on that element. Unknown elements and self-closing elements
    /// are passed over, which leaves the current values in place.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
        string name = reader.Name;

        DateTimeFormatInfo dtgi1 = new DateTimeFormatInfo();
        // This is the same year.month.day layout that WriteXml writes, so Parse accepts the stored
        // dates.
        dtgi1.LongDatePattern = "yyyy.MM.dd";

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
            {
                switch (reader.Name)
                {
                    case "GRN":
                        _name = reader.ReadString();
                        break;
                    case "GT":
                        _type = LookupItem.FromCode(reader.ReadString());
                        break;
                    case "G_BD":
                        _beginDate = DateTime.Parse(reader.ReadString(), dtgi1);
                        break;
                    case "G_ED":
                        _endDate = DateTime.Parse(reader.ReadString(), dtgi1);
                        break;
                    case "G_P":
                        _totPeriod = ItemType.FromCode(reader.ReadString());
                        break;
                    case "G_Stats":
                        // Empty text splits into one empty string, which the editor and the
                        // renderer both skip when they rebuild metrics.
                        string[] strArray = reader.ReadString().Split('|');
                        // The list is cleared only when this element is present, so the
                        // constructor's defaults survive if it is missing.
                        relatedStatistics.Clear();
                        foreach (string statGuid in strArray)
                            relatedStatistics.Add(statGuid);
                        break;
                }
            }
            else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == name)
            {
                return;
            }
        }
    }

    public override void WriteXml(XmlWriter writer)
    {
        writer.WriteStartElement(Resources2.ResolveString(475936341));
        writer.WriteElementString("GRN", _name);
        writer.WriteElementString("GT", _type.GetKey());
        writer.WriteElementString("G_BD", string.Format("{0:yyyy.MM.dd}", _beginDate));
        writer.WriteElementString("G_ED", string.Format("{0:yyyy.MM.dd}", _endDate));
        writer.WriteElementString("G_P", _totPeriod.GetKey());

        string str = string.Empty;
        // Joins the keys with a pipe between them and none at the end: keys A, B, C give A|B|C,
        // and an empty list gives an empty string.
        for (int index = 0; index < relatedStatistics.Count; ++index)
        {
            str += (string)relatedStatistics[index];
            if (index < relatedStatistics.Count - 1)
                str += "|";
        }

        writer.WriteElementString("G_Stats", str);
        writer.WriteEndElement();
    }

    public override string ToString()
    {
        return _name;
    }

    public Control CreateEditor(ReportHost bCtrl)
    {
        // The editor keeps this object too, and its Refresh button writes edits back into it.
        _control = bCtrl;
        ReportSettingsEditor editor = new ReportSettingsEditor(bCtrl, this);
        editor.loadData(this);
        return editor;
    }

    public HtmlReportBase CreateRenderer()
    {
        return new ScheduleHtmlRenderer(this);
    }
}
