/*
 * Returns the threshold for a metric kind on a given day from a list of ranged entries.
 */
using System.Collections;

public sealed class ThresholdLookup
{
    private ArrayList entries;

    public ThresholdLookup()
    {
        entries = new ArrayList();
    }

    /// <summary>
    /// The first entry matching both the kind and the inclusive day range wins; with no match,
    /// ScaleFactor is returned.
    /// </summary>
    public float GetThreshold(MetricKind kind, int day)
    {
        float threshold = DiaryDocumentManager.ScaleFactor;
        foreach (ThresholdEntry entry in entries)
        {
            if (entry.kind == kind && entry.fromDay <= day && day <= entry.endCol)
            {
                threshold = entry.colorMarker;
                break;
            }
        }

        return threshold;
    }
}
