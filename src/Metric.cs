/*
 * Describes one kind of daily figure and computes it from a day record and an account. It also
 * holds a value and a count, which GetAggregatedValue reduces according to the stat kind.
 * ComputeValue returns -1 when a day has no usable data and 0 for a kind it does not handle.
 * GetSerializedKey and the string constructor form a round trip over the same separator, and the
 * subject is written through GetShortName only for the kinds that have one. CreateAllMetrics
 * builds the full list of metrics, each with StatKind.Default.
 */
using System;
using System.Collections;

/// <summary>
/// A per-day value described by a source kind, an optional subject, a unit and a statistic kind. It
/// is stored as four keys joined by one separator.
/// </summary>
public sealed class Metric {

	private		DataSource	dataKind;
	private		object		subject;
	private		Amount		unit;
	private		StatKind	statKind;
	private		float		value;
	private		int			count;
	/// <summary>
	/// Becomes false only when a stored definition code no longer resolves; failed lookups for the
	/// other subject kinds leave it true.
	/// </summary>
	private		bool		valid;

	public Metric(DataSource type, object specific, Amount unit, StatKind target) {
		dataKind = type;
		subject = specific;
		this.unit = unit;
		statKind = target;
		valid = true;
	}

	/// <summary>
	/// Expects kind, subject, unit and stat joined as GetSerializedKey writes them. Fewer than four parts
	/// throw IndexOutOfRangeException. The subject is read only for the kinds that have one.
	/// </summary>
	public Metric(string strInger) {
	
	string[] strArr = strInger.Split(new string[] { Resources2.ResolveString(475946129) }, StringSplitOptions.None);

		valid = true;
		dataKind = DataSource.FindByName(strArr[0]);
		// For kinds other than these three, the second part is ignored and subject stays null,
		// which matches the empty short name written for them.
		if ((dataKind == DataSource.FieldKindOne) || (dataKind == DataSource.FieldKindTen))
			subject = Metric2.FindByName(strArr[1]);
		else if (dataKind == DataSource.FieldKindFour) {
			subject = Definition.FindByCode(strArr[1]);
			if (subject == null)
				valid = false;
		}

		unit = Amount.FromName(strArr[2]);
		statKind = StatKind.Find(strArr[3]);
	}

	public bool IsValid() {
		return valid;
	}

	public DataSource GetKind() {
		return dataKind;
	}

	public object GetTarget() {
		return subject;
	}

	public float GetValue() {
		return value;
	}

	public void SetValue(float i) {
		value = i;
	}

	public int GetCount() {
		return count;
	}

	public void SetCount(int i) {
		count = i;
	}

	public string GetLabel() {

		// Kinds with a subject take their label from it, and kind Ten puts a resource prefix
		// before the subject's display name. A kind not listed here yields an empty string.
		if ( (dataKind == DataSource.FieldKindOne) )
			return ((Metric2)subject).GetDisplayName();
		else if ( (dataKind == DataSource.FieldKindTwo) )
			return Resources2.ResolveString(475927922);
		else if ( (dataKind == DataSource.FieldKindThree) )
			return Resources2.ResolveString(475927922);
		else if ( (dataKind == DataSource.FieldKindFour) )
			return ((Definition)subject).GetDisplayName();
		else if ( (dataKind == DataSource.FieldKindFive) )
			return Resources2.ResolveString(475945626);
		else if ( (dataKind == DataSource.FieldKindSix) )
			return Resources2.ResolveString(475927540);
		else if ( (dataKind == DataSource.FieldKindSeven) )
			return Resources2.ResolveString(475927509);
		else if ( (dataKind == DataSource.FieldKindEight) )
			return Resources2.ResolveString(475927498);
		else if ( (dataKind == DataSource.FieldKindNine) )
			return Resources2.ResolveString(475927522);
		else if ( (dataKind == DataSource.FieldKindTen) )
			return Resources2.ResolveString(475945615) + ((Metric2)subject).GetDisplayName();
		return string.Empty;
	}

	public string GetTooltip() {

		// Follows the same branches as GetLabel; for kind Four, a separator string and the unit's
		// display name are appended to the definition's alternate name.
		if ( (dataKind == DataSource.FieldKindOne) )
			return ((Metric2)subject).GetLabel();
		else if ( (dataKind == DataSource.FieldKindTwo) ) 
			return Resources2.ResolveString(475945659);
		else if ( (dataKind == DataSource.FieldKindThree) ) 
			return Resources2.ResolveString(475945636);
		else if ( (dataKind == DataSource.FieldKindFour) ) 
			return ((Definition)subject).GetAltName() + Resources2.ResolveString(475928527) + unit.GetDisplayName();
		else if ( (dataKind == DataSource.FieldKindFive) ) 
			return Resources2.ResolveString(475945301);
		else if ( (dataKind == DataSource.FieldKindSix) ) 
			return Resources2.ResolveString(475945287);
		else if ( (dataKind == DataSource.FieldKindSeven) ) 
			return Resources2.ResolveString(475945292);
		else if ( (dataKind == DataSource.FieldKindEight) ) 
			return Resources2.ResolveString(475945336);
		else if ( (dataKind == DataSource.FieldKindNine) ) 
			return Resources2.ResolveString(475945316);
		else if ( (dataKind == DataSource.FieldKindTen) ) 
			return Resources2.ResolveString(475945615) + ((Metric2)subject).GetLabel();
		return string.Empty;
	}

	public string GetShortName() {

		if ( (dataKind == DataSource.FieldKindOne) )
			return ((Metric2)subject).GetKey();
		else if ( (dataKind == DataSource.FieldKindFour) )
			return ((Definition)subject).GetKey();
		else if ( (dataKind == DataSource.FieldKindTen) )
			return ((Metric2)subject).GetKey();
		
		return string.Empty;
	}

	public Amount GetUnit() {
		return unit;
	}

	public StatKind GetAggregate() {
		return statKind;
	}

	public float ComputeValue(Account planie, DayRecord info) {

		if ( (dataKind == DataSource.FieldKindOne) ) {
			Aggregator m = info.GetTotals().GetTotal();
			// A total equal to DiaryDocumentManager.ScaleFactor is treated as no value and yields
			// -1. The same check on Metric208 guards kinds Five to Ten.
			if (m.GetValue(((Metric2)subject)) == DiaryDocumentManager.ScaleFactor)
				return -1;
			else
				return m.GetValue(((Metric2)subject));
		}	else if (dataKind == DataSource.FieldKindTwo) {
			// Exercise energy and amount are reported only when the day has exercise lines and
			// the amount is non-zero.
			if ( (info.GetTransfers().GetCount() == 0) || (info.GetAccruedIncome() == 0) )
				return -1;
			else
				return info.GetAccruedIncome();
		}	else if (dataKind == DataSource.FieldKindThree) {
			if ( (info.GetTransfers().GetCount() == 0) || (info.GetAccruedExpense() == 0) )
				return -1;
			else
				return info.GetAccruedExpense();
		}	else if (dataKind == DataSource.FieldKindFour) {
			if ( (subject == null) || (info.GetBalances().GetAllocation((Definition)subject) == null) )
				return -1;
			else {
				Allocation ls = info.GetBalances().GetAllocation((Definition)subject);
				// Converts from the allocation's own unit to this metric's unit through base
				// factors. For example, a value of 2 in a unit with factor 1000, shown in a unit
				// with factor 1, gives 2000.
				return (float)(ls.GetValue() * Amount.FromName(ls.GetUnitName()).ToBaseFactor() / unit.ToBaseFactor());
			}
		}	else if (dataKind == DataSource.FieldKindFive) {
			Aggregator m = info.GetTotals().GetTotal();
			if (m.GetValue(Metric2.Metric208) == DiaryDocumentManager.ScaleFactor)
				return -1;
			else {
				// Integer sum of the rounded plan amount x, the income y, the negated duration z
				// and the negated Metric208 total w. With x=2000, y=300, z=-100 and w=-1800 the
				// result is 400.
				int w = -(int)Math.Round(m.GetValue(Metric2.Metric208));
				int x = (int)Math.Round(planie.GetAmount(Definition.Preset02, info.GetDate()));
				int y = (int)Math.Round(info.GetAccruedIncome());
				int z = -planie.ComputeDuration();
				// A zero plan amount x returns -1 instead of the sum.
				if (x!=0)
					return x+y+z+w;
				else
					return -1;
			}
		}	else if (dataKind == DataSource.FieldKindSix) {
			Aggregator m = info.GetTotals().GetTotal();
			if (m.GetValue(Metric2.Metric208) == DiaryDocumentManager.ScaleFactor)
				return -1;
			else {
				// Kinds Six to Nine each return one share from the same NutrientSummary.
				NutrientSummary summary = m.GetSummary();
				return summary.GetPrimaryShare();
			}
		}	else if (dataKind == DataSource.FieldKindSeven) {
			Aggregator m = info.GetTotals().GetTotal();
			if (m.GetValue(Metric2.Metric208) == DiaryDocumentManager.ScaleFactor)
				return -1;
			else {
				NutrientSummary summary = m.GetSummary();
				return summary.GetSecondaryShare();
			}
		}	else if (dataKind == DataSource.FieldKindEight) {
			Aggregator m = info.GetTotals().GetTotal();
			if (m.GetValue(Metric2.Metric208) == DiaryDocumentManager.ScaleFactor)
				return -1;
			else {
				NutrientSummary summary = m.GetSummary();
				return summary.GetTertiaryShare();
			}
		}	else if (dataKind == DataSource.FieldKindNine) {
			Aggregator m = info.GetTotals().GetTotal();
			if (m.GetValue(Metric2.Metric208) == DiaryDocumentManager.ScaleFactor)
				return -1;
			else {
				NutrientSummary summary = m.GetSummary();
				return summary.GetOtherShare();
			}
		}	else if (dataKind == DataSource.FieldKindTen) {
			Aggregator m = info.GetTotals().GetTotal();
			Metric2 nutrient = (Metric2)subject;
			if (m.GetValue(Metric2.Metric208) == DiaryDocumentManager.ScaleFactor)
				return -1;
			else {
				// Returns the day's total as a percentage of the account's amount for that
				// nutrient, so a total of 30 against 60 gives 50. An amount of -1 yields -1.
				float rda = planie.GetAmountFor(nutrient);
				if (rda == -1)
					return -1;
				else
					return (m.GetValue(nutrient) * 100 / rda);
			}
		}
		// Kinds not handled above return 0, not the -1 no-data marker.
		return 0;
	}

	public float GetAggregatedValue() {

		// Total returns the stored value and Average divides it by count, so 900 over 3 gives 300.
		// Any other kind, including Default, gives 0.
		if (statKind == StatKind.Total)
			return value;
		else if (statKind == StatKind.Average)
			return (value / count);
		else
			return 0;
	}

	public override string ToString() {
		// A suffix is appended only for Average or Total; Default adds nothing.
		string text = GetLabel() + Resources2.ResolveString(475923631) + unit.GetDisplayName() + Resources2.ResolveString(475926759);
		if (statKind == StatKind.Average)
			text += Resources2.ResolveString(475945232);
		else if (statKind == StatKind.Total)
			text += Resources2.ResolveString(475945217);
		return text;
	}

	public string GetDetailedLabel() {
		string received = GetTooltip();
		// Only Average adds a suffix here; Total and Default return the tooltip unchanged.
		if (statKind == StatKind.Average)
			received += Resources2.ResolveString(475945228);
		return received;
	}

	public string GetSerializedKey() {
		// Uses the same separator that the string constructor splits on, so the parts must not
		// contain it if the key is to read back into the same four fields.
		return dataKind.GetKey() + Resources2.ResolveString(475946129) + GetShortName() + Resources2.ResolveString(475946129) + GetUnit().GetKey() + Resources2.ResolveString(475946129) + statKind.GetKey();
	}

	public static ArrayList CreateAllMetrics() {

	ArrayList al = new ArrayList();
	
		// The list is built in this order: kind Five first; then, for each Metric2, a kind One
		// plus a kind Ten when it has a formula; then Six to Nine, Two and Three; and finally one
		// kind Four per definition and tag.
		Metric pre_total = new Metric(DataSource.FieldKindFive, null, Amount.Kilocalories, StatKind.Default);
		al.Add(pre_total);

		foreach (Metric2 ls in Metric2.Metrics) {
			Metric tt = new Metric(DataSource.FieldKindOne, ls, ls.GetTrait(), StatKind.Default);
			al.Add(tt);
			if (ls.GetFormula() != null) {
				Metric percentage = new Metric(DataSource.FieldKindTen, ls, Amount.Percent, StatKind.Default);
				al.Add(percentage);
			}
		}
		
		Metric total = new Metric(DataSource.FieldKindSix, null, Amount.Percent, StatKind.Default);
		al.Add(total);
		
		Metric total2 = new Metric(DataSource.FieldKindSeven, null, Amount.Percent, StatKind.Default);
		al.Add(total2);
		
		Metric total3 = new Metric(DataSource.FieldKindEight, null, Amount.Percent, StatKind.Default);
		al.Add(total3);
		
		Metric total4 = new Metric(DataSource.FieldKindNine, null, Amount.Percent, StatKind.Default);
		al.Add(total4);
		
		pre_total = new Metric(DataSource.FieldKindTwo, null, Amount.Kilocalories, StatKind.Default);
		al.Add(pre_total);
		
		pre_total = new Metric(DataSource.FieldKindThree, null, Amount.Minutes, StatKind.Default);
		al.Add(pre_total);
		
		foreach (Definition lt in Definition.Registry) {
			foreach (Amount a in lt.GetTags()) {
				Metric b = new Metric(DataSource.FieldKindFour, lt, a, StatKind.Default);
				al.Add(b);
			}
		}

		return al;
	}


}
