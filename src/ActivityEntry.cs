/*
 * Holds one diary line: a category, the id of a food item, a free-text name, an amount with its
 * unit, and an Aggregator of nutrient values computed from them. The id and the amount use
 * DiaryDocumentManager.MinimumWidth and DiaryDocumentManager.ScaleFactor as "not set" markers.
 * Both writers, the report text and the XML, skip or blank a field that holds its marker. Food
 * lookups go through the active document's food items, so Recalculate, GetDay and the name repair
 * at the end of ReadXml depend on which document is active. ReadXml refills details from the file
 * when they are present and otherwise rebuilds them through Recalculate.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections;

/// <summary>
/// ضبط لینکی به یک غذا و مقدار آن
/// </summary>
public sealed class ActivityEntry : ICloneable
{
    /// <summary>
    /// Category of the line; EntryCategory.None means none, and BuildDescription then leaves the
    /// first column empty.
    /// </summary>
    private EntryCategory category;
    /// <summary>
    /// Id of the food item in the active document; DiaryDocumentManager.MinimumWidth marks an entry
    /// with no food chosen.
    /// </summary>
    private int dayId;

    //- نام غذا که به صورت متنی در درجهٔ اول در فایل ذخیره می‌شود و مورد استفاده قرار می‌گیرد
    private string notes;

    //- مقدار غذائیست که به صورت متنی در فایل ذخیره می‌شود
    private float amount;

    /// <summary>
    /// Unit name handed to Amount.FromName when nutrients are computed; ReadXml stores it after
    /// passing it through Amount.NormalizeName.
    /// </summary>
    private string unit;

    //- بار غذاییست که از ترکیب اطلاعات غذا و مقدار آن به دست می‌آید
    private Aggregator details;

    /// <summary>
    /// A new entry starts empty in the IsEmpty sense: no category, no food id, no name, the unset
    /// amount, the gram unit and a fresh Aggregator.
    /// </summary>
    public ActivityEntry()
    {
        category = EntryCategory.None;
        dayId = DiaryDocumentManager.MinimumWidth;
        notes = string.Empty;
        amount = DiaryDocumentManager.ScaleFactor;
        unit = Amount.Grams.GetDisplayName();

        details = new Aggregator();
    }

    /// <summary>
    /// Goes through CopyFrom into a new entry, so the clone gets its own Aggregator filled from
    /// this one rather than sharing it.
    /// </summary>
    public object Clone()
    {
        ActivityEntry iNewInstance = new ActivityEntry();
        iNewInstance.CopyFrom(this);
        return iNewInstance;
    }

    /// <summary>
    /// The details are copied into this entry's existing Aggregator by its CopyFrom, not replaced
    /// by the other entry's instance.
    /// </summary>
    public void CopyFrom(ActivityEntry other)
    {
        category = other.category;
        dayId = other.dayId;
        notes = other.notes;
        amount = other.amount;
        unit = other.unit;
        details.CopyFrom(other.details);
    }

    /// <summary>
    /// Compares the five stored fields only; details are left out, so two entries that differ only
    /// in computed nutrients count as equal.
    /// </summary>
    public bool IsDifferentFrom(ActivityEntry other)
    {
        if (category != other.category || dayId != other.dayId || notes != other.notes || amount != other.amount || unit != other.unit) return true;
        return false;
    }

    public EntryCategory GetCategory()
    {
        return category;
    }

    public void SetCategory(EntryCategory value)
    {
        category = value;
    }

    public int GetDayId()
    {
        return dayId;
    }

    public void SetDayId(int value)
    {
        dayId = value;
    }

    /// <summary>
    /// Never returns null. An unknown id falls back to FoodItem.Empty.
    /// </summary>
    public FoodItem GetDay()
    {
        FoodItem iFoodClass = DiaryDocumentManager.GetActiveDocument().GetFoodItems().FindById(dayId);

        if (iFoodClass == null)
            iFoodClass = FoodItem.Empty;

        return iFoodClass;
    }

    /// <summary>
    /// Whether the entry names no food, neither by id nor by name: the empty line that a grid
    /// keeps to type the next food into.
    /// </summary>
    public bool IsEmpty()
    {
        return dayId == DiaryDocumentManager.MinimumWidth && (notes == null || notes.Length == 0);
    }

    public string GetNotes()
    {
        return notes;
    }

    /// <summary>
    /// assign food name to this menu item
    /// </summary>
    public void SetNotes(string value)
    {
        notes = value;
    }

    public float GetAmount()
    {
        return amount;
    }

    public void SetAmount(float value)
    {
        amount = value;
    }

    public string GetUnit()
    {
        return unit;
    }

    public void SetUnit(string value)
    {
        unit = value;
    }

    public Aggregator GetDetails()
    {
        return details;
    }

    public void Recalculate()
    {
        // Nothing happens when no food id is set, when the id is not found, or when amount holds
        // the unset marker; in those cases details keep whatever they held before.
        if (dayId != DiaryDocumentManager.MinimumWidth)
        {
            FoodItem iFoodClass = DiaryDocumentManager.GetActiveDocument().GetFoodItems().FindById(dayId);
            if (iFoodClass != null && amount != DiaryDocumentManager.ScaleFactor)
                iFoodClass.CalculateNutrition(Amount.FromName(unit), amount, details);
        }
    }

    /// <summary>
    /// بازگشت محتوای این دستور با فرمت گزارش
    /// </summary>
    public string BuildDescription(string separator, IEnumerable columns)
    {
        // Output columns are category, food id, name, amount and unit, followed by the details'
        // columns from Aggregator.BuildRowText; text fields are wrapped in the same resource
        // string on both sides.
        System.Text.StringBuilder iText = new StringBuilder();

        if (category != EntryCategory.None)
        {
            iText.Append(Resources2.ResolveString(475925632));
            iText.Append(category.GetDisplayName());
            iText.Append(Resources2.ResolveString(475925632));
        }

        iText.Append(separator);
        if (dayId != DiaryDocumentManager.MinimumWidth) iText.Append(dayId);

        iText.Append(separator);
        iText.Append(Resources2.ResolveString(475925632));
        iText.Append(notes);
        iText.Append(Resources2.ResolveString(475925632));

        iText.Append(separator);
        // An unset amount still emits one separator in place of "amount, separator, unit", so both
        // branches add the same number of separators and later columns stay under the headers from
        // BuildDescriptionTemplate.
        if (amount != DiaryDocumentManager.ScaleFactor)
        {
            iText.Append(amount);
            iText.Append(separator);
            iText.Append(unit);
        }
        else iText.Append(separator);

        iText.Append(details.BuildRowText(separator, columns));

        return iText.ToString();
    }

    /// <summary>
    /// بازگشت سرستون‌های گزارش
    /// </summary>
    public static string BuildDescriptionTemplate(string separator, IEnumerable columns)
    {
        // Five header cells, each wrapped like BuildDescription's text fields, line up with its
        // five leading columns; Aggregator.BuildHeaderText supplies the rest.
        System.Text.StringBuilder iText = new StringBuilder();

        iText.Append(Resources2.ResolveString(475925632));
        iText.Append(Resources2.ResolveString(475946488));
        iText.Append(Resources2.ResolveString(475925632));

        iText.Append(separator);
        iText.Append(Resources2.ResolveString(475925632));
        iText.Append(Resources2.ResolveString(475944637));
        iText.Append(Resources2.ResolveString(475925632));

        iText.Append(separator);
        iText.Append(Resources2.ResolveString(475925632));
        iText.Append(Resources2.ResolveString(475944371));
        iText.Append(Resources2.ResolveString(475925632));

        iText.Append(separator);
        iText.Append(Resources2.ResolveString(475925632));
        iText.Append(Resources2.ResolveString(475944820));
        iText.Append(Resources2.ResolveString(475925632));

        iText.Append(separator);
        iText.Append(Resources2.ResolveString(475925632));
        iText.Append(Resources2.ResolveString(475944688));
        iText.Append(Resources2.ResolveString(475925632));

        iText.Append(Aggregator.BuildHeaderText(separator, columns));

        return iText.ToString();
    }

    /// <summary>
    /// ذخیرهٔ این وعده در مکانی از یک فایل XML
    /// </summary>
    public void WriteXml(DiaryDocument document, XmlWriter writer, bool withCategory)
    {
        // Each field becomes a child element only when it holds a value, and ReadXml leaves absent
        // fields at their constructor defaults.
        writer.WriteStartElement(Resources2.ResolveString(475944588));

        // The category is stored as its index plus one, so the first category is written as 1;
        // ReadXml subtracts one again.
        if (withCategory) writer.WriteElementString(Resources2.ResolveString(475946488), (category.GetIndex() + 1).ToString());

        if (dayId != DiaryDocumentManager.MinimumWidth) writer.WriteElementString(Resources2.ResolveString(475944645), dayId.ToString());

        if (notes != string.Empty) writer.WriteElementString(Resources2.ResolveString(475927710), notes);

        if (amount != DiaryDocumentManager.ScaleFactor)
        {
            writer.WriteElementString(Resources2.ResolveString(475944820), amount.ToString());
            writer.WriteElementString(Resources2.ResolveString(475944688), unit);
        }

        details.WriteXml(document, writer);

        writer.WriteEndElement();
    }

    /// <summary>
    /// اِعمال گره XML در این دستور
    /// </summary>
    public void ReadXml(DiaryDocument document, XmlReader reader, bool withCategory)
    {
        // The entry's own element name is kept so the loop stops at its matching end tag; empty
        // child elements are passed over because of the IsEmptyElement check.
        string lpEndElement = reader.Name;
        bool lpNutritionalFactsExist = false;

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
            {
                string lpName = reader.Name;

                if (lpName == Resources2.ResolveString(475946488))
                {
                    if (withCategory)
                    {
                        string lpUse = reader.ReadString();

                        // Four fixed strings map to the document's first four categories; any
                        // other text must be a 1-based index, e.g. "3" selects GetCategories()[2],
                        // and non-numeric text makes int.Parse throw.
                        if (lpUse == Resources2.ResolveString(475946901)) category = (EntryCategory)document.GetCategories()[0];
                        else if (lpUse == Resources2.ResolveString(475946885)) category = (EntryCategory)document.GetCategories()[1];
                        else if (lpUse == Resources2.ResolveString(475946929)) category = (EntryCategory)document.GetCategories()[2];
                        else if (lpUse == Resources2.ResolveString(475946940)) category = (EntryCategory)document.GetCategories()[3];
                        else
                        {
                            int lpIndex = int.Parse(lpUse);
                            category = (EntryCategory)document.GetCategories()[lpIndex - 1];
                        }
                    }
                }
                else if (lpName == Resources2.ResolveString(475944645))
                {
                    dayId = int.Parse(reader.ReadString());
                }
                else if (lpName == Resources2.ResolveString(475927710))
                {
                    notes = reader.ReadString();
                }
                else if (lpName == Resources2.ResolveString(475944820))
                {
                    amount = float.Parse(reader.ReadString());
                }
                else if (lpName == Resources2.ResolveString(475944688))
                {
                    unit = reader.ReadString();
                    unit = Amount.NormalizeName(unit);
                }
                else if (lpName == Resources2.ResolveString(475937473))
                {
                    details.ReadXml(document, reader);
                    lpNutritionalFactsExist = true;
                }
            }
            else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == lpEndElement) break;
        }

        // Runs before the checks below, so a file without a nutrient block gets its details
        // computed from the id, amount and unit just read.
        if (!lpNutritionalFactsExist) Recalculate();

        //- اطمینان از اینکه مقادیر درست هستند

        if (dayId == DiaryDocumentManager.MinimumWidth && amount == 0) amount = DiaryDocumentManager.ScaleFactor;

        // A stored id without a stored name takes the food's current name. When the id is unknown
        // to the active document, the name is built from two resource strings placed around the
        // id.
        if (notes == string.Empty && dayId != DiaryDocumentManager.MinimumWidth)
        {
            FoodItem iFoodClass = DiaryDocumentManager.GetActiveDocument().GetFoodItems().FindById(dayId);

            if (iFoodClass != null) notes = iFoodClass.GetName();
            else notes = Resources2.ResolveString(475944545) + dayId + Resources2.ResolveString(475944380);
        }
    }
}
