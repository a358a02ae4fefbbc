using System;
using System.Xml;

/// <summary>
/// 饼状图绘图格式
/// </summary>
public sealed class LineChartDefinition : ProfileData
{
    /// <summary>
    /// 准备工作完成
    /// </summary>
    public LineChartDefinition()
    {
        // 显示名称
        Name("Single-Range Piechart");
        // 设置支持的申报期间
        SetRange(LookupItem.Snack);
        SetDisplayMode(DisplayMode.Compact);

        graphHasRange = true;
    }

    /// <summary>
    /// 输出为 XML 格式
    /// </summary>
    public override void WriteXml(XmlWriter writer)
    {
        WriteXml(writer, "PieChart");
    }

    public override ReportFormatter CreateRenderer()
    {
        return new LineChartRenderer(this);
    }
}
