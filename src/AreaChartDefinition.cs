using System.Xml;

/// <summary>
/// 收入及开支饼状图的各栏金额占比
/// </summary>
public sealed class AreaChartDefinition : ProfileData
{
    /// <summary>
    /// 初始化
    /// </summary>
    public AreaChartDefinition()
    {
        // 显示名称
        Name("Income and Outlay Piechart");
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
        WriteXml(writer, "IOPieChart");
    }

    public override ReportFormatter CreateRenderer()
    {
        return new AreaChartRenderer(this);
    }
}
