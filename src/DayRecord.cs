/*
 * Holds one day of an account: a date, activity entries, a second list of records, measurement
 * allocations keyed by definition and a note, plus totals and sums derived from them. ReadXml
 * fills the lists from the document's XML and updates the document's usage counters. It ends with
 * Recalculate, which rebuilds the totals by category and the two float sums returned by
 * GetAccruedIncome and GetAccruedExpense. WriteXml emits the elements that ReadXml reads back.
 */
using System;
using System.Globalization;
using System.Xml;

public sealed class DayRecord
{
	DateTime _createtime;
	ElementList _dl;
	ConditionList _wl;
	AllocationMap _al;
	nt _nl;
	float _amountCi;
	float _volume;
	float _massWater;
	string _notes;

	public DayRecord()
	{
		// A new day has a date of zero ticks until SetDate or ReadXml sets one. Its note starts as
		// string.Empty rather than null, so IsEmpty and WriteXml can use the note directly.
		_createtime	= new DateTime(0);
		_nl			= new nt();
		_dl			= new ElementList();
		_wl			= new ConditionList();
		_al			= new AllocationMap();
		_volume		= 0f;
		_massWater	= 0f;
		_notes		= string.Empty;
	}

	public DateTime GetDate()
	{
		return _createtime;
	}

	public void SetDate(DateTime value)
	{
		_createtime = value;
	}

	public nt GetTotals()
	{
		return _nl;
	}

	public float GetAccruedIncome()
	{
		return _volume;
	}

	public float GetAccruedExpense()
	{
		return _massWater;
	}

	public ElementList GetTransactions()
	{
		return _dl;
	}

	public ConditionList GetTransfers()
	{
		return _wl;
	}

	public AllocationMap GetBalances()
	{
		return _al;
	}

	public string GetNote()
	{
		return _notes;
	}

	public void SetNote(string value)
	{
		_notes = value;
	}

	/// <summary>
	/// Returns true when the day has no items, entries, values or note.
	/// </summary>
	public bool IsEmpty()
	{
		// A note made only of white space counts as empty.
		if (_dl.Count() == 0 && _wl.GetCount() == 0 &&
			_al.GetCount() == 0 && _notes.Trim() == string.Empty)
			return true;
		return false;
	}

	/// <summary>
	/// Must run after the lists change for the totals and sums to match them; ReadXml calls it once
	/// loading finishes. Each activity entry is added to the totals under its category.
	/// </summary>
	public void Recalculate()
	{
		_nl.Clear();
		_amountCi  = 0f;
		
		foreach (ActivityEntry d in GetTransactions())
		{
			Aggregator dm = d.GetDetails();
			_nl.Add(d.GetCategory(), dm);
			
			// An entry's Metric208 value joins _amountCi unless its Metric204, Metric205 and
			// Metric203 values all equal DiaryDocumentManager.ScaleFactor; a single differing
			// value is enough to count it.
			if (!(dm.GetValue(Metric2.Metric204) == DiaryDocumentManager.ScaleFactor &&
				  dm.GetValue(Metric2.Metric205) == DiaryDocumentManager.ScaleFactor &&
				  dm.GetValue(Metric2.Metric203) == DiaryDocumentManager.ScaleFactor))
				_amountCi += d.GetDetails().GetValue(Metric2.Metric208);
		}

		_volume    = 0f;
		_massWater = 0f;
		
		// Each record adds its computed amount and its amount to the two sums separately, leaving
		// out either value when it equals DiaryDocumentManager.ScaleFactor.
		foreach (CellFormat record in GetTransfers())
		{
			if (record.GetComputedAmount() != DiaryDocumentManager.ScaleFactor)
				_volume += record.GetComputedAmount();
			
			if (record.GetAmount() != DiaryDocumentManager.ScaleFactor)
				_massWater += record.GetAmount();
		}
	}

	#region Save

	/// <summary>
	/// The mirror of ReadXml. The date is written as yyyy-MM-dd, which the reader's parse takes
	/// whatever its long date pattern.
	/// </summary>
	public void WriteXml(DiaryDocument document, XmlWriter writer)
	{
		writer.WriteStartElement(Resources2.ResolveString(475944053));
		writer.WriteElementString(Resources2.ResolveString(475922813), _createtime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
		foreach (ActivityEntry d in GetTransactions())
			d.WriteXml(document, writer, true);
		foreach (CellFormat record in GetTransfers())
			record.WriteXml(document, writer);
		foreach (Allocation allocation in _al)
			allocation.WriteXml(document, writer);
		// The note element is left out for an empty note, so a day read back without it keeps the
		// string.Empty set by the constructor.
		if (_notes != string.Empty)
			writer.WriteElementString(Resources2.ResolveString(475944035), _notes);
		writer.WriteEndElement();
	}

	#endregion

	#region Load

	public void ReadXml(DiaryDocument document, XmlReader reader)
	{
		// The starting element's name is kept so the loop stops at its matching end tag. Elements
		// written as empty tags are skipped, so an empty date or note element leaves that field
		// unchanged.
		string name = reader.Name;

		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
			{
				string element = reader.Name;

				if (element == Resources2.ResolveString(475922813))
				{
					DateTimeFormatInfo info = new DateTimeFormatInfo();
					info.LongDatePattern = Resources2.ResolveString(475927791);
					_createtime = DateTime.Parse(reader.ReadString(), info);
				}
				else if (element == Resources2.ResolveString(475944588))
				{
					ActivityEntry d = new ActivityEntry();
					d.ReadXml(document, reader, true);
					GetTransactions().AddItem(d);
					// Each loaded entry and record also increments the document's usage count for
					// its id, so reading the same day twice counts it twice.
					document.GetUsageCounter().Increment(d.GetDayId());
				}
				else if (element == Resources2.ResolveString(475944885))
				{
					CellFormat record = new CellFormat();
					record.ReadXml(document, reader);
					GetTransfers().Add(record);
					document.GetExerciseUsage().Increment(record.GetStyleId());
				}
				else if (element == Resources2.ResolveString(475922767))
				{
					Allocation allocation = new Allocation();
					allocation.ReadXml(document, reader);
					// An allocation whose definition could not be resolved is dropped rather than
					// stored.
					if (allocation.GetDefinition() != null)
						_al.AddAllocation(allocation);
				}
				else if (element == Resources2.ResolveString(475944035))
				{
					_notes = reader.ReadString();
				}
			}
			else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == name)
				break;
		}

		Recalculate();
	}

	#endregion
}
