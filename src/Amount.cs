using System;

/// <summary>
/// A unit of measure with its factor to the base unit of its kind: grams for mass, centimetres for
/// length, millilitres for volume; the other units are their own base. Units are found by key or
/// by display name.
/// </summary>
public sealed class Amount : NamedItem
{
	private float factor;

	public Amount(string key, string displayName, float factor) : base(key, displayName)
	{
		this.factor = factor;
		Registry.Add(this);
	}

	/// <summary>The group of a food's unit conversion that is no known unit; it is not registered.</summary>
	private Amount(string key) : base(key, key)
	{
		this.factor = 1f;
	}

	/// <summary>
	/// Declared before the instances, whose constructors add themselves to it.
	/// </summary>
	public static NameIndexedList Registry = new NameIndexedList();

	public static Amount Kilocalories = new Amount("kcal", "kcal", 1f);
	public static Amount Grams = new Amount("g", "g", 1f);
	public static Amount Milligrams = new Amount("mg", "mg", 0.001f);
	public static Amount Micrograms = new Amount("mcg", "mcg", 0.000001f);
	public static Amount InternationalUnits = new Amount("IU", "IU", 1f);
	public static Amount Kilograms = new Amount("kg", "kg", 1000f);
	public static Amount Pounds = new Amount("lb", "lb", 453.59237f);
	public static Amount Ounces = new Amount("oz", "oz", 28.349523f);
	public static Amount Centimeters = new Amount("cm", "cm", 1f);
	public static Amount Inches = new Amount("in", "in", 2.54f);
	public static Amount Kilometers = new Amount("km", "km", 1f);
	public static Amount Miles = new Amount("mi", "mi", 1.609344f);
	public static Amount Milliliters = new Amount("ml", "ml", 1f);
	public static Amount Cups = new Amount("cup", "cup", 236.5882f);
	public static Amount Servings = new Amount("serving", "serving", 1f);
	public static Amount Minutes = new Amount("min", "min", 1f);
	public static Amount Time = new Amount("h", "h", 60f);
	public static Amount Percent = new Amount("%", "%", 1f);
	public static Amount MillimetersOfMercury = new Amount("mmHg", "mmHg", 1f);
	public static Amount None = new Amount("", "", 1f);

	/// <summary>
	/// The factor that turns a quantity in this unit into the base unit of its kind.
	/// </summary>
	public float ToBaseFactor()
	{
		return factor;
	}

	/// <summary>
	/// Looks the unit up by its key, then by its display name; null when neither matches.
	/// </summary>
	public static Amount FromName(string name)
	{
		Amount unit = (Amount)Registry.FindByKey(name);
		if (unit == null)
			unit = (Amount)Registry.FindByName(name);
		return unit;
	}

	/// <summary>
	/// Like FromName, but a name that is no unit is an error.
	/// </summary>
	public static Amount Parse(string name)
	{
		Amount unit = FromName(name);
		if (unit == null)
			throw new FormatException(name);
		return unit;
	}

	public static bool IsValidUnit(string name)
	{
		return FromName(name) != null;
	}

	/// <summary>
	/// Gives the display name of the unit written as name, or name itself for an unknown unit.
	/// </summary>
	public static string NormalizeName(string name)
	{
		Amount unit = FromName(name.Trim());
		if (unit == null)
			return name;
		return unit.GetDisplayName();
	}

	public static Amount Other = new Amount("other");

	/// <summary>The units of mass, which a food's unit conversions list as one family.</summary>
	public static Amount[] GetVitamins()
	{
		return new Amount[] { Grams, Milligrams, Micrograms, Kilograms, Ounces, Pounds };
	}

	/// <summary>The units of volume, the other family.</summary>
	public static Amount[] GetMinerals()
	{
		return new Amount[] { Milliliters, Cups };
	}

	/// <summary>The family of this unit: Vitamins for mass, Minerals for volume, None else.</summary>
	public ListKind GetKind()
	{
		if (Array.IndexOf(GetVitamins(), this) >= 0) return ListKind.Vitamins;
		if (Array.IndexOf(GetMinerals(), this) >= 0) return ListKind.Minerals;
		return ListKind.None;
	}
}

/// <summary>The families of units that a food's unit conversions go between.</summary>
public enum ListKind
{
	None, Vitamins, Minerals
}
