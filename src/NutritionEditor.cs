/*
 * Shows every Metric2 in a three-column grid of name, value and unit, and lets the value be edited
 * in place through one BorderlessTextBox. LoadValues builds the columns and one NutrientLine per
 * metric from an Aggregator. SetDropped opens the editor on the current line, OpenDropDown writes
 * the typed text back into that line, and SaveValues copies all lines into an Aggregator after
 * committing any open edit. A value equal to DiaryDocumentManager.ScaleFactor is painted and
 * edited as empty text, and empty text is written back as ScaleFactor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The nutrient grid of the food dialogs: a line per nutrient of Metric2.Metrics with its value
/// and unit; the value is edited in place. The sibling of FieldGridEditor, with its Tab edges.
/// </summary>
public sealed class NutritionEditor : TimelineGrid
{
	private BorderlessTextBox valueEditor;
	private Control previousControl;
	private Control nextControl;
	private bool editable;

	public NutritionEditor()
	{
		valueEditor = new BorderlessTextBox();
		valueEditor.BackColor = Color.White;
		valueEditor.GetTextBox().TextAlign = HorizontalAlignment.Right;
		valueEditor.GetTextBox().SetRestrictInput(true);
		valueEditor.GetTextBox().KeyDown += new KeyEventHandler(HandleKey);
		editable = true;
		BackColor = Color.White;
		// This first row makes rows[0] exist from the start. BuildHeader replaces it with the
		// three-cell row whose cell bounds PaintItem reads.
		GetRows().Add(new TimelineGrid.Row(0, 20));
	}

	public Control GetPreviousControl() { return previousControl; }
	public void SetPreviousControl(Control control) { previousControl = control; }
	public Control GetNextControl() { return nextControl; }
	public void SetNextControl(Control control) { nextControl = control; }

	private void BuildHeader()
	{
		timeScale.GetColumns().Clear();
		// The first column takes what is left after the 80-wide value column, the 50-wide unit
		// column and 5 pixels, but never less than 60. A width of 300 gives 165; a width of 180
		// would give 45 and is raised to 60.
		int width = scroller == null ? 300 : scroller.Width - scroller.GetPadding().VerticalInset();
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475923633), Math.Max(width - 80 - 50 - 5, 60), true));
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(Resources2.ResolveString(475923646), 80, true));
		timeScale.GetColumns().AddColumn(new ColumnModel.ColumnSpec(string.Empty, 50, false));
		GetRows().Clear();
		TimelineGrid.Row row = new TimelineGrid.Row(0, 20);
		// Cell order must match the texts array in PaintItem (name, value, unit). Only the middle
		// cell carries a sub-item, and SetDropped does nothing while GetActiveSubItem is null.
		row.AddCell(1, ChangeKind.FieldStyle, null);
		row.AddCell(1, ChangeKind.FieldStyle, new DropDownListControl.SubItem(0));
		row.AddCell(1, ChangeKind.SeparatorStyle, null);
		GetRows().Add(row);
	}

	/// <summary>Lists every nutrient with its value in values; editable says whether they can be changed.</summary>
	public void LoadValues(Aggregator values, bool editable)
	{
		// HideDropDown closes an open editor without the write-back that OpenDropDown does. Text
		// still being typed is therefore not written to any line before the lines are replaced.
		HideDropDown();
		this.editable = editable;
		BuildHeader();
		System.Collections.ArrayList items = new System.Collections.ArrayList();
		foreach (Metric2 metric in Metric2.Metrics)
			items.Add(new ItemListControl.ListItem(new NutrientLine(metric, values.GetValue(metric)), 0));
		GetItemAccessor().SetItems(items);
		RefreshLayout();
		if (items.Count > 0) SetCurrentItem(GetItemAccessor().GetAt(0), true);
	}

	/// <summary>Writes every line's value into values; an empty value clears the nutrient.</summary>
	public void SaveValues(Aggregator values)
	{
		// Commits the editor's text to its line first, so a value still being typed is saved along
		// with the rest.
		if (dropped) OpenDropDown();
		foreach (ItemListControl.ListItem item in GetItemAccessor())
		{
			NutrientLine line = (NutrientLine)item.GetData();
			values.SetValue(line.Metric, line.Value);
		}
	}

	public override int MeasureItemHeight(int i)
	{
		return Font.Height + 6;
	}

	protected override void PaintItem(Graphics graphics, ItemListControl.ListItem item)
	{
		base.PaintItem(graphics, item);
		NutrientLine line = (NutrientLine)item.GetData();
		Brush brush = item.IsSelected() ? SystemBrushes.HighlightText : SystemBrushes.ControlText;
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags = StringFormatFlags.NoWrap;
		format.Trimming = StringTrimming.EllipsisCharacter;
		format.LineAlignment = StringAlignment.Center;
		// All items share the cell layout of rows[0]. Its cell bounds are relative to the row, so
		// each is shifted to the item's position and narrowed by 3 pixels on each side.
		TimelineGrid.Row row = (TimelineGrid.Row)rows[0];
		string[] texts = new string[] {
			line.Metric.GetDisplayName(),
			line.Value == DiaryDocumentManager.ScaleFactor ? string.Empty : line.Value.ToString(),
			line.Metric.GetTrait() == null ? string.Empty : line.Metric.GetTrait().GetDisplayName() };
		for (int i = 0; i < texts.Length; i++)
		{
			Rectangle r = row.GetCells().GetAt(i).GetBounds();
			r.Offset(item.GetBounds().X, item.GetBounds().Y);
			r.Inflate(-3, 0);
			format.Alignment = i == 1 ? StringAlignment.Far : StringAlignment.Near;
			graphics.DrawString(texts[i], Font, brush, r, format);
		}
	}

	public override void SetDropped(bool noPopup)
	{
		// Nothing opens when the grid was loaded read-only, when no line is current or when no
		// sub-item is active.
		if (!editable || GetCurrentItem() == null || GetActiveSubItem() == null) return;
		NutrientLine line = (NutrientLine)GetCurrentItem().GetData();
		ShowEditor(valueEditor);
		valueEditor.GetTextBox().Text = line.Value == DiaryDocumentManager.ScaleFactor ? string.Empty : line.Value.ToString();
		valueEditor.GetTextBox().SelectAll();
	}

	/// <summary>The typed value must be empty or a number that is not negative.</summary>
	public override bool IsDropDownOpen()
	{
		return IsValidAmount(valueEditor.GetTextBox().Text);
	}

	public override void OpenDropDown()
	{
		if (!dropped) return;
		NutrientLine line = (NutrientLine)GetCurrentItem().GetData();
		// float.Parse throws on text that does not read as a number in the current culture. The
		// text must therefore pass IsDropDownOpen before this runs, as HandleNavigationKey checks.
		string text = valueEditor.GetTextBox().Text.Trim();
		line.Value = text.Length == 0 ? DiaryDocumentManager.ScaleFactor : float.Parse(text);
		HideDropDown();
	}

	/// <summary>Tab past the last value goes to the previous control, Shift+Tab before the first to the next.</summary>
	public override void HandleNavigationKey(Keys key, bool shift, bool control)
	{
		// With a single line, first and last are both true. Tab then leaves to previousControl and
		// Shift+Tab to nextControl.
		bool last = GetCurrentItem() != null && GetCurrentItem().GetIndex() == GetItemAccessor().Count() - 1;
		bool first = GetCurrentItem() != null && GetCurrentItem().GetIndex() == 0;
		if (key == Keys.Tab && ((last && !shift && previousControl != null) || (first && shift && nextControl != null)))
		{
			// Only text that passes the check is written back; focus moves on either way.
			if (dropped && IsDropDownOpen()) OpenDropDown();
			(shift ? nextControl : previousControl).Focus();
		}
		else
			base.HandleNavigationKey(key, shift, control);
	}

	/// <summary>A nutrient and its value (ScaleFactor when it has none).</summary>
	public sealed class NutrientLine
	{
		/// <summary>
		/// Public fields. OpenDropDown changes Value on the object the list item holds, so painting
		/// and SaveValues see the new value without the item being replaced.
		/// </summary>
		public Metric2 Metric;
		public float Value;

		public NutrientLine(Metric2 metric, float value)
		{
			Metric = metric;
			Value = value;
		}
	}
}
