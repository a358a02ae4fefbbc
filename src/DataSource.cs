/// <summary>
/// A fixed set of data sources, each built once as a static field and added to a shared registry,
/// where callers look them up by key or by name. Each built-in source uses the same resolved string
/// as its name and its key.
/// </summary>
public sealed class DataSource : NamedItem
{
    public DataSource(string name, string key) : base(name, key)
    {
        // Every instance joins Registry as it is built; that is how the lookups below find it.
        Registry.Add(this);
    }

    /// <summary>
    /// Registry is declared above the instances because static fields start in text order, so it
    /// exists before their constructors add to it.
    /// </summary>
    public static NameIndexedList Registry = new NameIndexedList();
    public static DataSource FieldKindOne = new DataSource(Resources2.ResolveString(475923448), Resources2.ResolveString(475923448));
    public static DataSource FieldKindTwo = new DataSource(Resources2.ResolveString(475945549), Resources2.ResolveString(475945549));
    public static DataSource FieldKindThree = new DataSource(Resources2.ResolveString(475945574), Resources2.ResolveString(475945574));
    public static DataSource FieldKindFour = new DataSource(Resources2.ResolveString(475922767), Resources2.ResolveString(475922767));
    public static DataSource FieldKindFive = new DataSource(Resources2.ResolveString(475945496), Resources2.ResolveString(475945496));
    public static DataSource FieldKindSix = new DataSource(Resources2.ResolveString(475945486), Resources2.ResolveString(475945486));
    public static DataSource FieldKindSeven = new DataSource(Resources2.ResolveString(475945533), Resources2.ResolveString(475945533));
    public static DataSource FieldKindEight = new DataSource(Resources2.ResolveString(475945683), Resources2.ResolveString(475945683));
    public static DataSource FieldKindNine = new DataSource(Resources2.ResolveString(475945670), Resources2.ResolveString(475945670));
    public static DataSource FieldKindTen = new DataSource(Resources2.ResolveString(475945721), Resources2.ResolveString(475945721));

    /// <summary>
    /// Searches Registry by key, not by name.
    /// </summary>
    public static DataSource FindByName(string key)
    {
        return (DataSource)Registry.FindByKey(key);
    }

    /// <summary>
    /// Searches Registry by name and adds nothing to it.
    /// </summary>
    public static DataSource FindOrCreate(string name)
    {
        return (DataSource)Registry.FindByName(name);
    }
}
