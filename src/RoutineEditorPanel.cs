using System.Collections;
using System.Windows.Forms;

/// <summary>
/// The routine dialog's grid of exercise lines: the exercise day grid bound to the lines of a
/// routine (MealPlan) instead of a day. Edits go to a working copy of the lines, which SaveData
/// writes into the routine, leaving out the empty line (no exercise, no name) that the grid appends.
/// </summary>
public sealed class RoutineEditorPanel : HostPanel
{
	public RoutineEditorPanel()
	{
		Host = new RoutineGrid();
		Attach(Host);
		Host.SetMultiSelect(true);
	}

	public RoutineGrid GetContainingForm()
	{
		return (RoutineGrid)Host;
	}

	public sealed class RoutineGrid : FolderItem
	{
		private MealPlan routine;
		private ConditionList lines = new ConditionList();
		private bool dirty;
		private Control nextControl;
		private Control previousControl;

		/// <summary>
		/// The control that Tab reaches after the last cell (the dialog's OK button).
		/// </summary>
		public void AddControl(Button button)
		{
			nextControl = button;
		}

		/// <summary>
		/// The control that Shift+Tab reaches from the first cell (the routine's name box).
		/// </summary>
		public void AddTextControl(TextBox textBox)
		{
			previousControl = textBox;
		}

		public void SetDefaultValues()
		{
			BuildColumns();
			lines.Clear();
			OnSelectionChanged2();
		}

		public void ClearDirty()
		{
			dirty = false;
		}

		public bool IsDirty()
		{
			return dirty;
		}

		/// <summary>
		/// Closes an open cell editor, which commits its value.
		/// </summary>
		public bool ValidateData()
		{
			ToggleDropDown();
			return true;
		}

		public void SaveData()
		{
			routine.Portions().Clear();
			foreach (CellFormat line in lines)
				if (line.GetStyleId() != DiaryDocumentManager.MinimumWidth || line.GetPrefix() != string.Empty)
					routine.Portions().Add((CellFormat)line.Clone());
			dirty = false;
		}

		public void LoadInListView(MealPlan plan)
		{
			routine = plan;
			lines.Clear();
			foreach (CellFormat line in plan.Portions())
				lines.Add((CellFormat)line.Clone());
			OnSelectionChanged2();
		}

		public override void HandleNavigationKey(Keys key, bool shift, bool control)
		{
			bool first = GetCurrentItem() != null && GetCurrentItem().GetIndex() == 0 && GetActiveSubItem() != null && GetActiveSubItem().GetIndex() == 0;
			bool last = GetCurrentItem() != null && GetCurrentItem().GetIndex() == GetItemAccessor().Count() - 1;
			if (key == Keys.Tab && shift && first && previousControl != null)
				previousControl.Focus();
			else if (key == Keys.Tab && !shift && last && nextControl != null)
				nextControl.Focus();
			else
				base.HandleNavigationKey(key, shift, control);
		}

		public override void OnLineAdded(CellFormat line)
		{
			line.UpdateAmount(DiaryDocumentManager.GetActiveDocument().GetCurrentAccount(), DiaryDocumentManager.GetActiveDocument().GetCurrentDate());
		}

		protected override void OnLinesAdded(ItemSequence items)
		{
			for (int i = items.GetCount() - 1; i >= 0; i--)
				lines.InsertAt(System.Math.Min(items.GetAt(i).GetIndex(), lines.GetCount()), items.GetAt(i).GetFormat());
			Changed(items);
		}

		protected override void OnLinesRemoved(ItemSequence items)
		{
			foreach (IndexedItem item in items)
				lines.RemoveAt(lines.IndexOf(item.GetFormat()));
			Changed(items);
		}

		protected override void OnLinesFlagged(ItemSequence items, bool flag)
		{
			if (flag)
				lines.RemoveDuplicates(items);
			else
				lines.RemoveDuplicatesBackward(items);
			dirty = true;
			RefreshAfterBatchFlag(items, flag);
		}

		public override void OnLineReplaced(CellFormat oldLine, CellFormat newLine)
		{
			oldLine.CopyFrom(newLine);
			dirty = true;
			Invalidate();
		}

		private void Changed(ItemSequence items)
		{
			dirty = true;
			RefreshAfterBatch(items);
		}

		/// <summary>
		/// One kind 0 item per line, then the kind 1 row after the last line.
		/// </summary>
		public override void OnSelectionChanged2()
		{
			ArrayList items = new ArrayList();
			foreach (CellFormat line in lines)
				items.Add(new ItemListControl.ListItem(new ExerciseGrid.GridItem(line, line), 0));
			items.Add(new ItemListControl.ListItem(new ExerciseGrid.GridItem(routine, null), 1));
			GetItemAccessor().SetItems(items);
		}
	}
}
