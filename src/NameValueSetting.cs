/*
 * Holds one key/value pair of strings and stores it as a Range element with Label and RangeDesc
 * children. WriteXml and ReadXml use the same element names, so a written pair reads back into the
 * same Key and Value.
 */
using System;
using drawing = System.Drawing.Image;
using System.Xml.Serialization;
using System.Xml;
using System.Windows.Forms;

public sealed class NameValueSetting
{
    private string from;
    private string to;

    public NameValueSetting()
    {
        from = String.Empty;
        to = String.Empty;
    }

    public string Key
    {
        get { return from; }
        set { from = value; }
    }

    public string Value
    {
        get { return to; }
        set { to = value; }
    }

    // << IXmlFile >>
    public void WriteXml(XmlWriter writer)
    {
        writer.WriteStartElement("Range");
        writer.WriteElementString("Label", from);
        writer.WriteElementString("RangeDesc", to);
        writer.WriteEndElement();
    }

    public void ReadXml(XmlReader reader)
    {
        // Reads until the end tag of the element it started on; empty elements are skipped and
        // leave String.Empty or the previous value, and other names are ignored.
        string rangeName = reader.Name;
        while (reader.Read())
        {
            // 读取绘图
            if ((reader.NodeType == System.Xml.XmlNodeType.Element) && (!reader.IsEmptyElement))
            {
                switch (reader.Name)
                {
                    case "Label":
                        from = reader.ReadString();
                        break;
                    case "RangeDesc":
                        to = reader.ReadString();
                        break;
                    default:
                        break;
                }
            }
            else if ((reader.NodeType == System.Xml.XmlNodeType.EndElement) && (reader.Name == rangeName))
                break;
        }
    }
}
