using System;
using System.Collections;
using System.Text;
using System.Xml;

/// <summary>
/// A food of the catalogue: its nutrients per serving size in the serving unit, and, for a dish,
/// its ingredients. The food twin of Serving.
/// </summary>
public sealed class FoodItem : ICloneable
{
	/// <summary>
	/// Shared markers that lists and dialogs compare against; they are never in a catalogue.
	/// </summary>
	public static FoodItem Empty = new FoodItem();
	public static FoodItem Default = new FoodItem();
	public static FoodItem NewItem = new FoodItem();
	public static FoodItem Other = new FoodItem();
	public static FoodItem None = new FoodItem();
	public static FoodItem Placeholder = new FoodItem();

	private int id;
	private string name;
	private UnitCategory category;
	private float servingSize;
	private string servingUnit;
	private string source;
	private string comments;
	private bool selected;
	private bool locked;
	private Aggregator nutrients;
	private ElementList ingredients;
	private ArrayList fieldValues;

	public FoodItem()
	{
		id = DiaryDocumentManager.MinimumWidth;
		name = string.Empty;
		category = UnitCategory.Default;
		servingSize = 100f;
		servingUnit = Amount.Grams.GetDisplayName();
		nutrients = new Aggregator();
		// A food that is not a dish has no ingredient list at all.
		ingredients = null;
		fieldValues = new ArrayList();
	}

	public int GetId() { return id; }
	public void SetId(int value) { id = value; }
	public string GetName() { return name; }
	public void SetName(string value) { name = value; }
	public UnitCategory GetCategory() { return category; }
	public void SetCategory(UnitCategory value) { category = value; }

	/// <summary>
	/// Adds value to the slot of this food's group in totals, which is indexed by UnitCategory.
	/// </summary>
	public void Distribute(ref float[] totals, float value)
	{
		totals[category.GetIndex()] += value;
	}
	public float GetServingSize() { return servingSize; }
	public void SetServingSize(float value) { servingSize = value; }
	public string GetServingUnit() { return servingUnit; }
	public void SetServingUnit(string value) { servingUnit = value; }
	public string GetSource() { return source; }
	public void SetSource(string value) { source = value; }
	public string GetComments() { return comments; }
	public void SetComments(string value) { comments = value; }
	public bool IsSelected() { return selected; }
	public void SetSelected(bool value) { selected = value; }
	public bool IsLocked() { return locked; }
	public void SetLocked(bool value) { locked = value; }
	public Aggregator GetNutrients() { return nutrients; }
	public ElementList GetIngredients() { return ingredients; }
	public void SetIngredients(ElementList value) { ingredients = value; }

	/// <summary>The food's own units: each FieldValue says how much of a known unit one of them is.</summary>
	public IList GetFieldValues() { return fieldValues; }

	/// <summary>A comment of "good" or "ok" rates the food; the lists show the rating after its name.</summary>
	public bool IsCommentGood() { return comments != null && comments.Trim().ToLower() == "good"; }
	public bool IsCommentOk() { return comments != null && comments.Trim().ToLower() == "ok"; }

	/// <summary>
	/// The units an amount of this food can be given in: servings, the serving unit and the known
	/// units of its kind, then the food's own units.
	/// </summary>
	public ArrayList GetUnits()
	{
		ArrayList units = new ArrayList();
		units.Add(Amount.Servings.GetDisplayName());
		Amount serving = Amount.FromName(servingUnit);
		if (serving == null) units.Add(servingUnit);
		else
		{
			Amount[] family = serving.GetKind() == ListKind.Vitamins ? Amount.GetVitamins() : serving.GetKind() == ListKind.Minerals ? Amount.GetMinerals() : new Amount[0];
			foreach (Amount unit in family)
				if (!units.Contains(unit.GetDisplayName())) units.Add(unit.GetDisplayName());
			if (!units.Contains(serving.GetDisplayName())) units.Add(serving.GetDisplayName());
		}
		foreach (FieldValue value in fieldValues)
			if (!units.Contains(value.GetName())) units.Add(value.GetName());
		return units;
	}

	/// <summary>Whether the two foods hold the same values, the id aside.</summary>
	public bool ContentEquals(FoodItem other)
	{
		if (name != other.name || category != other.category || servingSize != other.servingSize || servingUnit != other.servingUnit
			|| source != other.source || comments != other.comments || !nutrients.IsEqualTo(other.nutrients))
			return false;
		if ((ingredients == null) != (other.ingredients == null) || (ingredients != null && (ingredients.Count() != other.ingredients.Count() || !ingredients.SameAs(other.ingredients))))
			return false;
		if (fieldValues.Count != other.fieldValues.Count) return false;
		for (int i = 0; i < fieldValues.Count; i++)
			if (!((FieldValue)fieldValues[i]).IsEqualTo((FieldValue)other.fieldValues[i])) return false;
		return true;
	}

	/// <summary>A dish's nutrients per serving are the sum of its ingredients' nutrients.</summary>
	public void Apply(DiaryDocument document)
	{
		if (ingredients == null) return;
		nutrients.Clear();
		foreach (ActivityEntry entry in ingredients)
		{
			entry.Recalculate();
			nutrients.Add(entry.GetDetails());
		}
	}

	public object Clone()
	{
		FoodItem copy = new FoodItem();
		copy.CopyFrom(this);
		return copy;
	}

	/// <summary>
	/// The nutrients and ingredients are copied, not shared.
	/// </summary>
	public void CopyFrom(FoodItem other)
	{
		id = other.id;
		name = other.name;
		category = other.category;
		servingSize = other.servingSize;
		servingUnit = other.servingUnit;
		source = other.source;
		comments = other.comments;
		selected = other.selected;
		locked = other.locked;
		nutrients.CopyFrom(other.nutrients);
		ingredients = other.ingredients == null ? null : new ElementList();
		if (other.ingredients != null)
			foreach (ActivityEntry entry in other.ingredients)
				ingredients.AddItem((ActivityEntry)entry.Clone());
		fieldValues = new ArrayList();
		foreach (FieldValue value in other.fieldValues)
			fieldValues.Add(new FieldValue(value.GetAmount(), value.GetName(), value.GetTotal(), value.GetDescription()));
	}

	/// <summary>
	/// Puts into result the nutrients of amount of this food in unit: a number of servings, or a
	/// quantity that is turned into servings through the unit factors. A unit of another kind than
	/// the serving unit (a volume for a food weighed in grams) goes through the food's FieldValue
	/// for it; an unknown unit (null) counts as servings.
	/// </summary>
	public void CalculateNutrition(Amount unit, float amount, Aggregator result)
	{
		foreach (FieldValue value in fieldValues)
		{
			Amount other = Amount.FromName(value.GetDescription());
			if (unit != null && Amount.FromName(value.GetName()) == unit && other != null && other != unit && value.GetAmount() != 0f)
			{
				CalculateNutrition(other, amount * value.GetTotal() / value.GetAmount(), result);
				return;
			}
		}
		Amount serving = Amount.FromName(servingUnit);
		float servings = amount;
		if (unit != null && unit != Amount.Servings && serving != null)
			servings = amount * unit.ToBaseFactor() / (servingSize * serving.ToBaseFactor());
		result.Clear();
		foreach (Metric2 metric in Metric2.Metrics)
		{
			float value = nutrients.GetValue(metric);
			if (value != DiaryDocumentManager.ScaleFactor)
				result.SetValue(metric, value * servings);
		}
	}

	/// <summary>
	/// Id, name, group, serving size and unit, then one column per nutrient, as BuildHeader.
	/// </summary>
	public string ToSeparatedString(string separator)
	{
		StringBuilder text = new StringBuilder();
		if (id != DiaryDocumentManager.MinimumWidth)
			text.Append(id.ToString());
		text.Append(separator);
		text.Append("\"" + name + "\"");
		text.Append(separator);
		text.Append("\"" + category.GetDisplayName() + "\"");
		text.Append(separator);
		text.Append(servingSize.ToString());
		text.Append(separator);
		text.Append("\"" + servingUnit + "\"");
		text.Append(nutrients.BuildRowText(separator, Metric2.Metrics));
		return text.ToString();
	}

	public static string BuildHeader(string separator)
	{
		StringBuilder text = new StringBuilder();
		text.Append("\"Id\"" + separator + "\"name\"" + separator + "\"category\"" + separator + "\"size\"" + separator + "\"unit\"");
		text.Append(Aggregator.BuildHeaderText(separator, Metric2.Metrics));
		return text.ToString();
	}

	public void WriteXml(DiaryDocument document, XmlWriter writer)
	{
		writer.WriteStartElement("Food");
		writer.WriteElementString("id", id.ToString());
		writer.WriteElementString("name", name);
		writer.WriteElementString("category", category.GetDisplayName());
		writer.WriteElementString("size", servingSize.ToString());
		writer.WriteElementString("unit", servingUnit);
		if (source != null) writer.WriteElementString("source", source);
		if (comments != null) writer.WriteElementString("comments", comments);
		if (selected) writer.WriteElementString("selected", "1");
		if (locked) writer.WriteElementString("locked", "1");
		nutrients.WriteXml(document, writer);
		if (ingredients != null)
		{
			writer.WriteStartElement("ingredients");
			foreach (ActivityEntry entry in ingredients)
				entry.WriteXml(document, writer, false);
			writer.WriteEndElement();
		}
		foreach (FieldValue value in fieldValues)
		{
			writer.WriteStartElement("conversion");
			writer.WriteAttributeString("amount", value.GetAmount().ToString());
			writer.WriteAttributeString("name", value.GetName());
			writer.WriteAttributeString("total", value.GetTotal().ToString());
			writer.WriteAttributeString("unit", value.GetDescription());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads up to the end tag of the element the reader is on; empty elements are skipped.
	/// </summary>
	public void ReadXml(DiaryDocument document, XmlReader reader)
	{
		string elementName = reader.Name;
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element && reader.Name == "conversion")
				fieldValues.Add(new FieldValue(float.Parse(reader.GetAttribute("amount")), reader.GetAttribute("name"),
					float.Parse(reader.GetAttribute("total")), reader.GetAttribute("unit")));
			else if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
			{
				switch (reader.Name)
				{
					case "id": id = int.Parse(reader.ReadString()); break;
					case "name": name = reader.ReadString(); break;
					case "category": category = UnitCategory.FromName(reader.ReadString()); break;
					case "size": servingSize = float.Parse(reader.ReadString()); break;
					case "unit": servingUnit = Amount.NormalizeName(reader.ReadString()); break;
					case "source": source = reader.ReadString(); break;
					case "comments": comments = reader.ReadString(); break;
					case "selected": selected = reader.ReadString() == "1"; break;
					case "locked": locked = reader.ReadString() == "1"; break;
					case "ingredients": ReadIngredients(document, reader); break;
					default:
						if (reader.Name == Resources2.ResolveString(475937473))
							nutrients.ReadXml(document, reader);
						break;
				}
			}
			else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == elementName)
				break;
		}
	}

	private void ReadIngredients(DiaryDocument document, XmlReader reader)
	{
		string elementName = reader.Name;
		ingredients = new ElementList();
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement && reader.Name == Resources2.ResolveString(475944588))
			{
				ActivityEntry entry = new ActivityEntry();
				entry.ReadXml(document, reader, false);
				ingredients.AddItem(entry);
			}
			else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == elementName)
				break;
		}
	}
}
