/*
 * Defines a fixed set of nutrient metrics as static instances of a NamedItem subclass. Each one
 * carries a key, a display name, a label, a numeric id, an Amount such as Grams or Milligrams, and
 * a weight, with all text taken from Resources2.ResolveString. Constructing an instance is the
 * only way into the two static indexes. Metrics keeps declaration order and serves lookups by
 * position, key and display name, while metricsById serves FindById. Evaluate returns a threshold
 * from an optional ThresholdLookup and otherwise falls back to DiaryDocumentManager.ScaleFactor.
 */
using System;
using System.Collections;

/// <summary>
/// A nutrient metric with a key, a display name, a label, a numeric id, a trait amount and a
/// weight. Every constructed instance registers itself in Metrics and metricsById.
/// </summary>
public sealed class Metric2 : NamedItem
{
	/// <summary>
	/// The Amount passed at construction. NutritionEditor shows its display name in the unit column
	/// and leaves that column blank when it is null.
	/// </summary>
	private Amount trait;
	private int id;
	private float weight;
	/// <summary>
	/// Null until SetFormula is called. No constructor sets it, so every instance starts with
	/// Evaluate returning ScaleFactor.
	/// </summary>
	private ThresholdLookup formula;
	private string label;
	
	/// <summary>
	/// key and displayName go to the NamedItem base, where Metrics searches them. Several instances
	/// below pass the same resource id for both, so their key and display name are the same string.
	/// </summary>
	public Metric2(string key, string displayName, string label, int id, Amount trait, float weight) : base(key, displayName)
	{
		this.label = label;
		this.trait = trait;
		this.id = id;
		this.weight = weight;
		// metricsById uses Hashtable.Add, so creating a second metric with an existing id throws.
		Metrics.Add(this);
		metricsById.Add(id, this);
	}
	/// <summary>
	/// Both lists are declared before the instance fields below. Static initializers run in text
	/// order, so they exist when the constructors call Add. Moving them below the instances would
	/// cause a null reference during type initialization.
	/// </summary>
	public static NameIndexedList Metrics = new NameIndexedList();
	/// <summary>
	/// Private, so FindById is the only way to read it. Its keys are the ids given at construction.
	/// </summary>
	private static System.Collections.Hashtable metricsById = new System.Collections.Hashtable();
	
	#region Instanzen
	/// <summary>
	/// Declaration order is the order of Metrics: GetById(0) returns Metric208 and GetById(1)
	/// returns Metric204. NutritionEditor.LoadValues also lists the nutrients in this order, so
	/// moving a line changes both index lookups and the grid. Each id must differ from all the
	/// others, since the constructor adds it to metricsById.
	/// </summary>
	public static Metric2 Metric208 = new Metric2(Resources2.ResolveString(475927991), Resources2.ResolveString(475927991), Resources2.ResolveString(475943255), 208, Amount.Kilocalories, 0);
	public static Metric2 Metric204 = new Metric2(Resources2.ResolveString(475927540), Resources2.ResolveString(475927540), Resources2.ResolveString(475927540), 204, Amount.Grams, 65);
	public static Metric2 Metric606 = new Metric2(Resources2.ResolveString(475943261), Resources2.ResolveString(475943282), Resources2.ResolveString(475943270), 606, Amount.Grams, 20);
	public static Metric2 Metric646 = new Metric2(Resources2.ResolveString(475943184), Resources2.ResolveString(475943183), Resources2.ResolveString(475943205), 646, Amount.Grams, 0);
	public static Metric2 Metric645 = new Metric2(Resources2.ResolveString(475943382), Resources2.ResolveString(475943373), Resources2.ResolveString(475943403), 645, Amount.Grams, 0);
	public static Metric2 Metric601 = new Metric2(Resources2.ResolveString(475943316), Resources2.ResolveString(475943316), Resources2.ResolveString(475943306), 601, Amount.Milligrams, 300.0f);
	public static Metric2 Metric307 = new Metric2(Resources2.ResolveString(475943350), Resources2.ResolveString(475943350), Resources2.ResolveString(475943329), 307, Amount.Milligrams, 2400.0f);
	public static Metric2 Metric306 = new Metric2(Resources2.ResolveString(475943342), Resources2.ResolveString(475943342), Resources2.ResolveString(475943006), 306, Amount.Milligrams, 3500.0f);
	public static Metric2 Metric205 = new Metric2(Resources2.ResolveString(475927509), Resources2.ResolveString(475927509), Resources2.ResolveString(475942986), 205, Amount.Grams, 300.0f);
	public static Metric2 Metric291 = new Metric2(Resources2.ResolveString(475943031), Resources2.ResolveString(475943031), Resources2.ResolveString(475943011), 291, Amount.Grams, 25.0f);
	public static Metric2 Metric269 = new Metric2(Resources2.ResolveString(475943016), Resources2.ResolveString(475943016), Resources2.ResolveString(475942939), 269, Amount.Grams, 0);
	public static Metric2 Metric203 = new Metric2(Resources2.ResolveString(475927498), Resources2.ResolveString(475927498), Resources2.ResolveString(475942912), 203, Amount.Grams, 50.0f);
	public static Metric2 Metric221 = new Metric2(Resources2.ResolveString(475927522), Resources2.ResolveString(475927522), Resources2.ResolveString(475942925), 221, Amount.Grams, 0);
	public static Metric2 Metric318 = new Metric2(Resources2.ResolveString(475942970), Resources2.ResolveString(475942955), Resources2.ResolveString(475943131), 318, Amount.InternationalUnits, 5000.0f);
	public static Metric2 Metric401 = new Metric2(Resources2.ResolveString(475943104), Resources2.ResolveString(475943153), Resources2.ResolveString(475943137), 401, Amount.Milligrams, 60.0f);
	public static Metric2 Metric301 = new Metric2(Resources2.ResolveString(475943150), Resources2.ResolveString(475943150), Resources2.ResolveString(475943064), 301, Amount.Milligrams, 1000.0f);
	public static Metric2 Metric303 = new Metric2(Resources2.ResolveString(475943045), Resources2.ResolveString(475943045), Resources2.ResolveString(475943045), 303, Amount.Milligrams, 18.0f);
	public static Metric2 Metric324 = new Metric2(Resources2.ResolveString(475943090), Resources2.ResolveString(475943075), Resources2.ResolveString(475942739), 324, Amount.Micrograms, 10.0f);
	public static Metric2 Metric394 = new Metric2(Resources2.ResolveString(475942744), Resources2.ResolveString(475942729), Resources2.ResolveString(475942777), 394, Amount.Milligrams, 20.0f);
	public static Metric2 Metric404 = new Metric2(Resources2.ResolveString(475942758), Resources2.ResolveString(475942758), Resources2.ResolveString(475942758), 404, Amount.Milligrams, 1.5f);
	public static Metric2 Metric405 = new Metric2(Resources2.ResolveString(475942672), Resources2.ResolveString(475942672), Resources2.ResolveString(475942672), 405, Amount.Milligrams, 1.7f);
	public static Metric2 Metric406 = new Metric2(Resources2.ResolveString(475942663), Resources2.ResolveString(475942663), Resources2.ResolveString(475942663), 406, Amount.Milligrams, 20.0f);
	public static Metric2 Metric415 = new Metric2(Resources2.ResolveString(475942706), Resources2.ResolveString(475942690), Resources2.ResolveString(475942865), 415, Amount.Milligrams, 2.0f);
	public static Metric2 Metric417 = new Metric2(Resources2.ResolveString(475942877), Resources2.ResolveString(475942877), Resources2.ResolveString(475942877), 417, Amount.Micrograms, 400.0f);
	public static Metric2 Metric418 = new Metric2(Resources2.ResolveString(475942856), Resources2.ResolveString(475942911), Resources2.ResolveString(475942893), 418, Amount.Micrograms, 6.0f);
	public static Metric2 Metric410 = new Metric2(Resources2.ResolveString(475942808), Resources2.ResolveString(475942834), Resources2.ResolveString(475942834), 410, Amount.Milligrams, 10.0f);
	public static Metric2 Metric305 = new Metric2(Resources2.ResolveString(475942827), Resources2.ResolveString(475942827), Resources2.ResolveString(475942827), 305, Amount.Milligrams, 1000.0f);
	public static Metric2 Metric304 = new Metric2(Resources2.ResolveString(475942490), Resources2.ResolveString(475942490), Resources2.ResolveString(475942490), 304, Amount.Milligrams, 400.0f);
	public static Metric2 Metric309 = new Metric2(Resources2.ResolveString(475942474), Resources2.ResolveString(475942474), Resources2.ResolveString(475942474), 309, Amount.Milligrams, 15.0f);
	public static Metric2 Metric317 = new Metric2(Resources2.ResolveString(475942519), Resources2.ResolveString(475942519), Resources2.ResolveString(475942519), 317, Amount.Micrograms, 70.0f);
	public static Metric2 Metric312 = new Metric2(Resources2.ResolveString(475942496), Resources2.ResolveString(475942496), Resources2.ResolveString(475942496), 312, Amount.Milligrams, 2.0f);
	public static Metric2 Metric315 = new Metric2(Resources2.ResolveString(475942419), Resources2.ResolveString(475942419), Resources2.ResolveString(475942419), 315, Amount.Milligrams, 2.0f);
	public static Metric2 Metric255 = new Metric2(Resources2.ResolveString(475942403), Resources2.ResolveString(475942403), Resources2.ResolveString(475942403), 255, Amount.Grams, 0);
	#endregion
	
	#region Eigenschaften
	public int GetId()
	{
		return id;
	}
	
	/// <summary>
	/// Only the field changes. metricsById still holds the instance under the id it was constructed
	/// with, so FindById finds it under the old id and not under the new one.
	/// </summary>
	public void SetId(int value)
	{
		id = value;
	}
	
	public string GetLabel()
	{
		return label;
	}
	
	public float GetWeight()
	{
		return weight;
	}
	
	public void SetWeight(float value)
	{
		weight = value;
	}
	
	/// <summary>
	/// Without a formula, this returns ScaleFactor, the same value BuildHtml treats as "no value".
	/// Otherwise the threshold lookup decides the result.
	/// </summary>
	public float Evaluate(MetricKind kind, int index)
	{
		if (formula == null) return DiaryDocumentManager.ScaleFactor;
		else return formula.GetThreshold(kind, index);
	}
	
	/// <summary>
	/// Null unless SetFormula has been called. Evaluate checks for that before using it.
	/// </summary>
	public ThresholdLookup GetFormula()
	{
		return formula;
	}
	
	public void SetFormula(ThresholdLookup value)
	{
		formula = value;
	}
	
	public Amount GetTrait()
	{
		return trait;
	}
	
	public void SetTrait(Amount value)
	{
		trait = value;
	}
	#endregion

	#region Indexer
	/// <summary>
	/// Hashtable's indexer returns null for an id that was never registered, so an unknown id gives
	/// null rather than an exception. The boxed int key matches by value.
	/// </summary>
	public static Metric2 FindById(int id)
	{
		return ((Metric2) (metricsById[id]));
	}
	#endregion
	#region Handler
	/// <summary>
	/// Looks up by position in Metrics, which follows the order of the declarations above, not by
	/// the numeric id. Use FindById for that.
	/// </summary>
	public static Metric2 GetById(int index)
	{
		// GetById(208) does not return Metric208. With the 33 instances declared above, it asks
		// Metrics for position 208.
		return ((Metric2) (Metrics.GetAt(index)));
	}
	
	/// <summary>
	/// Despite its name, this searches by key. GetByName searches by display name.
	/// </summary>
	public static Metric2 FindByName(string key)
	{
		return ((Metric2) (Metrics.FindByKey(key)));
	}
	
	/// <summary>
	/// Searches display names. Where a key differs from its display name (Metric606 uses different
	/// resource ids for the two), only this method finds the metric by the displayed text.
	/// </summary>
	public static Metric2 GetByName(string name)
	{
		return ((Metric2) (Metrics.FindByName(name)));
	}
	#endregion
}
