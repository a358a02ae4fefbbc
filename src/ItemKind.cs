/// <summary>
/// Defines two named kinds that add themselves to Registry when they are built; Registry is
/// declared first so it exists when Primary and Secondary initialize. FromName finds a kind by key,
/// GetOrCreate by name.
/// </summary>
public sealed class ItemKind : NamedItem
{
	public ItemKind(string name, string key) : base(name, key)
	{
		Registry.Add(this);
	}

	public static NameIndexedList Registry = new NameIndexedList();
	public static ItemKind Primary = new ItemKind(Resources2.ResolveString(475944029), Resources2.ResolveString(475944029));
	public static ItemKind Secondary = new ItemKind(Resources2.ResolveString(475944010), Resources2.ResolveString(475944010));

	public static ItemKind FromName(string name)
	{
		return (ItemKind) Registry.FindByKey(name);
	}

	public static ItemKind GetOrCreate(string name)
	{
		return (ItemKind) Registry.FindByName(name);
	}
}
