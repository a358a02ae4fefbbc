/// <summary>
/// Holds a rank, an offset and a scale as public fields.
/// </summary>
public sealed class GridLayout
{
    public int Rank;
    public int Offset;
    public float Scale;
}
