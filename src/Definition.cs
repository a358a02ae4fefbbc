/*
 * Keeps a process-wide registry of measurement definitions: seventeen built-in presets, all
 * flagged hidden, plus user entries that are not hidden. The static constructor seeds the
 * registry. LoadFrom and ReadXml first strip every non-hidden entry and then add new ones, while
 * WriteXml saves only the non-hidden ones. Presets therefore never reach the XML, and user entries
 * round-trip through it. AllocationMap attaches at most one Allocation to each definition and
 * renders delimited text; its header and value rows both walk the registry in the same order, two
 * fields per definition.
 */
using System;
using System.Collections;
using System.Xml;

public sealed class Definition : NamedItem
{
	/// <summary>
	/// Shared list that holds the presets and any loaded user entries; every lookup, save and text
	/// export in this file goes through it.
	/// </summary>
	public static NameIndexedList Registry;
	/// <summary>
	/// Each preset is created in the static constructor with hidden set to true, so GetVisible,
	/// WriteXml and RemoveHidden all leave it out.
	/// </summary>
	public static Definition Preset01;
	public static Definition Preset02;
	public static Definition Preset03;
	public static Definition Preset04;
	public static Definition Preset05;
	public static Definition Preset06;
	public static Definition Preset07;
	public static Definition Preset08;
	public static Definition Preset09;
	public static Definition Preset10;
	public static Definition Preset11;
	public static Definition Preset12;
	public static Definition Preset13;
	public static Definition Preset14;
	public static Definition Preset15;
	public static Definition Preset16;
	public static Definition Preset17;

	/// <summary>
	/// Rank chosen per definition; the presets use IsEqualTo or HasPropertyThatIsEqualTo, and
	/// entries read from XML always get IsEqualTo.
	/// </summary>
	private EntryTypeKind rank;
	private string altName;
	/// <summary>
	/// Allowed units; element 0 is the one written to XML and shown by ToString, so the array must
	/// not be empty.
	/// </summary>
	private Amount[] tags;
	/// <summary>
	/// True for built-in presets and false for entries read from XML, which decides whether an
	/// entry is saved and whether it survives RemoveHidden.
	/// </summary>
	private bool hidden;

	static Definition()
	{
		// The registry must exist before any preset is added to it below.
		Registry = new NameIndexedList();
		// Key, display name and alternate name come from resources; the two-unit arrays list both
		// choices for one quantity.
		Preset01 = new Definition(Resources2.ResolveString(475944802), Resources2.ResolveString(475944802), Resources2.ResolveString(475944040), new Amount[] { Amount.Pounds, Amount.Kilograms }, EntryTypeKind.HasPropertyThatIsEqualTo, true);
		Preset02 = new Definition(Resources2.ResolveString(475943958), Resources2.ResolveString(475927889), Resources2.ResolveString(475943946), new Amount[] { Amount.Kilocalories }, EntryTypeKind.IsEqualTo, true);
		Preset03 = new Definition(Resources2.ResolveString(475943988), Resources2.ResolveString(475943988), Resources2.ResolveString(475943988), new Amount[] { Amount.Inches, Amount.Centimeters }, EntryTypeKind.HasPropertyThatIsEqualTo, true);
		Preset04 = new Definition(Resources2.ResolveString(475943969), Resources2.ResolveString(475943969), Resources2.ResolveString(475943969), new Amount[] { Amount.Inches, Amount.Centimeters }, EntryTypeKind.HasPropertyThatIsEqualTo, true);
		Preset05 = new Definition(Resources2.ResolveString(475943981), Resources2.ResolveString(475943981), Resources2.ResolveString(475943981), new Amount[] { Amount.Inches, Amount.Centimeters }, EntryTypeKind.HasPropertyThatIsEqualTo, true);
		Preset06 = new Definition(Resources2.ResolveString(475944153), Resources2.ResolveString(475944135), Resources2.ResolveString(475944135), new Amount[] { Amount.Inches, Amount.Centimeters }, EntryTypeKind.HasPropertyThatIsEqualTo, true);
		Preset07 = new Definition(Resources2.ResolveString(475944140), Resources2.ResolveString(475944163), Resources2.ResolveString(475944087), new Amount[] { Amount.Inches, Amount.Centimeters }, EntryTypeKind.HasPropertyThatIsEqualTo, true);
		Preset08 = new Definition(Resources2.ResolveString(475944071), Resources2.ResolveString(475944117), Resources2.ResolveString(475944104), new Amount[] { Amount.Inches, Amount.Centimeters }, EntryTypeKind.HasPropertyThatIsEqualTo, true);
		Preset09 = new Definition(Resources2.ResolveString(475943768), Resources2.ResolveString(475943758), Resources2.ResolveString(475943777), new Amount[] { Amount.Inches, Amount.Centimeters }, EntryTypeKind.HasPropertyThatIsEqualTo, true);
		Preset10 = new Definition(Resources2.ResolveString(475943699), Resources2.ResolveString(475943680), Resources2.ResolveString(475943738), new Amount[] { Amount.Inches, Amount.Centimeters }, EntryTypeKind.HasPropertyThatIsEqualTo, true);
		Preset11 = new Definition(Resources2.ResolveString(475943716), Resources2.ResolveString(475943892), Resources2.ResolveString(475943881), new Amount[] { Amount.Inches, Amount.Centimeters }, EntryTypeKind.HasPropertyThatIsEqualTo, true);
		Preset12 = new Definition(Resources2.ResolveString(475943930), Resources2.ResolveString(475943913), Resources2.ResolveString(475943837), new Amount[] { Amount.Inches, Amount.Centimeters }, EntryTypeKind.HasPropertyThatIsEqualTo, true);
		Preset13 = new Definition(Resources2.ResolveString(475943822), Resources2.ResolveString(475943871), Resources2.ResolveString(475943853), new Amount[] { Amount.Inches, Amount.Centimeters }, EntryTypeKind.HasPropertyThatIsEqualTo, true);
		Preset14 = new Definition(Resources2.ResolveString(475943519), Resources2.ResolveString(475943503), Resources2.ResolveString(475943548), new Amount[] { Amount.Inches, Amount.Centimeters }, EntryTypeKind.HasPropertyThatIsEqualTo, true);
		Preset15 = new Definition(Resources2.ResolveString(475943534), Resources2.ResolveString(475943448), Resources2.ResolveString(475943433), new Amount[] { Amount.Percent }, EntryTypeKind.IsEqualTo, true);
		Preset16 = new Definition(Resources2.ResolveString(475943476), Resources2.ResolveString(475943632), Resources2.ResolveString(475943664), new Amount[] { Amount.MillimetersOfMercury }, EntryTypeKind.IsEqualTo, true);
		Preset17 = new Definition(Resources2.ResolveString(475943651), Resources2.ResolveString(475943582), Resources2.ResolveString(475943613), new Amount[] { Amount.MillimetersOfMercury }, EntryTypeKind.IsEqualTo, true);

		// Presets are added in this order, which is the order the text exports walk them when the
		// list keeps insertion order.
		Registry.Add(Preset01);
		Registry.Add(Preset02);
		Registry.Add(Preset03);
		Registry.Add(Preset04);
		Registry.Add(Preset05);
		Registry.Add(Preset06);
		Registry.Add(Preset07);
		Registry.Add(Preset08);
		Registry.Add(Preset09);
		Registry.Add(Preset10);
		Registry.Add(Preset11);
		Registry.Add(Preset12);
		Registry.Add(Preset13);
		Registry.Add(Preset14);
		Registry.Add(Preset15);
		Registry.Add(Preset16);
		Registry.Add(Preset17);
	}

	/// <summary>
	/// Stores the given array itself, so later changes to it by the caller show up in this
	/// definition.
	/// </summary>
	public Definition(string key, string displayName, string altName, Amount[] tags, EntryTypeKind rank, bool hidden) : base(key, displayName)
	{
		this.altName = altName;
		this.tags = tags;
		this.rank = rank;
		this.hidden = hidden;
	}

	public string GetAltName()
	{
		return altName;
	}
	
	public void SetAltName(string value)
	{
		this.altName = value;
	}
	
	public EntryTypeKind GetRank()
	{
		return rank;
	}
	
	public void SetRank(EntryTypeKind value)
	{
		rank = value;
	}
	
	/// <summary>
	/// Returns the stored array, not a copy.
	/// </summary>
	public Amount[] GetTags()
	{
		return tags;
	}
	
	public void SetTags(Amount[] value)
	{
		this.tags = value;
	}
	
	public bool IsHidden()
	{
		return hidden;
	}
	
	public void SetHidden(bool value)
	{
		hidden = value;
	}
	
	/// <summary>
	/// Despite its name, it removes every entry whose hidden flag is false and leaves only the
	/// hidden presets. The entries are first collected into a separate list, so the registry is not
	/// changed while it is being enumerated.
	/// </summary>
	public static void RemoveHidden()
	{
		System.Collections.ArrayList visible = GetVisible();
		foreach (Definition entry in visible)
		{
			Registry.Remove(entry);
		}
	}
	
	public static System.Collections.ArrayList GetVisible()
	{
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		foreach (Definition entry in Registry)
		{
			if (!entry.IsHidden())
			{
				result.Add(entry);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Resets the registry to the presets and then adds the given entries; each item must be a
	/// Definition, or the foreach cast throws InvalidCastException.
	/// </summary>
	public static void LoadFrom(System.Collections.ArrayList entries)
	{
		RemoveHidden();
		foreach (Definition entry in entries)
		{
			Registry.Add(entry);
		}
	}
	
	public static Definition FindByCode(string code)
	{
		// The cast holds for everything this file adds to the registry, because each Add passes a
		// Definition.
		return ((Definition) (Registry.FindByKey(code)));
	}
	
	public static Definition FindByName(string name)
	{
		return ((Definition) (Registry.FindByName(name)));
	}
	
	/// <summary>
	/// Writes one element per non-hidden entry, holding its display name and the key of its first
	/// unit. Hidden presets are skipped because the static constructor recreates them on every run.
	/// </summary>
	public static void WriteXml(DiaryDocument document, System.Xml.XmlWriter writer)
	{
		System.Collections.ArrayList visible = GetVisible();
		foreach (Definition entry in visible)
		{
			writer.WriteStartElement(Resources2.ResolveString(475922767));
			writer.WriteElementString(Resources2.ResolveString(475927710), entry.GetDisplayName());
			writer.WriteElementString(Resources2.ResolveString(475944688), entry.GetTags()[0].GetKey());
			writer.WriteEndElement();
		}
	}
	
	public static void ReadXml(DiaryDocument document, System.Xml.XmlReader reader)
	{
		// Clears earlier user entries so a second read does not add them twice.
		RemoveHidden();
		// Captures the enclosing element name so the loop stops at its matching end tag and leaves
		// the reader on that tag.
		string elementName = reader.Name;
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
			{
				if (reader.Name == Resources2.ResolveString(475922767))
				{
					ReadEntry(document, reader);
				}
			}
			else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == elementName)
			{
				return;
			}
		}
	}
	
	/// <summary>
	/// Child elements may come in any order. A missing name or unit leaves an empty string, and
	/// empty elements are skipped.
	/// </summary>
	private static void ReadEntry(DiaryDocument document, System.Xml.XmlReader reader)
	{
		string name = string.Empty;
		string unitKey = string.Empty;
		string elementName = reader.Name;
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
			{
				string current = reader.Name;
				if (current == Resources2.ResolveString(475927710))
				{
					name = reader.ReadString();
				}
				else if (current == Resources2.ResolveString(475944688))
				{
					// ReadString moves the reader past the text, so the next Read continues after
					// this child.
					unitKey = reader.ReadString();
					if (unitKey == null)
					{
						unitKey = String.Empty;
					}
				}
			}
			else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == elementName)
			{
				break;
			}
		}
		// The name serves as key, display name and alternate name. The entry is not hidden, so the
		// next WriteXml saves it again.
		Definition entry = new Definition(name, name, name, new Amount[] { Amount.FromName(unitKey) }, EntryTypeKind.IsEqualTo, false);
		Registry.Add(entry);
	}
	
	/// <summary>
	/// Scans the whole registry comparing with ==, not with a key lookup.
	/// </summary>
	public static bool ContainsEntry(Definition entry)
	{
		foreach (Definition current in Registry)
		{
			if (current == entry)
			{
				return true;
			}
		}
		return false;
	}
	
	public override string ToString()
	{
		// Uses element 0 of the tags, so a definition with an empty tag array throws
		// IndexOutOfRangeException here.
		object[] parts = new object[]{GetDisplayName(), Resources2.ResolveString(475923631), GetTags()[0], Resources2.ResolveString(475926759)};
		return string.Concat(parts);
	}
}

[System.Reflection.DefaultMember("Item")]
public sealed class AllocationMap : System.Collections.IEnumerable
{
	/// <summary>
	/// Keyed by Definition, one Allocation per key.
	/// </summary>
	private System.Collections.Hashtable allocations;
	
	public AllocationMap()
	{
		allocations = new System.Collections.Hashtable();
	}
	
	public Allocation GetAllocation(Definition definition)
	{
		// The Hashtable indexer yields null when the definition has no allocation.
		return ((Allocation) (this.allocations[definition]));
	}
	
	public void SetAllocation(Definition definition, Allocation allocation)
	{
		// Replaces any existing allocation for the definition, unlike AddAllocation.
		this.allocations[definition] = allocation;
	}
	
	public void AddAllocation(Allocation allocation)
	{
		// Hashtable.Add throws ArgumentException if this definition already has an allocation.
		this.allocations.Add(allocation.GetDefinition(), allocation);
	}
	
	public void RemoveAllocation(Definition definition)
	{
		this.allocations.Remove(definition);
	}
	
	public int GetCount()
	{
		return this.allocations.Count;
	}
	
	public void Clear()
	{
		this.allocations.Clear();
	}
	
	public System.Collections.IEnumerator GetEnumerator()
	{
		// Enumerates allocations, not definitions, in Hashtable order, which is not the registry
		// order.
		return this.allocations.Values.GetEnumerator();
	}
	
	/// <summary>
	/// Emits two fields per registry definition, each field preceded by the separator. The first
	/// field holds the display name and the second a fixed resource text, each wrapped in the same
	/// resource string.
	/// </summary>
	public static string BuildSummary(string separator)
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		foreach (Definition definition in Definition.Registry)
		{
			builder.Append(separator);
			builder.Append(Resources2.ResolveString(475925632));
			builder.Append(definition.GetDisplayName());
			builder.Append(Resources2.ResolveString(475925632));
			builder.Append(separator);
			builder.Append(Resources2.ResolveString(475925632));
			builder.Append(Resources2.ResolveString(475926356));
			builder.Append(Resources2.ResolveString(475925632));
		}
		return builder.ToString();
	}
	
	/// <summary>
	/// Matches BuildSummary field for field, so each value lines up under its heading. With
	/// separator ";" and the wrapping string written as W, an allocation of 70 with unit kg gives
	/// ";70;WkgW", and a missing allocation gives ";;".
	/// </summary>
	public string BuildDetails(string separator)
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		foreach (Definition definition in Definition.Registry)
		{
			builder.Append(separator);
			Allocation allocation = ((Allocation) (this.allocations[definition]));
			if (allocation == null)
			{
				builder.Append(separator);
			}
			else
			{
				builder.Append(allocation.GetValue().ToString());
				builder.Append(separator);
				builder.Append(Resources2.ResolveString(475925632));
				builder.Append(allocation.GetUnitName());
				builder.Append(Resources2.ResolveString(475925632));
			}
		}
		return builder.ToString();
	}
}
