using System;

/// <summary>
/// 饼图比较器
/// </summary>
public sealed class BarChartDefinition : ProfileData
{
    /// <summary>
    /// 准备工作完成
    /// </summary>
    public BarChartDefinition()
    {
        // 显示名称
        Name("Multiple-Range Piechart Comparator");
        // 设置支持的申报期间
        SetRange(LookupItem.Snack);
        SetDisplayMode(DisplayMode.Compact);

        graphHasRange = true;
    }

    /// <summary>
    /// 输出为 XML 格式
    /// </summary>
    public override void WriteXml(System.Xml.XmlWriter writer)
    {
        // "MulRangeCmp" is the element name that saved settings carry for this chart kind.
        // Changing it changes what saved files contain.
        WriteXml(writer, "MulRangeCmp");
    }

    public override ReportFormatter CreateRenderer()
    {
        return new ColumnChartView(this);
    }
}
