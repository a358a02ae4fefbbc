using System;
using System.Xml;

/// <summary>
/// One body measurement of a day: the value of a definition in a unit, stored by the unit's name.
/// </summary>
public sealed class Allocation
{
	private Definition definition;
	private float value;
	private string unitName;

	public Allocation()
	{
		definition = null;
		value = DiaryDocumentManager.ScaleFactor;
		unitName = string.Empty;
	}

	public Allocation(Definition definition, float value, string unitName)
	{
		this.definition = definition;
		this.value = value;
		this.unitName = unitName;
	}

	public Definition GetDefinition()
	{
		return definition;
	}

	public float GetValue()
	{
		return value;
	}

	public void SetValue(float newValue)
	{
		value = newValue;
	}

	public string GetUnitName()
	{
		return unitName;
	}

	public void WriteXml(DiaryDocument document, XmlWriter writer)
	{
		writer.WriteStartElement(Resources2.ResolveString(475922767));
		writer.WriteElementString(Resources2.ResolveString(475927710), definition.GetKey());
		writer.WriteElementString(Resources2.ResolveString(475944820), value.ToString());
		writer.WriteElementString(Resources2.ResolveString(475944688), unitName);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads up to the end tag of the element the reader is on. An unknown definition key leaves
	/// the definition null, and DayRecord then drops the allocation.
	/// </summary>
	public void ReadXml(DiaryDocument document, XmlReader reader)
	{
		string elementName = reader.Name;
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
			{
				if (reader.Name == Resources2.ResolveString(475927710))
					definition = Definition.FindByCode(reader.ReadString());
				else if (reader.Name == Resources2.ResolveString(475944820))
					value = float.Parse(reader.ReadString());
				else if (reader.Name == Resources2.ResolveString(475944688))
					unitName = Amount.NormalizeName(reader.ReadString());
			}
			else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == elementName)
				break;
		}
	}
}
