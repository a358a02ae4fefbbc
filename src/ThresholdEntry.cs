/// <summary>
/// One threshold value for a metric kind, applying from fromDay through endCol inclusive.
/// </summary>
internal sealed class ThresholdEntry
{
    public MetricKind kind;
    public int fromDay;
    public int endCol;
    public float colorMarker;

    public ThresholdEntry(MetricKind t, int s, int e, float cM)
    {
        kind = t;
        fromDay = s;
        endCol = e;
        colorMarker = cM;
    }
}
