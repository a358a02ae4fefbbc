/*
 * Holds a named group of activity entries, and copies, compares and stores them as XML. Clone and
 * CopyFrom clone each entry, so a copy shares no entries with its source. IsEqualTo needs the same
 * name, the same count and pairwise Equals in order. ReadXml scans from the reader's current
 * element to its matching end tag and hands the items element to ReadItemsXml.
 */
using System;
using System.Xml;

public sealed class ItemGroup : ICloneable
{
	private string _name;
	private ElementList _meals;
	
	public ItemGroup()
	{
		_meals = new ElementList();
		Reset();
	}

	public string GetLabel()
	{
		return _name;
	}
	
	public void SetLabel(string name)
	{
		_name = name;
	}
	
	public ElementList GetItems()
	{
		return _meals;
	}
	
	public object Clone()
	{
		ItemGroup clone = new ItemGroup();
		clone.CopyFrom(this);
		return clone;
	}

	public void CopyFrom(ItemGroup plan)
	{
		_name = plan._name;
		_meals.ClearItems();
		foreach (ActivityEntry meal in plan.GetItems())
		{
			_meals.AddItem((ActivityEntry)meal.Clone());
		}
	}

	public bool IsEqualTo(ItemGroup other)
	{
		if (_name == other._name && _meals.Count() == other._meals.Count())
		{
			for (int i = 0; i < _meals.Count(); i++)
			{
				ActivityEntry meal = _meals.GetItem(i);
				ActivityEntry otherMeal = other._meals.GetItem(i);
				if (!meal.Equals(otherMeal)) return false;
			}
			return true;
		}
		return false;
	}
	
	public bool IsEmpty()
	{
		return _meals.Count() == 0;
	}

	public void Reset()
	{
		_name = string.Empty;
		_meals.ClearItems();
	}
		
	public void WriteXml(DiaryDocument fileVersion, XmlWriter writer)
	{
		writer.WriteStartElement(Resources2.ResolveString(475946469));
		writer.WriteElementString(Resources2.ResolveString(475927710), _name);
		writer.WriteStartElement(Resources2.ResolveString(475923374));
		foreach (ActivityEntry meal in _meals)
		{
			meal.WriteXml(fileVersion, writer, false);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
	
	/// <summary>
	/// The reader must sit on the group's start element, whose name marks the closing tag to stop
	/// at. Fields missing from the XML keep their current values, and empty elements are skipped.
	/// </summary>
	public void ReadXml(DiaryDocument fileVersion, XmlReader reader)
	{
		string currentEntry = reader.Name;
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement && reader.Name == Resources2.ResolveString(475927710))
			{
				_name = reader.ReadString();
			}
			if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement && reader.Name == Resources2.ResolveString(475923374))
			{
				this.ReadItemsXml(reader, fileVersion);
			}
			if (reader.NodeType == XmlNodeType.EndElement && reader.Name == currentEntry)
			{
				break;
			}
		}
	}

	public void ReadItemsXml(XmlReader reader, DiaryDocument fileVersion)
	{
		string currentEntry = reader.Name;
		// A fresh list replaces the old one, so a list obtained earlier through GetItems no longer
		// reflects this group.
		_meals = new ElementList();
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement && reader.Name == Resources2.ResolveString(475944588))
			{
				ActivityEntry meal = new ActivityEntry();
				meal.ReadXml(fileVersion, reader, false);
				_meals.AddItem(meal);
			}
			if (reader.NodeType == XmlNodeType.EndElement && reader.Name == currentEntry)
			{
				break;
			}
		}
	}
}
