/*
 * Holds a plan name and an ordered list of CellFormat portions, and supports deep copy, comparison
 * and an XML round trip. Clone builds a fresh plan and CopyFrom fills it with a clone of each
 * portion, so the copy shares no portion objects. WriteXml nests the name and a portions element
 * inside one outer element, and ReadXml reads that layout back, handing the portions element to
 * ReadPortions.
 */
using System;

// stores a named plan with its portions
public sealed class MealPlan : ICloneable
{
	// store stuffs
	private string keyString;
	private ConditionList values;


	// constructor
	public MealPlan()
    {
		// The list is created before Reset because Reset clears it, so a new plan starts with an
		// empty name and no portions.
		this.values = new ConditionList();
        this.Reset();
	}


	// name getter
	public string Name() { return this.keyString; }

	// name setter
	public void SetName(string name) { this.keyString = name; }

	// portions getter
	public ConditionList Portions() { return this.values; }
	
	
	// clone stuffs
	public object Clone()
    {
		MealPlan f = new MealPlan();
		f.CopyFrom(this);
		return f;
	}
	
	// copy goes here
	public void CopyFrom(MealPlan f)
    {
		this.keyString = f.keyString;
		// Clearing first makes the copy replace the existing portions instead of appending to
		// them.
		this.values.Clear();
        foreach (CellFormat ef in f.Portions())
        {
            CellFormat entry = (CellFormat)ef.Clone();
            this.values.Add(entry);
		}
	}
	
	
	// compare plan
	public bool IsEqualTo(MealPlan secondOne)
    {
		// string
		if (this.keyString != secondOne.keyString)
            return false;
		
		// portions
		if (this.values.GetCount() !=
            secondOne.values.GetCount())
			return false;
		else
        {
			// Portions are compared by position with CellFormat.Equals, so the same portions in a
			// different order make two plans unequal.
			for (int i = 0; i < this.values.GetCount(); i++)
            {
				CellFormat t = this.values.GetAt(i);
                CellFormat f = secondOne.values.GetAt(i);
				if (!t.Equals(f)) return false;
			}
		}
		return true;
	}
	
	
	// is empty
	public bool IsEmpty() { return this.values.GetCount() == 0; }
	
	
	// clear
	public void Reset()
    {
        this.keyString = string.Empty;
        this.values.Clear();
	}


	// write to memory
	public void WriteXml(DiaryDocument da, System.Xml.XmlWriter saveToHere)
    {
        saveToHere.WriteStartElement(TextMessages.XmlFooterNf);
        saveToHere.WriteElementString(TextMessages.XmlFooterNfFoodName, this.keyString);
		saveToHere.WriteStartElement(TextMessages.XmlMetaNfc);
			
		foreach (CellFormat fp in this.values)
			fp.WriteXml(da, saveToHere);
			
		// Closes the portions element first and then the outer element, in the reverse of the
		// order they were opened.
		saveToHere.WriteEndElement();
		saveToHere.WriteEndElement();
	}


	// read from memory
	public void ReadXml(DiaryDocument da, System.Xml.XmlReader getFromHere)
    {
		// The reader must be positioned on the plan's start element, whose name marks where
		// reading stops.
		string parent = getFromHere.Name;

        while (getFromHere.Read())
        {
            // Empty elements are skipped, so a self-closing name element leaves the earlier name
            // in place.
            if (getFromHere.NodeType == System.Xml.XmlNodeType.Element && !getFromHere.IsEmptyElement)
            {
                if (getFromHere.Name == TextMessages.XmlFooterNfFoodName)
                    this.keyString = getFromHere.ReadString();
                else if (getFromHere.Name == TextMessages.XmlMetaNfc)
                    this.ReadPortions(getFromHere, da);
            }
            else if ((getFromHere.NodeType == System.Xml.XmlNodeType.EndElement)
                && (getFromHere.Name == parent)) return;
        }
	}


	// read the portions
	public void ReadPortions(System.Xml.XmlReader getFromHere, DiaryDocument da)
    {
		string parent = getFromHere.Name;
		// A new list is assigned instead of the old one being cleared, so a list obtained earlier
		// from Portions() no longer belongs to this plan. Each portion element is filled by
		// CellFormat.ReadXml.
		this.values = new ConditionList();

        while (getFromHere.Read())
        {
            if (getFromHere.NodeType == System.Xml.XmlNodeType.Element && !getFromHere.IsEmptyElement)
            {
                if (getFromHere.Name == TextMessages.XmlFooterNfPortion)
                {
                    CellFormat f = new CellFormat();
                    f.ReadXml(da, getFromHere);
                    this.values.Add(f);
                }
            }
            else if ((getFromHere.NodeType == System.Xml.XmlNodeType.EndElement)
                && (getFromHere.Name == parent)) return;
        }
	}
}
