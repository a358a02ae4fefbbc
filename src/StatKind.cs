/// <summary>
/// Named stat kinds, each of which adds itself to the static kinds list when constructed. Because
/// kinds is declared before Default, Average and Total, static initialization creates the list
/// before they are added to it. Find searches by key and Register by name; neither creates an
/// instance.
/// </summary>
public sealed class StatKind: NamedItem {

	public StatKind(string key, string name): base(key, name) {

		kinds.Add(this);
	}

	public static NameIndexedList	kinds = new NameIndexedList();

	public static StatKind			Default = new StatKind(Resources2.ResolveString(475925665), Resources2.ResolveString(475925665));
	public static StatKind			Average = new StatKind(Resources2.ResolveString(475945704), Resources2.ResolveString(475945704));
	public static StatKind			Total = new StatKind(Resources2.ResolveString(475924725), Resources2.ResolveString(475924725));

	public static StatKind Find(string key) {
		return (StatKind)kinds.FindByKey(key);
	}

	public static StatKind Register(string name) {
		return (StatKind)kinds.FindByName(name);
	}

}
