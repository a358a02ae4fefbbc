/*
 * Holds one person's profile values, a stored nutrient breakdown and the dated day records, and
 * derives due dates, expected values and breakdowns from them. Each measured value is a number
 * plus an Amount unit and is multiplied by ToBaseFactor before any arithmetic, so values in
 * different units can be combined. Date lookups go through FindEntry, which walks the day records
 * backward to the latest one holding a non-zero value; FindValue, GetAmount, GetBreakdownAt and
 * the Utils-based computations build on it. WriteXml and ReadXml persist the same fields and
 * records as one element, and AccountList keys accounts by trimmed, upper-cased name.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// Personal data with its dated records and derived values.
/// </summary>
public sealed class Account
{
    /// <summary>
    /// AccountList derives its key from this, so the name should not change while the account is in
    /// a list.
    /// </summary>
    private string name;
    private int quantity;
    /// <summary>
    /// Multiplied by Unit()'s base factor before it reaches the Utils calculations and the payment
    /// dialog.
    /// </summary>
    private float rate;
    private Amount unit;
    private ItemKind category;
    private ActivityLevel grade;
    /// <summary>
    /// Change per week in durationUnit; ComputeDueDate and ComputeValue divide it by 7 to get a
    /// change per day.
    /// </summary>
    private float duration;
    private Amount durationUnit;
    private float paid;
    private Amount paidUnit;
    private float total;
    private Amount totalUnit;
    /// <summary>
    /// Day that ComputeDueDate counts forward from and ComputeValue measures elapsed days against.
    /// </summary>
    private DateTime baseDate;
    /// <summary>
    /// When this is SchedulePreset.None, BuildBreakdown sets only Metric208 and leaves the other
    /// parts as they were.
    /// </summary>
    private SchedulePreset policy;
    /// <summary>
    /// Percentages: BuildBreakdown divides each by 100 and then by its own divisor, which is 9 for
    /// third, 4 for quarter and half, and 7 for weekly.
    /// </summary>
    private float thirdRate;
    private float quarterRate;
    private float halfRate;
    private float weeklyRate;
    /// <summary>
    /// Returned by GetBreakdownAt when no dated value applies; BuildBreakdown writes into this same
    /// object rather than a new one.
    /// </summary>
    private Aggregator breakdown;
    private EntryList entries;

    /// <summary>
    /// rate and the four rate fields are not assigned here and start at 0. baseDate includes the
    /// current time of day, not just the date.
    /// </summary>
    public Account()
    {
        name         = string.Empty;
        quantity     = 0;
        unit         = Amount.Inches;
        category     = ItemKind.Secondary;
        grade        = ActivityLevel.Sedentary;
        duration     = 0f;
        durationUnit = Amount.Pounds;
        paid         = 0f;
        paidUnit     = Amount.Pounds;
        total        = 0f;
        totalUnit    = Amount.Pounds;
        baseDate     = DateTime.Now;
        breakdown    = new Aggregator();
        policy       = SchedulePreset.Disabled;
        entries      = new EntryList();
    }

    public string Name()
    {
        return name;
    }

    public void Name(string newName)
    {
        name = newName;
    }

    public int Quantity()
    {
        return quantity;
    }

    public void Quantity(int newQuantity)
    {
        quantity = newQuantity;
    }

    public float Rate()
    {
        return rate;
    }

    public void Rate(float newRate)
    {
        rate = newRate;
    }

    public Amount Unit()
    {
        return unit;
    }

    public void Unit(Amount newUnit)
    {
        unit = newUnit;
    }

    public ItemKind Category()
    {
        return category;
    }

    public void Category(ItemKind newCategory)
    {
        category = newCategory;
    }

    public ActivityLevel Grade()
    {
        return grade;
    }

    public void Grade(ActivityLevel newGrade)
    {
        grade = newGrade;
    }

    public SchedulePreset Policy()
    {
        return policy;
    }

    public void Policy(SchedulePreset newPolicy)
    {
        policy = newPolicy;
    }

    public float Paid()
    {
        return paid;
    }

    public void Paid(float newPaid)
    {
        paid = newPaid;
    }

    public Amount PaidUnit()
    {
        return paidUnit;
    }

    public void PaidUnit(Amount newPaidUnit)
    {
        paidUnit = newPaidUnit;
    }

    /// <summary>
    /// Computes the date when the paid value reaches the total at the given weekly duration.
    /// </summary>
    public DateTime ComputeDueDate()
    {
        // A zero in any of the three inputs gives DateTime.MinValue, even a zero paid value.
        // Callers must treat MinValue as "no date".
        if (total != 0f && paid != 0f && duration != 0f)
        {
            double totalValue    = total * totalUnit.ToBaseFactor();
            double paidValue     = paid * paidUnit.ToBaseFactor();
            double durationValue = duration * durationUnit.ToBaseFactor();
            double difference    = totalValue - paidValue;
            // The difference is divided by the change per day, and the cast truncates toward zero.
            // Example: total 200 and paid 180 in the same unit, with duration 2 per week: 20 / (2
            // / 7) = 70 days.
            int days = (int)(difference / (durationValue / 7d));
            // Date drops the time of day, so the result is midnight of the base day plus the days.
            DateTime dueDate = baseDate.Date;
            dueDate = dueDate.AddDays(days);
            return dueDate;
        }
        else
            return DateTime.MinValue;
    }

    /// <summary>
    /// Computes the expected value at the given date in the given unit.
    /// </summary>
    public double ComputeValue(DateTime date, Amount targetUnit)
    {
        if (total != 0f && duration != 0f)
        {
            double totalValue    = total * totalUnit.ToBaseFactor();
            double durationValue = duration * durationUnit.ToBaseFactor();
            // TimeSpan.Days counts whole days only, and baseDate may carry a time of day. A date
            // before baseDate gives a negative count and a value above the total.
            int days = (date - baseDate).Days;
            // Example: total 200 with duration 2 per week, 14 days after baseDate: 200 - 2 * 14 /
            // 7 = 196 in base units, then divided by the target unit's factor.
            double value = totalValue - durationValue * days / 7d;
            return value / targetUnit.ToBaseFactor();
        }
        else
            return 0d;
    }

    public float Total()
    {
        return total;
    }

    public void Total(float newTotal)
    {
        total = newTotal;
    }

    public Amount TotalUnit()
    {
        return totalUnit;
    }

    public void TotalUnit(Amount newTotalUnit)
    {
        totalUnit = newTotalUnit;
    }

    public DateTime BaseDate()
    {
        return baseDate;
    }

    public void BaseDate(DateTime newBaseDate)
    {
        baseDate = newBaseDate;
    }

    public float Duration()
    {
        return duration;
    }

    public void Duration(float newDuration)
    {
        duration = newDuration;
    }

    public Amount DurationUnit()
    {
        return durationUnit;
    }

    public void DurationUnit(Amount newDurationUnit)
    {
        durationUnit = newDurationUnit;
    }

    public EntryList Entries()
    {
        return entries;
    }

    public float ThirdRate()
    {
        return thirdRate;
    }

    public void ThirdRate(float newThirdRate)
    {
        thirdRate = newThirdRate;
    }

    public float QuarterRate()
    {
        return quarterRate;
    }

    public void QuarterRate(float newQuarterRate)
    {
        quarterRate = newQuarterRate;
    }

    public float HalfRate()
    {
        return halfRate;
    }

    public void HalfRate(float newHalfRate)
    {
        halfRate = newHalfRate;
    }

    public float WeeklyRate()
    {
        return weeklyRate;
    }

    public void WeeklyRate(float newWeeklyRate)
    {
        weeklyRate = newWeeklyRate;
    }

    public Aggregator Breakdown()
    {
        return breakdown;
    }

    /// <summary>
    /// Gets the breakdown that is valid at the given date.
    /// </summary>
    public Aggregator GetBreakdownAt(DateTime date)
    {
        // FindEntry only returns records whose Preset02 value is non-zero, so a found allocation
        // never holds 0.
        Allocation allocation = FindValue(Definition.Preset02, date);
        if (allocation == null)
            return breakdown;

        float value = allocation.GetValue();
        // A value equal to ScaleFactor counts as unset and falls back to the stored breakdown.
        // Otherwise ComputeDuration's int is subtracted before splitting.
        if (value == DiaryDocumentManager.ScaleFactor)
            return breakdown;
        else
            return BuildBreakdown(value - ComputeDuration());
    }

    /// <summary>
    /// Splits the given value into its parts according to the rates.
    /// </summary>
    public Aggregator BuildBreakdown(float value)
    {
        // The account's own breakdown is changed in place and returned, so every holder of
        // Breakdown() sees the new values.
        Aggregator result = breakdown;

        // A zero or negative value clears all five parts.
        if (value <= 0f)
        {
            // Aggregator.SetValue removes an entry when given ScaleFactor, so these calls delete
            // the values.
            result.SetValue(Metric2.Metric208, DiaryDocumentManager.ScaleFactor);
            result.SetValue(Metric2.Metric205, DiaryDocumentManager.ScaleFactor);
            result.SetValue(Metric2.Metric203, DiaryDocumentManager.ScaleFactor);
            result.SetValue(Metric2.Metric204, DiaryDocumentManager.ScaleFactor);
            result.SetValue(Metric2.Metric221, DiaryDocumentManager.ScaleFactor);
        }
        else
        {
            result.SetValue(Metric2.Metric208, value);
            if (policy != SchedulePreset.None)
            {
                // Example: value 2000 with quarterRate 50 gives 2000 * 50 / 100 / 4 = 250. With
                // thirdRate 30 it gives 2000 * 30 / 100 / 9 = 66.67, which rounds to 67.
                float quarterPart = value * quarterRate / 100f / 4f;
                float halfPart    = value * halfRate / 100f / 4f;
                float thirdPart   = value * thirdRate / 100f / 9f;
                float weeklyPart  = value * weeklyRate / 100f / 7f;
                // Math.Round uses round-half-to-even, so 2.5 becomes 2. A part that rounds to 0
                // goes through NonZero and ends up removed.
                result.SetValue(Metric2.Metric205, NonZero((float)Math.Round(quarterPart)));
                result.SetValue(Metric2.Metric203, NonZero((float)Math.Round(halfPart)));
                result.SetValue(Metric2.Metric204, NonZero((float)Math.Round(thirdPart)));
                result.SetValue(Metric2.Metric221, NonZero((float)Math.Round(weeklyPart)));
            }
        }

        return result;
    }

    private float NonZero(float value)
    {
        // Maps 0 to the unset marker, so a zero part is removed from the Aggregator instead of
        // stored.
        if (value == 0f)
            return DiaryDocumentManager.ScaleFactor;
        else
            return value;
    }

    /// <summary>
    /// Gets the record of the given date, creating it if needed.
    /// </summary>
    public DayRecord GetOrCreateEntry(DateTime date)
    {
        // Matches the record for this date through EntryList.Find. A new record is added only when
        // none is found, so repeated calls return the same record.
        DayRecord record = Entries().Find(date);
        if (record == null)
        {
            record = new DayRecord();
            record.SetDate(date);
            Entries().Add(record);
        }
        return record;
    }

    /// <summary>
    /// Copies the profile values and the breakdown's values, but not the day records; this
    /// account's entries list stays as it was.
    /// </summary>
    public void CopyFrom(Account other)
    {
        name         = other.name;
        quantity     = other.quantity;
        rate         = other.rate;
        unit         = other.Unit();
        category     = other.category;
        grade        = other.grade;
        duration     = other.duration;
        durationUnit = other.durationUnit;
        paid         = other.paid;
        paidUnit     = other.paidUnit;
        total        = other.total;
        totalUnit    = other.totalUnit;
        baseDate     = other.baseDate;
        policy       = other.policy;
        thirdRate    = other.thirdRate;
        quarterRate  = other.quarterRate;
        halfRate     = other.halfRate;
        weeklyRate   = other.weeklyRate;
        // Aggregator.CopyFrom clones the values table, so later changes to either breakdown do not
        // affect the other.
        breakdown.CopyFrom(other.breakdown);
    }

    public Account Clone()
    {
        // The copy starts with an empty entries list, because CopyFrom does not copy records.
        Account copy = new Account();
        copy.CopyFrom(this);
        return copy;
    }

    /// <summary>
    /// Writes the person and the days, the mirror of ReadXml.
    /// </summary>
    public void WriteXml(DiaryDocument document, XmlWriter writer)
    {
        writer.WriteStartElement("Account");
        writer.WriteElementString(Resources2.ResolveString(475927710), name);
        writer.WriteElementString(Resources2.ResolveString(475942318), quantity.ToString());
        writer.WriteElementString(Resources2.ResolveString(475941972), rate.ToString());
        writer.WriteElementString(Resources2.ResolveString(475941959), unit.GetKey());
        writer.WriteElementString(Resources2.ResolveString(475942006), category.GetKey());
        writer.WriteElementString(Resources2.ResolveString(475941985), grade.GetKey());
        writer.WriteElementString(Resources2.ResolveString(475941909), duration.ToString());
        writer.WriteElementString(Resources2.ResolveString(475941899), durationUnit.GetKey());
        writer.WriteElementString(Resources2.ResolveString(475941949), paid.ToString());
        writer.WriteElementString(Resources2.ResolveString(475942098), paidUnit.GetKey());
        writer.WriteElementString(Resources2.ResolveString(475942091), total.ToString());
        writer.WriteElementString(Resources2.ResolveString(475942137), totalUnit.GetKey());
        // Written with a fixed invariant pattern so the file does not depend on the machine's date
        // settings.
        writer.WriteElementString(Resources2.ResolveString(475942035), baseDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        writer.WriteElementString(Resources2.ResolveString(475942019), policy.GetKey());
        writer.WriteElementString(Resources2.ResolveString(475942068), thirdRate.ToString());
        writer.WriteElementString(Resources2.ResolveString(475942054), quarterRate.ToString());
        writer.WriteElementString(Resources2.ResolveString(475941727), halfRate.ToString());
        writer.WriteElementString(Resources2.ResolveString(475941709), weeklyRate.ToString());
        // The breakdown's values are wrapped in their own element, which ReadXml passes to
        // Aggregator.ReadXml.
        writer.WriteStartElement(Resources2.ResolveString(475941655));
        breakdown.WriteValues(writer);
        writer.WriteEndElement();
        // Day records are written after all the profile elements, each by its own WriteXml.
        foreach (DayRecord record in entries)
            record.WriteXml(document, writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads the data from the file.
    /// </summary>
    public void ReadXml(DiaryDocument document, XmlReader xmlReader)
    {
        // Name of the element the reader is on at entry; the loop stops at its matching end tag.
        string nodeName = xmlReader.Name;
        DateTimeFormatInfo dateTimeFormat = new DateTimeFormatInfo();
        // Passed to DateTime.Parse as the format provider for the base date.
        dateTimeFormat.LongDatePattern = Resources2.ResolveString(475927791);

        while (xmlReader.Read())
        {
            // Empty elements are skipped, so an empty element leaves its field at its current
            // value. Elements with unknown names are not matched, but the loop still reads through
            // their content.
            if (xmlReader.NodeType == XmlNodeType.Element && !xmlReader.IsEmptyElement)
            {
                string elementName = xmlReader.Name;

                if (elementName == Resources2.ResolveString(475927710))
                    name = xmlReader.ReadString();
                else if (elementName == Resources2.ResolveString(475942318))
                    quantity = int.Parse(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475941972))
                    rate = float.Parse(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475941959))
                {
                    // Only this unit name is normalized before lookup; the other unit names go to
                    // FromName as read.
                    string unitName = xmlReader.ReadString();
                    unitName = Amount.NormalizeName(unitName);
                    unit = Amount.FromName(unitName);
                }
                else if (elementName == Resources2.ResolveString(475942006))
                    category = ItemKind.FromName(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475941985))
                    grade = ActivityLevel.FindByName(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475941909))
                    duration = float.Parse(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475941899))
                    durationUnit = Amount.FromName(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475941949))
                    paid = float.Parse(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475942098))
                    paidUnit = Amount.FromName(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475942091))
                    total = float.Parse(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475942137))
                    totalUnit = Amount.FromName(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475942035))
                    baseDate = DateTime.Parse(xmlReader.ReadString(), dateTimeFormat);
                else if (elementName == Resources2.ResolveString(475942019))
                    policy = SchedulePreset.FindByName(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475942068))
                    thirdRate = float.Parse(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475942054))
                    quarterRate = float.Parse(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475941727))
                    halfRate = float.Parse(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475941709))
                    weeklyRate = float.Parse(xmlReader.ReadString());
                else if (elementName == Resources2.ResolveString(475941655) || elementName == Resources2.ResolveString(475941731))
                    breakdown.ReadXml(xmlReader);
                else if (elementName == Resources2.ResolveString(475944053))
                {
                    // Records are appended to the existing list, so reading into an account that
                    // already has records keeps the old ones too.
                    DayRecord record = new DayRecord();
                    record.ReadXml(document, xmlReader);
                    Entries().Add(record);
                }
            }
            else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == nodeName)
            {
                // Stops at the account's own end tag, leaving the reader on it for the caller.
                break;
            }
        }
    }

    /// <summary>
    /// Finds the latest record up to the given date that holds a value for the definition.
    /// </summary>
    public DayRecord FindEntry(Definition definition, DateTime date)
    {
        DayRecord result = null;
        // An exact date match starts the search at that record.
        int startIndex = entries.IndexOf(date);

        if (startIndex == -1)
        {
            // Otherwise this takes the last record in list order that is earlier than the date.
            // That is the latest such record when the list is in date order. With no earlier
            // record, startIndex stays -1, the next loop does not run, and null is returned.
            for (int i = entries.Count() - 1; i >= 0; i--)
            {
                if (Utils.CompareDates(entries.ItemAt(i).GetDate(), date) < 0)
                {
                    startIndex = i;
                    break;
                }
            }
        }

        // Example: records on the 1st, 3rd and 5th, searched for the 4th, start at the 3rd. If the
        // 3rd holds no non-zero value for the definition, the 1st is checked next.
        for (int i = startIndex; i >= 0; i--)
        {
            Allocation allocation = entries.ItemAt(i).GetBalances().GetAllocation(definition);
            if (allocation != null && allocation.GetValue() != 0f)
            {
                result = entries.ItemAt(i);
                break;
            }
        }

        return result;
    }

    public Allocation FindValue(Definition definition, DateTime date)
    {
        DayRecord record = FindEntry(definition, date);
        if (record != null)
            return record.GetBalances().GetAllocation(definition);
        else
            return null;
    }

    public float GetAmount(Definition definition, DateTime date)
    {
        Allocation allocation = FindValue(definition, date);
        // Converts the stored value to base units using the unit named in the allocation itself,
        // not one of the account's units.
        if (allocation != null)
            return allocation.GetValue() * Amount.FromName(allocation.GetUnitName()).ToBaseFactor();
        else
            return 0f;
    }

    public int ComputeDuration()
    {
        int result = 0;
        // Zero or negative durations give 0. Example: duration 1 in Pounds gives 1 * 3500 / 7 =
        // 500, and the cast truncates any fraction.
        if (duration > 0f)
            result = (int)(duration * durationUnit.ToBaseFactor() / Amount.Pounds.ToBaseFactor() * 3500f / 7f);
        return result;
    }

    public double ComputeInterest(DateTime date, bool flag)
    {
        double amount = GetAmount(Definition.Preset01, date);
        // Returns 0 when there is no dated Preset01 amount or no positive rate, without calling
        // Utils.
        if (amount > 0d && rate > 0f)
            return Utils.CalculateBmi(amount, rate * Unit().ToBaseFactor(), flag);
        else
            return 0d;
    }

    /// <summary>
    /// Asks the user for the value if the inputs allow it.
    /// </summary>
    public int PromptAmount(IWin32Window owner, DateTime date, bool flag)
    {
        float amount = GetAmount(Definition.Preset01, date);
        bool isPrimary = category == ItemKind.Primary;
        // The dialog is shown only when Utils.ValidateInputs accepts these inputs; otherwise the
        // method returns 0.
        bool valid = Utils.ValidateInputs(isPrimary, amount, rate * Unit().ToBaseFactor(), quantity, grade, flag);

        if (valid)
        {
            PaymentDialog dialog = new PaymentDialog();
            dialog.Initialize(isPrimary, amount, rate * Unit().ToBaseFactor(), quantity, grade);
            Utils.CenterOnScreen(dialog);
            dialog.ShowDialog(owner);
            if (dialog.DialogResult == DialogResult.OK)
            {
                // Accepting the dialog also changes the account's grade to the one chosen there.
                grade = dialog.SelectedGrade();
                return (int)Math.Round(dialog.Result());
            }
        }

        return 0;
    }

    public double ComputeBalance(DateTime date, bool flag)
    {
        double firstAmount = GetAmount(Definition.Preset01, date);
        double fifthAmount = GetAmount(Definition.Preset05, date);
        // A missing Preset01 or Preset05 record passes 0 for that amount.
        return Utils.CalculateEgfr(quantity, firstAmount, fifthAmount, category == ItemKind.Primary, flag);
    }

    public float GetAmountFor(Metric2 metric)
    {
        return metric.Evaluate(GetPeriodType(), quantity);
    }

    public MetricKind GetPeriodType()
    {
        // Every category other than Primary maps to MetricKind.Secondary.
        if (category == ItemKind.Primary)
            return MetricKind.Primary;
        else
            return MetricKind.Secondary;
    }
}

/// <summary>
/// List of accounts sorted by their name.
/// </summary>
public sealed class AccountList : IEnumerable
{
    /// <summary>
    /// Keys are the trimmed, upper-cased names, so enumeration and ItemAt follow that key order.
    /// </summary>
    private SortedList items;

    public AccountList()
    {
        items = new SortedList();
    }

    public int Count()
    {
        return items.Count;
    }

    public void Clear()
    {
        items.Clear();
    }

    public IEnumerator GetEnumerator()
    {
        return items.Values.GetEnumerator();
    }

    public Account ItemAt(int index)
    {
        return (Account)items.GetByIndex(index);
    }

    public int IndexOf(Account account)
    {
        return items.IndexOfValue(account);
    }

    public Account GetByName(string name)
    {
        // The non-generic SortedList indexer returns null for a missing key, so an unknown name
        // gives null.
        return (Account)items[name.Trim().ToUpper()];
    }

    public void Add(Account account)
    {
        // SortedList.Add throws on a duplicate key, so two names that differ only in case or
        // surrounding spaces cannot both be added.
        items.Add(account.Name().Trim().ToUpper(), account);
    }

    public void Remove(Account account)
    {
        // Removes by the account's current name, so the account must be removed before its name
        // changes.
        items.Remove(account.Name().Trim().ToUpper());
    }
}
