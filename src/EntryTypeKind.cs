/// <summary>
/// How a measurement definition is entered: a single value in one unit, or a value in a unit
/// chosen from its tags.
/// </summary>
public enum EntryTypeKind
{
	IsEqualTo,
	HasPropertyThatIsEqualTo
}
