/*
 * A serving record holding an id, a label, three numbers, a unit name, two optional strings and
 * two flags. It copies itself field by field for Clone and writes and reads itself as an XML
 * element. It also exports itself as a separator-joined row whose column titles come from
 * BuildHeader. ComputeAmount scales an amount by a ratio of weights and by the unit's base factor,
 * and falls back to 150 pounds' worth when a divisor would be zero.
 */
using System;
using System.Windows.Forms;
using System.Xml;

public sealed partial class Serving : ICloneable {

	public static Serving Empty;
	public static Serving Default;
	public static Serving Unspecified;

	/// <summary>
	/// Default and Unspecified differ from Empty only by their labels.
	/// </summary>
	static Serving() {
		Empty = new Serving();
		Default = new Serving();
		Unspecified = new Serving();

		Default.Label = "serving";
		Unspecified.Label = "serving 100";
		
	}

	public Serving() {
		// MinimumWidth serves as the no-id value, which ToSeparatedString leaves blank.
		m_id = DiaryDocumentManager.MinimumWidth;
		m_name = string.Empty;
		m_portion_amount = 0;
		m_source_portion_amount = 0;
		m_servings_per_container = 150;
		m_serving_conversion = Amount.Pounds.GetDisplayName();
		m_serving_conversion_factor = null;
		m_form_conversion_factor = null;
		m_is_registered = false;
		m_is_dirty_bit = false;
	}

	public object Clone() {
		Serving portioned_food_component = new Serving();
		// CopyFrom assigns all ten fields, so the clone equals its source under IsEqualTo.
		portioned_food_component.CopyFrom(this);
		return portioned_food_component;
	}

	int m_id;
	string m_name;
	float m_portion_amount;
	float m_source_portion_amount;
	float m_servings_per_container;
	string m_serving_conversion;
	string m_serving_conversion_factor;
	string m_form_conversion_factor;
	bool m_is_registered;
	bool m_is_dirty_bit;

	public int Quantity {
		get {
			return m_id;
		}
		set {
			m_id = value;
		}
	}

	public string Label {
		get {
			return m_name;
		}
		set {
			m_name = value;
		}
	}

	public float Weight {
		get {
			return m_portion_amount;
		}
		set {
			m_portion_amount = value;
		}
	}

	public float BaseWeight {
		get {
			return m_source_portion_amount;
		}
		set {
			m_source_portion_amount = value;
		}
	}


	public float Factor {
		get {
			return m_servings_per_container;
		}
		set {
			m_servings_per_container = value;
		}
	}

	public string UnitName {
		get {
			return m_serving_conversion;
		}
		set {
			m_serving_conversion = value;
		}
	}

	public string Description {
		get {
			return m_serving_conversion_factor;
		}
		set {
			m_serving_conversion_factor = value;
		}
	}

	public string Source {
		get {
			return m_form_conversion_factor;
		}
		set {
			m_form_conversion_factor = value;
		}
	}

	public bool Selected {
		get {
			return m_is_registered;
		}
		set {
			m_is_registered = value;
		}
	}

	public bool Locked {
		get {
			return m_is_dirty_bit;
		}
		set {
			m_is_dirty_bit = value;
		}
	}

	public void CopyFrom(Serving other) {
		m_id = other.m_id;
		m_name = other.m_name;
		m_portion_amount = other.m_portion_amount;
		m_source_portion_amount = other.m_source_portion_amount;
		m_servings_per_container = other.m_servings_per_container;
		m_serving_conversion = other.m_serving_conversion;
		m_serving_conversion_factor = other.m_serving_conversion_factor;
		m_form_conversion_factor = other.m_form_conversion_factor;
		m_is_registered = other.m_is_registered;
		m_is_dirty_bit = other.m_is_dirty_bit;
	}

	/// <summary>
	/// The mirror of ReadXml: the fields it reads, under the same element names.
	/// </summary>
	public void WriteXml(DiaryDocument doc, XmlWriter writer) {
		// Numbers use the current culture's format, matching the Parse calls in ReadXml.
		// Description and Locked are not written, source is written only when set and selected
		// only when true.
		writer.WriteStartElement("Exercise");
		writer.WriteElementString("id", m_id.ToString());
		writer.WriteElementString("name", m_name);
		writer.WriteElementString("standard", m_portion_amount.ToString());
		writer.WriteElementString("base", m_source_portion_amount.ToString());
		writer.WriteElementString("factor", m_servings_per_container.ToString());
		writer.WriteElementString("unit", m_serving_conversion);
		if(m_form_conversion_factor != null)
			writer.WriteElementString("source", m_form_conversion_factor);
		if(m_is_registered)
			writer.WriteElementString("selected", "1");
		writer.WriteEndElement();
	}

	public void ReadXml(DiaryDocument doc, XmlReader reader) {
		
		// Remembers the outer element's name so the loop stops at its matching end tag; text,
		// empty elements and other nodes are skipped.
		string tag_name = reader.Name;
		while(reader.Read()) {
			if(!(reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)) {
				if(reader.NodeType == XmlNodeType.EndElement &&
					reader.Name == tag_name) {
					break;
				}
				continue;
			}

			// Unknown element names are ignored, and any field that is absent keeps its current
			// value, such as the constructor defaults on a new instance.
			switch(reader.Name) {
				case "id":
					m_id = Int32.Parse(reader.ReadString());
					break;
				case "name":
					m_name = reader.ReadString();
					break;
				case "standard":
					m_portion_amount = float.Parse(reader.ReadString());
					break;
				case "base":
					m_source_portion_amount = float.Parse(reader.ReadString());
					break;
				case "factor":
					m_servings_per_container = float.Parse(reader.ReadString());
					break;
				case "unit":
					m_serving_conversion = reader.ReadString();
					break;
				case "source":
					m_form_conversion_factor = reader.ReadString();
					break;
				case "selected":
					m_is_registered = reader.ReadString() == "1";
					break;
			}
			
		}

	}

	public float ComputeAmount(float unit_delta, float source_amount) {
		Amount cfgr = Amount.FromName(m_serving_conversion);

		// A zero product, whether from a zero Factor or a zero unit factor, falls back to 150 in
		// pounds' base units, as does a zero source_amount.
		float servings_x_unit = m_servings_per_container * cfgr.ToBaseFactor();
		if(servings_x_unit == 0)
			servings_x_unit = 150f * Amount.Pounds.ToBaseFactor();

		if(source_amount == 0)
			source_amount = 150f * Amount.Pounds.ToBaseFactor();

		// A non-positive BaseWeight returns 0 instead of dividing by zero or producing a negative
		// amount.
		if(m_source_portion_amount <= 0 || servings_x_unit == 0)
			return 0.0f;

		// Evaluated left to right: Weight 2, unit_delta 3, BaseWeight 4, source_amount 10 and
		// divisor 5 give 2*3=6, /4=1.5, *10=15, /5=3.
		return m_portion_amount * unit_delta / m_source_portion_amount * source_amount / servings_x_unit;
	}

	public bool IsEqualTo(Serving o) {
		// Compares every field except Description, using exact float equality.
		if((m_id == o.m_id &&
			m_name == o.m_name &&
			m_portion_amount == o.m_portion_amount &&
			m_source_portion_amount == o.m_source_portion_amount &&
			m_servings_per_container == o.m_servings_per_container &&
			m_serving_conversion == o.m_serving_conversion &&
			m_is_registered == o.m_is_registered &&
			m_is_dirty_bit == o.m_is_dirty_bit) &&
			m_form_conversion_factor == o.m_form_conversion_factor) {
			return true;
		}
		return false;
	}

	public override string ToString() {
		// Concatenates fixed markers with Quantity and Label.
		return string.Concat(".{PPortion Name", m_id, ".{N}", m_name);
	}

	public string ToSeparatedString(string indent) {
		System.Text.StringBuilder buf = new System.Text.StringBuilder();
	
		// Leaves the id column empty when it holds the no-id value from the constructor.
		if(m_id != DiaryDocumentManager.MinimumWidth)
			buf.Append(m_id.ToString());
		// indent is the column separator and follows every field, including the last; name and
		// unit are quoted, numbers are not.
		buf.Append(indent);

		buf.Append("\"");
		buf.Append(m_name);
		buf.Append("\"");
		buf.Append(indent);

		buf.Append(m_portion_amount.ToString());
		buf.Append(indent);

		buf.Append(m_source_portion_amount.ToString());
		buf.Append(indent);

		buf.Append(m_servings_per_container.ToString());
		buf.Append(indent);

		buf.Append("\"");
		buf.Append(m_serving_conversion.ToString());
		buf.Append("\"");
		buf.Append(indent);

		return buf.ToString();
	}

	public static string BuildHeader(string indent) {
		// Produces six quoted titles matching ToSeparatedString's columns, with no separator after
		// the last, unlike the rows.
		System.Text.StringBuilder buf = new System.Text.StringBuilder();

		buf.Append("\"");
		buf.Append("Id");
		buf.Append("\"");
		buf.Append(indent);

		buf.Append("\"");
		buf.Append("name");
		buf.Append("\"");
		buf.Append(indent);

		buf.Append("\"");
		buf.Append("Weight");
		buf.Append("\"");
		buf.Append(indent);

		buf.Append("\"");
		buf.Append("Base");
		buf.Append("\"");
		buf.Append(indent);

		buf.Append("\"");
		buf.Append("factor");
		buf.Append("\"");
		buf.Append(indent);

		buf.Append("\"");
		buf.Append("Unit");
		buf.Append("\"");

		return buf.ToString();
	}

}
