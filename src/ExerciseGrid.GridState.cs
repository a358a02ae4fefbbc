using System.Collections;

public partial class ExerciseGrid
{
    /// <summary>
    /// Capture and Restore: the grid's current line, its active cell and its selected lines are
    /// kept by line, so they survive a rebuild of the rows after a change of the day.
    /// </summary>
    public sealed partial class GridState2
    {
        public void Capture()
        {
            table.Clear();
            current = null;
            firstIndex = -1;
            lastIndex = -1;
            if( owner.GetCurrentItem() != null )
            {
                current = ((GridItem) owner.GetCurrentItem().GetData()).Line;
                firstIndex = owner.GetCurrentItem().GetIndex();
            }
            if( owner.GetActiveSubItem() != null )
            {
                lastIndex = owner.GetActiveSubItem().GetIndex();
            }
            foreach( ItemListControl.ListItem item in owner.GetItemAccessor() )
            {
                CellFormat line = ((GridItem) item.GetData()).Line;
                if( item.IsSelected() && line != null )
                {
                    table[line] = null;
                }
            }
        }

        /// <summary>
        /// The current line is found again by object; when it is gone the row at its old index
        /// (or the last row) becomes current. With keepCurrentOnly the selection is the current
        /// row alone; otherwise the lines selected before are selected again.
        /// </summary>
        public void Restore(bool keepCurrentOnly)
        {
            int count = owner.GetItemAccessor().Count();
            if( count == 0 || firstIndex < 0 )
            {
                return;
            }
            ItemListControl.ListItem found = owner.GetItemAccessor().GetAt(System.Math.Min(firstIndex, count - 1));
            foreach( ItemListControl.ListItem item in owner.GetItemAccessor() )
            {
                if( current != null && ((GridItem) item.GetData()).Line == current )
                {
                    found = item;
                }
            }
            owner.SetCurrentItem(found, true);
            if( !keepCurrentOnly )
            {
                owner.ClearSelection();
                foreach( ItemListControl.ListItem item in owner.GetItemAccessor() )
                {
                    CellFormat line = ((GridItem) item.GetData()).Line;
                    item.SetSelected(line != null && table.ContainsKey(line));
                }
            }
            int group = found.GetGroup();
            if( lastIndex >= 0 && lastIndex < owner.GetSubItemCount(group) )
            {
                owner.SetActiveSubItem(owner.GetSubItem(group, lastIndex));
            }
            owner.Invalidate();
        }
    }
}
