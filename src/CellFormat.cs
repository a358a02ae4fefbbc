/*
 * Holds the formatting and amount values for one diary cell and moves them between memory,
 * delimited text and XML. Both styleId and the float fields use a sentinel to mean "unset":
 * styleId compares against DiaryDocumentManager.MinimumWidth and every float against
 * DiaryDocumentManager.ScaleFactor. BuildDisplayText and BuildHeaderText must be given the same
 * category sequence so that values line up under their headings. WriteXml skips unset fields and
 * ReadXml fills in only the elements it finds, then derives prefix from the active document's item
 * when it is empty. UpdateAmount recomputes computedAmount from that item and an account value.
 */
using System;
using System.Collections;
using System.Xml;
using DietDiary.Data;

public sealed class CellFormat : ICloneable
{
	/// <summary>
	/// Starts at the MinimumWidth sentinel, which every method here treats as "no item selected";
	/// GetStyleDefinition and ReadXml use the value as an index into the active document's item
	/// list.
	/// </summary>
	protected int styleId = DiaryDocumentManager.MinimumWidth;
	protected string prefix;
	protected float amount = DiaryDocumentManager.ScaleFactor;
	/// <summary>
	/// Filled by UpdateAmount rather than by the caller in the normal path; it stays at the
	/// sentinel until a style and an amount are both set.
	/// </summary>
	protected float computedAmount = DiaryDocumentManager.ScaleFactor;
	protected float secondaryAmount;
	protected string secondaryUnit;
	protected float tertiaryAmount;
	protected string tertiaryUnit;
	protected float minimumAmount;
	protected float maximumAmount;
	protected string suffix;

	/// <summary>
	/// Every float begins at the ScaleFactor sentinel and both strings at empty, so a fresh
	/// instance writes only the wrapper element in WriteXml and emits empty fields in
	/// BuildDisplayText.
	/// </summary>
	public CellFormat()
	{
		prefix = string.Empty;
		amount = DiaryDocumentManager.ScaleFactor;
		computedAmount = DiaryDocumentManager.ScaleFactor;
		secondaryAmount = DiaryDocumentManager.ScaleFactor;
		secondaryUnit = Amount.Miles.GetDisplayName();
		tertiaryAmount = DiaryDocumentManager.ScaleFactor;
		tertiaryUnit = Amount.Kilograms.GetDisplayName();
		minimumAmount = DiaryDocumentManager.ScaleFactor;
		maximumAmount = DiaryDocumentManager.ScaleFactor;
		suffix = string.Empty;
	}

	/// <summary>
	/// Builds a default instance and then overwrites all eleven fields through CopyFrom. The string
	/// fields end up shared with the source, which is fine because strings are immutable.
	/// </summary>
	public object Clone()
	{
		CellFormat copy = new CellFormat();
		copy.CopyFrom(this);
		return copy;
	}

	/// <summary>
	/// Copies all eleven fields, so any new field must be added here and in IsSameAs to keep Clone
	/// and comparisons complete. Passing null throws NullReferenceException.
	/// </summary>
	public void CopyFrom(CellFormat other)
	{
		styleId = other.styleId;
		prefix = other.prefix;
		amount = other.amount;
		computedAmount = other.computedAmount;
		secondaryAmount = other.secondaryAmount;
		secondaryUnit = other.secondaryUnit;
		tertiaryAmount = other.tertiaryAmount;
		tertiaryUnit = other.tertiaryUnit;
		minimumAmount = other.minimumAmount;
		maximumAmount = other.maximumAmount;
		suffix = other.suffix;
	}

	/// <summary>
	/// Compares strings by value and floats exactly, with no tolerance. A NaN in any float field
	/// makes this return false even when an instance is compared with itself.
	/// </summary>
	public bool IsSameAs(CellFormat other)
	{
		if (other.styleId == styleId && other.prefix == prefix && other.amount == amount && other.computedAmount == computedAmount && other.secondaryAmount == secondaryAmount && other.secondaryUnit == secondaryUnit && other.tertiaryAmount == tertiaryAmount && other.tertiaryUnit == tertiaryUnit && other.minimumAmount == minimumAmount && other.maximumAmount == maximumAmount && other.suffix == suffix)
			return true;
		return false;
	}

	/// <summary>
	/// Never returns null, because a failed lookup is replaced with Serving.Empty. Callers that
	/// test the result for null will therefore never see that case.
	/// </summary>
	public Serving GetStyleDefinition()
	{
		Serving serving = DiaryDocumentManager.GetActiveDocument().GetExercises().GetItemByIndex(styleId);
		if (serving == null)
			serving = Serving.Empty;
		return serving;
	}

	public int GetStyleId()
	{
		return styleId;
	}

	public void SetStyleId(int value)
	{
		styleId = value;
	}

	public string GetPrefix()
	{
		return prefix;
	}

	public void SetPrefix(string value)
	{
		prefix = value;
	}

	public float GetAmount()
	{
		return amount;
	}

	public void SetAmount(float value)
	{
		amount = value;
	}

	public float GetComputedAmount()
	{
		return computedAmount;
	}

	public void SetComputedAmount(float value)
	{
		computedAmount = value;
	}

	public float GetSecondaryAmount()
	{
		return secondaryAmount;
	}

	public void SetSecondaryAmount(float value)
	{
		secondaryAmount = value;
	}

	public string GetSecondaryUnit()
	{
		return secondaryUnit;
	}

	public void SetSecondaryUnit(string value)
	{
		secondaryUnit = value;
	}

	public float GetTertiaryAmount()
	{
		return tertiaryAmount;
	}

	public void SetTertiaryAmount(float value)
	{
		tertiaryAmount = value;
	}

	public string GetTertiaryUnit()
	{
		return tertiaryUnit;
	}

	public void SetTertiaryUnit(string value)
	{
		tertiaryUnit = value;
	}

	public float GetMinimumAmount()
	{
		return minimumAmount;
	}

	public void SetMinimumAmount(float value)
	{
		minimumAmount = value;
	}

	public float GetMaximumAmount()
	{
		return maximumAmount;
	}

	public void SetMaximumAmount(float value)
	{
		maximumAmount = value;
	}

	public string GetSuffix()
	{
		return suffix;
	}

	public void SetSuffix(string value)
	{
		suffix = value;
	}

	/// <summary>
	/// Leaves computedAmount untouched when no style is set or amount is unset. Otherwise it passes
	/// amount and the account's Preset01 value for the date to the serving. The result is rounded
	/// with Math.Round's default to-even rule, so 152.6 gives 153 and 152.5 gives 152.
	/// </summary>
	public void UpdateAmount(Account account, DateTime date)
	{
		Serving serving;
		bool skip = styleId == DiaryDocumentManager.MinimumWidth;
		if (!skip)
		{
			serving = GetStyleDefinition();
			skip = serving == null || amount == DiaryDocumentManager.ScaleFactor;
			if (!skip)
				computedAmount = (float)Math.Round((double)serving.ComputeAmount(amount, account.GetAmount(Definition.Preset01, date)));
		}
	}

	/// <summary>
	/// Emits three leading fields (styleId, prefix wrapped in a resolved delimiter, amount), then
	/// one field per category in the order given. Unset values leave an empty field, so the column
	/// positions never shift.
	/// </summary>
	public string BuildDisplayText(string separator, IEnumerable categories)
	{
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		if (styleId != DiaryDocumentManager.MinimumWidth)
			text.Append(styleId.ToString());

		text.Append(separator);
		text.Append(Resources2.ResolveString(475925632));
		text.Append(prefix);
		text.Append(Resources2.ResolveString(475925632));

		text.Append(separator);
		// Unset amount writes nothing after the separator, producing an empty column rather than
		// dropping one.
		if (amount != DiaryDocumentManager.ScaleFactor)
			text.Append(amount.ToString());

		ConfigColumnList columns = DiaryDocumentManager.GetProfile().GetColumnList(ChangeKind.aqz);
		// The order of the categories sequence decides the column order; it must match the
		// sequence passed to BuildHeaderText. Categories not handled below contribute only a
		// separator, which is an empty column in both methods.
		foreach (FoodCategory category in categories)
		{
			text.Append(separator);
			if (category == FoodCategory.Standard)
			{
				if (computedAmount != DiaryDocumentManager.ScaleFactor)
					text.Append(computedAmount.ToString());
				continue;
			}

			if (category == FoodCategory.Metric)
			{
				// Metric always takes two columns, value and unit. When unset it writes the extra
				// separator alone so the unit column still exists.
				if (secondaryAmount != DiaryDocumentManager.ScaleFactor)
				{
					text.Append(secondaryAmount.ToString());
					text.Append(separator);
					text.Append(secondaryUnit);
				}
				else
					text.Append(separator);
				continue;
			}

			// Written whenever suffix is non-null, so an empty suffix still produces a pair of
			// delimiters around nothing.
			if (category == FoodCategory.Unknown)
			{
				if (suffix != null)
				{
					text.Append(Resources2.ResolveString(475925632));
					text.Append(suffix.ToString());
					text.Append(Resources2.ResolveString(475925632));
				}

				continue;
			}

			if (category == FoodCategory.Default)
			{
				if (minimumAmount != DiaryDocumentManager.ScaleFactor)
					text.Append(minimumAmount.ToString());

				continue;
			}

			if (category == FoodCategory.Other)
			{
				if (maximumAmount != DiaryDocumentManager.ScaleFactor)
					text.Append(maximumAmount.ToString());

				continue;
			}

			// Like Metric, Custom fills two columns, and its unset case adds only the second
			// separator.
			if (category == FoodCategory.Custom)
			{
				if (tertiaryAmount != DiaryDocumentManager.ScaleFactor)
				{
					text.Append(tertiaryAmount.ToString());
					text.Append(separator);
					text.Append(tertiaryUnit);
				}
				else
					text.Append(separator);
			}
		}

		return text.ToString();
	}

	/// <summary>
	/// Produces the heading row matching BuildDisplayText: three fixed headings, then one heading
	/// per category, or two for Metric and Custom. Each heading is wrapped in the same resolved
	/// delimiter used for prefix and suffix.
	/// </summary>
	public static string BuildHeaderText(string separator, IEnumerable categories)
	{
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		text.Append(Resources2.ResolveString(475925632));
		text.Append(Resources2.ResolveString(475944719));
		text.Append(Resources2.ResolveString(475925632));
		text.Append(separator);
		text.Append(Resources2.ResolveString(475925632));
		text.Append(Resources2.ResolveString(475944832));
		text.Append(Resources2.ResolveString(475925632));
		text.Append(separator);
		text.Append(Resources2.ResolveString(475925632));
		text.Append("Weight");
		text.Append(Resources2.ResolveString(475925632));
		ConfigColumnList columns = DiaryDocumentManager.GetProfile().GetColumnList(ChangeKind.aqz);
		// Must walk the same categories, in the same order, as the BuildDisplayText calls it
		// heads, or headings and values drift apart.
		foreach (FoodCategory category in categories)
		{
			text.Append(separator);
			if (category == FoodCategory.Standard)
			{
				text.Append(Resources2.ResolveString(475925632));
				text.Append("Calories");
				text.Append(Resources2.ResolveString(475925632));
				continue;
			}

			if (category == FoodCategory.Metric)
			{
				text.Append(Resources2.ResolveString(475925632));
				text.Append("Proteins");
				text.Append(Resources2.ResolveString(475925632));
				text.Append(separator);
				text.Append(Resources2.ResolveString(475925632));
				text.Append(Resources2.ResolveString(475926356));
				text.Append(Resources2.ResolveString(475925632));
				continue;
			}

			if (category == FoodCategory.Unknown)
			{
				text.Append(Resources2.ResolveString(475925632));
				text.Append("Tags");
				text.Append(Resources2.ResolveString(475925632));
				continue;
			}

			if (category == FoodCategory.Default)
			{
				text.Append(Resources2.ResolveString(475925632));
				text.Append(Resources2.ResolveString(475944930));
				text.Append(Resources2.ResolveString(475925632));
				continue;
			}

			if (category == FoodCategory.Other)
			{
				text.Append(Resources2.ResolveString(475925632));
				text.Append(Resources2.ResolveString(475944943));
				text.Append(Resources2.ResolveString(475925632));
				continue;
			}

			if (category == FoodCategory.Custom)
			{
				text.Append(Resources2.ResolveString(475925632));
				text.Append(Resources2.ResolveString(475944802));
				text.Append(Resources2.ResolveString(475925632));
				text.Append(separator);
				text.Append(Resources2.ResolveString(475925632));
				text.Append(Resources2.ResolveString(475926356));
				text.Append(Resources2.ResolveString(475925632));
				continue;
			}
		}
		return text.ToString();
	}

	/// <summary>
	/// Writes a child element only for fields that differ from their sentinel or empty value. Each
	/// unit is written only together with its amount, so a unit set without an amount is not saved.
	/// </summary>
	public void WriteXml(DiaryDocument document, XmlWriter writer)
	{
		writer.WriteStartElement(Resources2.ResolveString(475944885));
		if (styleId != DiaryDocumentManager.MinimumWidth)
			writer.WriteElementString("Food", styleId.ToString());
		if (prefix != string.Empty)
			writer.WriteElementString("Name", prefix);
		if (amount != DiaryDocumentManager.ScaleFactor)
			writer.WriteElementString("Weight", amount.ToString());
		if (computedAmount != DiaryDocumentManager.ScaleFactor)
			writer.WriteElementString("Calories", computedAmount.ToString());
		// Proteins and ProteinsUnit are written as a pair. ReadXml accepts them independently, so
		// a hand-edited file may carry one without the other.
		if (secondaryAmount != DiaryDocumentManager.ScaleFactor)
		{
			writer.WriteElementString("Proteins", secondaryAmount.ToString());
			writer.WriteElementString("ProteinsUnit", secondaryUnit);
		}

		if (tertiaryAmount != DiaryDocumentManager.ScaleFactor)
		{
			writer.WriteElementString("Fats", tertiaryAmount.ToString());
			writer.WriteElementString("FatsUnit", tertiaryUnit);
		}

		if (minimumAmount != DiaryDocumentManager.ScaleFactor)
			writer.WriteElementString(Resources2.ResolveString(475944930), minimumAmount.ToString());

		if (maximumAmount != DiaryDocumentManager.ScaleFactor)
			writer.WriteElementString(Resources2.ResolveString(475944943), maximumAmount.ToString());

		if (suffix != string.Empty)
			writer.WriteElementString("Tags", suffix);

		writer.WriteEndElement();
	}

	/// <summary>
	/// Expects the reader positioned on the wrapper element. It reads children until the matching
	/// end tag, and elements that are absent leave the current field values in place. Malformed
	/// numbers make int.Parse or float.Parse throw FormatException.
	/// </summary>
	public void ReadXml(DiaryDocument document, XmlReader reader)
	{
		// Remembers the wrapper name so the loop stops at its own end tag instead of consuming the
		// rest of the document.
		string elementName = reader.Name;
		while (reader.Read())
		{
			// Self-closing children carry no text and are skipped, so the field keeps its prior
			// value. Unrecognised element names fall through to the final continue and are ignored
			// as well.
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == elementName)
					break;
				continue;
			}

			string name = reader.Name;
			if (name == "Food")
			{
				styleId = int.Parse(reader.ReadString());
				continue;
			}

			if (name == "Name")
			{
				prefix = reader.ReadString();
				continue;
			}

			if (name == "Weight")
			{
				amount = float.Parse(reader.ReadString());
				continue;
			}

			if (name == "Calories")
			{
				computedAmount = float.Parse(reader.ReadString());
				continue;
			}

			if (name == "Proteins")
			{
				secondaryAmount = float.Parse(reader.ReadString());
				continue;
			}

			if (name == "ProteinsUnit")
			{
				secondaryUnit = reader.ReadString();
				continue;
			}

			if (name == "Fats")
			{
				tertiaryAmount = float.Parse(reader.ReadString());
				continue;
			}

			if (name == "FatsUnit")
			{
				tertiaryUnit = reader.ReadString();
				continue;
			}

			if (name == Resources2.ResolveString(475944930))
			{
				minimumAmount = float.Parse(reader.ReadString());
				continue;
			}

			if (name == Resources2.ResolveString(475944943))
			{
				maximumAmount = float.Parse(reader.ReadString());
				continue;
			}

			if (name != "Tags")
				continue;

			suffix = reader.ReadString();
		}

		// With no style set, an amount read as exactly 0 is turned back into the unset sentinel,
		// so WriteXml will not write it out again.
		if (styleId == DiaryDocumentManager.MinimumWidth && amount == 0f)
			amount = DiaryDocumentManager.ScaleFactor;

		// Returns early when a name was read or no style is set, so prefix is derived only for a
		// styled cell that has an empty name.
		if (!(prefix == string.Empty) || styleId == DiaryDocumentManager.MinimumWidth)
			return;

		// Looks up the item directly and tolerates null, leaving prefix empty when the index does
		// not resolve.
		Serving serving = DiaryDocumentManager.GetActiveDocument().GetExercises().GetItemByIndex(styleId);
		if (serving != null)
			prefix = serving.Label;
	}
}
