/// <summary>
/// One unit conversion of a food (a line of FieldGridEditor): amount of the unit name is total
/// of the unit named by the description, e.g. 1 cup = 240 g.
/// </summary>
public sealed class FieldValue
{
	private float amount;
	private string name;
	private float total;
	private string description;

	public FieldValue(float amount, string name, float total, string description)
	{
		this.amount = amount;
		this.name = name;
		this.total = total;
		this.description = description;
	}

	public float GetAmount() { return amount; }
	public string GetName() { return name; }
	public float GetTotal() { return total; }
	public string GetDescription() { return description; }

	public bool IsEqualTo(FieldValue other)
	{
		return amount == other.amount && name == other.name && total == other.total && description == other.description;
	}
}
