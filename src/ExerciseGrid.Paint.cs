/*
 * Writes the texts of the exercise grid's rows after the base class has painted the cell
 * backgrounds. For each cell of an item's row group, PaintItem picks a text by the cell's position
 * and tag. A line row uses GetCellText, and the row without a line uses GetTotalText, which sums
 * over every item of the grid. An amount equal to DiaryDocumentManager.ScaleFactor counts as no
 * value: it is shown blank and left out of totals.
 */
using System.Drawing;

public partial class ExerciseGrid
{
    /// <summary>
    /// TimelineGrid paints the cells' backgrounds; the exercise grid writes the values of the line
    /// into them: name, duration, then each measure column's value (the same value that the
    /// column's editor shows). The row after the lines shows the day's total duration and energy.
    /// </summary>
    protected override void PaintItem( Graphics graphics, ItemListControl.ListItem item )
    {
        base.PaintItem(graphics, item);
        GridItem gridItem = (GridItem) item.GetData();
        // Rows are looked up by the item's group, so every item of a group shares one cell layout.
        TimelineGrid.Row row = (TimelineGrid.Row) rows[item.GetGroup()];
        // texts.Count is the index of the cell being filled: the first cell gets 0, the next 1.
        System.Collections.ArrayList texts = new System.Collections.ArrayList();
        foreach( TimelineGrid.Cell cell in row.GetCells() )
            texts.Add(gridItem.Line != null ? GetCellText(gridItem.Line, texts.Count, cell) : GetTotalText(texts.Count, cell));
        PaintCellTexts(graphics, item, (string[]) texts.ToArray(typeof(string)));
    }

    /// <summary>
    /// Example: an amount equal to ScaleFactor shows as an empty cell, and any other amount shows
    /// with float ToString.
    /// </summary>
    private static string FormatAmount( float amount )
    {
        return amount == DiaryDocumentManager.ScaleFactor ? string.Empty : amount.ToString();
    }

    private string GetCellText( CellFormat line, int column, TimelineGrid.Cell cell )
    {
        // Columns 0 and 1 are fixed: the prefix and the amount. From column 2 on, the cell's tag
        // decides what is shown.
        if( column == 0 ) return line.GetPrefix();
        if( column == 1 ) return FormatAmount(line.GetAmount());
        FoodCategory category = (FoodCategory) cell.GetTag();
        if( category == FoodCategory.Standard ) return FormatAmount(line.GetComputedAmount());
        // Metric and Custom show the raw value and its unit, such as "250 g", and are blank when
        // the value equals ScaleFactor.
        if( category == FoodCategory.Metric && line.GetSecondaryAmount() != DiaryDocumentManager.ScaleFactor ) return line.GetSecondaryAmount() + " " + line.GetSecondaryUnit();
        if( category == FoodCategory.Custom && line.GetTertiaryAmount() != DiaryDocumentManager.ScaleFactor ) return line.GetTertiaryAmount() + " " + line.GetTertiaryUnit();
        if( category == FoodCategory.Default ) return FormatAmount(line.GetMinimumAmount());
        if( category == FoodCategory.Other ) return FormatAmount(line.GetMaximumAmount());
        if( category == FoodCategory.Unknown ) return line.GetSuffix();
        // A cell whose tag matches none of the categories stays blank.
        return string.Empty;
    }

    private string GetTotalText( int column, TimelineGrid.Cell cell )
    {
        // Only column 1 and columns tagged Standard get a total; every other cell of the totals
        // row is blank.
        if( column != 1 && cell.GetTag() != FoodCategory.Standard ) return string.Empty;
        float total = 0f;
        // Walks every item, the totals row included; that row has no Line and is skipped.
        foreach( ItemListControl.ListItem item in GetItemAccessor() )
        {
            CellFormat line = ((GridItem) item.GetData()).Line;
            if( line == null ) continue;
            float amount = column == 1 ? line.GetAmount() : line.GetComputedAmount();
            // With amounts 30 and 15 and one equal to ScaleFactor, the total is 45.
            if( amount != DiaryDocumentManager.ScaleFactor ) total += amount;
        }
        // Unlike FormatAmount, a total is always written, so a sum of zero shows as "0".
        return total.ToString();
    }
}
