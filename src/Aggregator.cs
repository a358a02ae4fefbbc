using System;
using System.Collections;
using System.Text;
using System.Xml;

/// <summary>
/// Nutrient values keyed by Metric2. A nutrient that holds no value reads as ScaleFactor, the
/// "unset" marker.
/// </summary>
public sealed class Aggregator : ICloneable
{
	private Hashtable values;

	public Aggregator()
	{
		values = new Hashtable();
	}

	public float GetValue(Metric2 metric)
	{
		object value = values[metric];
		if (value == null)
			return DiaryDocumentManager.ScaleFactor;
		return (float)value;
	}

	public void SetValue(Metric2 metric, float value)
	{
		if (value == DiaryDocumentManager.ScaleFactor)
			values.Remove(metric);
		else
			values[metric] = value;
	}

	public bool IsEmpty()
	{
		return values.Count == 0;
	}

	public void Clear()
	{
		values.Clear();
	}

	/// <summary>
	/// Adds the other's set values to this one's; a value unset here takes the other's.
	/// </summary>
	public void Add(Aggregator other)
	{
		foreach (DictionaryEntry entry in other.values)
		{
			float value = GetValue((Metric2)entry.Key);
			if (value == DiaryDocumentManager.ScaleFactor)
				value = 0f;
			SetValue((Metric2)entry.Key, value + (float)entry.Value);
		}
	}

	/// <summary>Whether both hold the same values for the same nutrients.</summary>
	public bool IsEqualTo(Aggregator other)
	{
		if (values.Count != other.values.Count) return false;
		foreach (DictionaryEntry entry in values)
			if (!other.values.ContainsKey(entry.Key) || (float)other.values[entry.Key] != (float)entry.Value) return false;
		return true;
	}

	public void CopyFrom(Aggregator other)
	{
		values = (Hashtable)other.values.Clone();
	}

	public object Clone()
	{
		Aggregator copy = new Aggregator();
		copy.CopyFrom(this);
		return copy;
	}

	public NutrientSummary GetSummary()
	{
		return new NutrientSummary(this);
	}

	public void WriteXml(DiaryDocument document, XmlWriter writer)
	{
		writer.WriteStartElement(Resources2.ResolveString(475937473));
		WriteValues(writer);
		writer.WriteEndElement();
	}

	/// <summary>
	/// One element per set nutrient, holding the value, with the nutrient's id as attribute.
	/// </summary>
	public void WriteValues(XmlWriter writer)
	{
		foreach (Metric2 metric in Metric2.Metrics)
		{
			if (values[metric] == null)
				continue;
			writer.WriteStartElement("Nutrient");
			writer.WriteAttributeString("id", metric.GetId().ToString());
			writer.WriteString(GetValue(metric).ToString());
			writer.WriteEndElement();
		}
	}

	public void ReadXml(DiaryDocument document, XmlReader reader)
	{
		ReadXml(reader);
	}

	/// <summary>
	/// Reads up to the end tag of the element the reader is on; unknown nutrient ids are skipped.
	/// </summary>
	public void ReadXml(XmlReader reader)
	{
		string elementName = reader.Name;
		values.Clear();
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement && reader.Name == "Nutrient")
			{
				Metric2 metric = Metric2.FindById(int.Parse(reader.GetAttribute("id")));
				float value = float.Parse(reader.ReadString());
				if (metric != null)
					SetValue(metric, value);
			}
			else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == elementName)
				break;
		}
	}

	/// <summary>
	/// One field per Metric2 of columns, each led by the separator; unset values are empty.
	/// </summary>
	public string BuildRowText(string separator, IEnumerable columns)
	{
		StringBuilder text = new StringBuilder();
		foreach (Metric2 metric in columns)
		{
			text.Append(separator);
			if (values[metric] != null)
				text.Append(GetValue(metric).ToString());
		}
		return text.ToString();
	}

	public static string BuildHeaderText(string separator, IEnumerable columns)
	{
		StringBuilder text = new StringBuilder();
		foreach (Metric2 metric in columns)
		{
			text.Append(separator);
			text.Append(Resources2.ResolveString(475925632));
			text.Append(metric.GetDisplayName());
			text.Append(Resources2.ResolveString(475925632));
		}
		return text.ToString();
	}
}
