using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Xml;
using DietDiary.Data;

/// <summary>
/// The user's settings that outlive a diary: window and bar layout, recent files, formats, fonts,
/// colours and grid columns. Each value is kept under its ChangeKind; a key that holds no value
/// gives the key's default. DiaryDocumentManager reads the profile at start and writes it with
/// WriteXml.
/// </summary>
public sealed class DiaryProfile
{
	private static ChangeKind[] seriesColors = new ChangeKind[] { ChangeKind.Actual, ChangeKind.Planned, ChangeKind.apy, ChangeKind.apz, ChangeKind.aqa, ChangeKind.aqb, ChangeKind.aqc, ChangeKind.aqd };

	private Hashtable values = new Hashtable();

	public object GetValue(ChangeKind kind)
	{
		object value = values[kind.Name()];
		if (value == null && kind.ValueType() == typeof(object))
		{
			// A column list is built on first use, so its widths can be changed and kept.
			value = CreateColumnList(kind);
			values[kind.Name()] = value;
		}
		return value != null ? value : kind.DefaultValue();
	}

	public void SetValue(ChangeKind kind, object value)
	{
		values[kind.Name()] = value;
	}

	public bool GetBool(ChangeKind kind)
	{
		return (bool)GetValue(kind);
	}

	public int GetInt(ChangeKind kind)
	{
		return (int)GetValue(kind);
	}

	public string GetString(ChangeKind kind)
	{
		return (string)GetValue(kind);
	}

	public string[] GetStrings(ChangeKind kind)
	{
		return (string[])GetValue(kind);
	}

	public Color GetColor(ChangeKind kind)
	{
		return (Color)GetValue(kind);
	}

	/// <summary>
	/// The colours that charts give their series in turn.
	/// </summary>
	public Color[] GetColors()
	{
		Color[] colors = new Color[seriesColors.Length];
		for (int i = 0; i < colors.Length; i++)
			colors[i] = GetColor(seriesColors[i]);
		return colors;
	}

	public Font GetFont(ChangeKind kind)
	{
		return (Font)GetValue(kind);
	}

	public Rectangle GetRectangle(ChangeKind kind)
	{
		return (Rectangle)GetValue(kind);
	}

	public ConfigColumnList GetColumnList(ChangeKind kind)
	{
		return (ConfigColumnList)GetValue(kind);
	}

	/// <summary>
	/// The default columns of a grid: its leading columns, then one per measure category (the
	/// exercise grids) or per nutrient (the food grids), in registry order.
	/// </summary>
	private static ConfigColumnList CreateColumnList(ChangeKind kind)
	{
		ConfigColumnList columns = new ConfigColumnList();
		columns.SetWidth("Name", 160);
		columns.SetWidth("Amount", 60);
		if (kind == ChangeKind.Exercise || kind == ChangeKind.ExerciseColumns || kind == ChangeKind.aqz || kind == ChangeKind.WaterColumns)
		{
			foreach (NamedItem category in FoodCategory.Registry)
				columns.SetWidth(category.GetKey(), 60);
		}
		else if (kind == ChangeKind.MeasurementColumns)
		{
			columns.SetWidth("Unit", 60);
			columns.SetWidth("Change", 60);
			columns.SetWidth("Note", 100);
		}
		else
		{
			columns.SetWidth("Unit", 60);
			foreach (NamedItem metric in Metric2.Metrics)
				columns.SetWidth(metric.GetKey(), 60);
		}
		return columns;
	}

	/// <summary>
	/// Writes every value that was set as a Setting element with its name and type.
	/// </summary>
	public void WriteXml(XmlWriter writer)
	{
		writer.WriteStartElement("Profile");
		foreach (DictionaryEntry entry in values)
		{
			object value = entry.Value;
			writer.WriteStartElement("Setting");
			writer.WriteAttributeString("name", (string)entry.Key);
			writer.WriteAttributeString("type", value is ConfigColumnList ? "Columns" : value.GetType().Name);
			if (value is string[])
			{
				foreach (string text in (string[])value)
					writer.WriteElementString("Item", text);
			}
			else if (value is ConfigColumnList)
			{
				ConfigColumnList columns = (ConfigColumnList)value;
				for (int i = 0; i < columns.Count; i++)
				{
					writer.WriteStartElement("Column");
					writer.WriteAttributeString("id", columns.GetId(i));
					writer.WriteAttributeString("width", columns.GetWidth(i).ToString(CultureInfo.InvariantCulture));
					writer.WriteEndElement();
				}
			}
			else if (value is Color)
				writer.WriteString(((Color)value).ToArgb().ToString(CultureInfo.InvariantCulture));
			else if (value is Font)
			{
				Font font = (Font)value;
				writer.WriteString(string.Format(CultureInfo.InvariantCulture, "{0};{1};{2}", font.Name, font.SizeInPoints, (int)font.Style));
			}
			else if (value is Rectangle)
			{
				Rectangle r = (Rectangle)value;
				writer.WriteString(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", r.X, r.Y, r.Width, r.Height));
			}
			else
				writer.WriteString(Convert.ToString(value, CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads the Profile element that WriteXml wrote; a setting of an unknown type is skipped.
	/// </summary>
	public void ReadXml(XmlReader reader)
	{
		XmlDocument document = new XmlDocument();
		document.Load(reader);
		foreach (XmlElement setting in document.DocumentElement.SelectNodes("Setting"))
		{
			string text = setting.InnerText;
			object value = null;
			switch (setting.GetAttribute("type"))
			{
				case "Boolean": value = bool.Parse(text); break;
				case "Int32": value = int.Parse(text, CultureInfo.InvariantCulture); break;
				case "String": value = text; break;
				case "String[]":
					XmlNodeList items = setting.SelectNodes("Item");
					string[] strings = new string[items.Count];
					for (int i = 0; i < strings.Length; i++)
						strings[i] = items[i].InnerText;
					value = strings;
					break;
				case "Color": value = Color.FromArgb(int.Parse(text, CultureInfo.InvariantCulture)); break;
				case "Font":
					string[] font = text.Split(';');
					value = new Font(font[0], float.Parse(font[1], CultureInfo.InvariantCulture), (FontStyle)int.Parse(font[2], CultureInfo.InvariantCulture));
					break;
				case "Rectangle":
					string[] r = text.Split(',');
					value = new Rectangle(int.Parse(r[0]), int.Parse(r[1]), int.Parse(r[2]), int.Parse(r[3]));
					break;
				case "Columns":
					ConfigColumnList columns = new ConfigColumnList();
					foreach (XmlElement column in setting.SelectNodes("Column"))
						columns.SetWidth(column.GetAttribute("id"), int.Parse(column.GetAttribute("width"), CultureInfo.InvariantCulture));
					value = columns;
					break;
			}
			if (value != null) values[setting.GetAttribute("name")] = value;
		}
	}
}
