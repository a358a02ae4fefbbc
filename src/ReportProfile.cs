/*
 * Holds a table report's label and list of source keys and saves them to and loads them from an
 * AccountsSearch XML element, with the list joined by '|'. CreateEditor and CreateRenderer pass
 * this object to a SeriesEditor and a TableHtmlRenderer.
 */
using System;
using System.Collections;

/// <summary>
/// 账户搜索器
/// </summary>
public sealed class ReportProfile : RecordBase, IReportSettings
{
    // 该图的属性
    private string graphLabel = "Property";
    // 可选账户的范围
    private ArrayList relatedAccountList = null;
    private ReportHost mainWnd = null;

    public ReportProfile()
    {
        // A new profile starts with four Metric2 keys, which stay until ReadXml finds a non-empty
        // Accounts element.
        relatedAccountList = new ArrayList();
        relatedAccountList.Add(Metric2.Metric208.GetKey());
        relatedAccountList.Add(Metric2.Metric205.GetKey());
        relatedAccountList.Add(Metric2.Metric203.GetKey());
        relatedAccountList.Add(Metric2.Metric204.GetKey());
    }

    public override string Name() { return graphLabel; }

    public void Name(string value) { graphLabel = value; }

    /// <summary>
    /// Returns the list itself, so changes made by callers are what WriteXml later saves.
    /// </summary>
    public ArrayList GetSourceList()
    {
        return relatedAccountList;
    }

    // << IXmlFile >>
    public void ReadXml(System.Xml.XmlReader reader)
    {
        // The start element's name is kept so the loop ends at its matching end tag; empty and
        // unknown elements are passed over.
        string graphName = reader.Name;
        while (reader.Read())
        {
            // 读取绘图
            if ((reader.NodeType == System.Xml.XmlNodeType.Element) && (!reader.IsEmptyElement))
            {
                switch (reader.Name)
                {
                    case "Label":
                        graphLabel = reader.ReadString();
                        break;
                    case "Accounts":
                        {
                            string firstAcc = reader.ReadString();
                            // allAcc 对于每个绘图格式都是正确而完整的
                            string[] allAcc = firstAcc.Split('|');
                            this.relatedAccountList.Clear();
                            foreach (string account in allAcc)
                                relatedAccountList.Add(account);
                        }
                        break;
                    default:
                        break;
                }
            }
            else if ((reader.NodeType == System.Xml.XmlNodeType.EndElement) && (reader.Name == graphName))
                break;
        }
    }

    public override void WriteXml(System.Xml.XmlWriter writer)
    {
        writer.WriteStartElement("AccountsSearch");
        writer.WriteElementString("Label", graphLabel);
        string accounts = string.Empty;
        // Separators go only between entries, so ["a", "b"] is written as "a|b" and ReadXml splits
        // it back into the same two keys.
        for (int i = 0; i < relatedAccountList.Count; ++i)
        {
            accounts += (string)relatedAccountList[i];
            if (i < relatedAccountList.Count - 1)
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
        return graphLabel;
    }

    public System.Windows.Forms.Control CreateEditor(ReportHost mainWindow)
    {
        this.mainWnd = mainWindow;
        SeriesEditor ctrl = new SeriesEditor(mainWindow, this);
        ctrl.loadData(this);
        return ctrl;
    }

    public HtmlReportBase CreateRenderer()
    {
        return new TableHtmlRenderer(this);
    }
}
