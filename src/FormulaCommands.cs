using System.Collections;

/// <summary>
/// Gives a food of the diary the values of its edited copy, keeping the food itself, so every
/// entry that names it follows; undo gives it its old values back. The twin of OpenListCommand.
/// </summary>
public sealed class ReplaceFormulaCommand : CommandBase
{
	private FoodItem food;
	private FoodItem oldValues;
	private FoodItem newValues;
	private Hashtable deletedUnits;

	public ReplaceFormulaCommand(FoodItem food, FoodItem newValues, Hashtable deletedUnits)
	{
		this.food = food;
		this.oldValues = (FoodItem)food.Clone();
		this.newValues = newValues;
		this.deletedUnits = deletedUnits;
	}

	public override string Description
	{
		get { return Resources2.ResolveString(475923503); }
	}

	public override void Execute()
	{
		Apply(newValues);
	}

	public override void Refresh()
	{
		Apply(oldValues);
	}

	/// <summary>
	/// The food is renamed in the catalogue's name index, and the entries of every day that use it
	/// are calculated again, with their days' totals.
	/// </summary>
	private void Apply(FoodItem values)
	{
		DiaryDocument document = DiaryDocumentManager.GetActiveDocument();
		document.GetFoodItems().RemoveItem(food);
		food.CopyFrom(values);
		document.GetFoodItems().AddItem(food);
		foreach (Account account in document.GetAccounts())
		{
			foreach (DayRecord day in account.Entries())
			{
				bool used = false;
				foreach (ActivityEntry entry in day.GetTransactions())
				{
					if (entry.GetDayId() != food.GetId()) continue;
					entry.Recalculate();
					used = true;
				}
				if (used) day.Recalculate();
			}
		}
		DiaryDocumentManager.RaiseEntryUpdated(food, deletedUnits);
	}
}

/// <summary>Takes a food out of the diary; undo puts it back. The twin of OpenListCommand.</summary>
public sealed class DeleteFormulaCommand : CommandBase
{
	private FoodItem food;

	public DeleteFormulaCommand(FoodItem food)
	{
		this.food = food;
	}

	public override string Description
	{
		get { return Resources2.ResolveString(475923503); }
	}

	public override void Execute()
	{
		DiaryDocumentManager.GetActiveDocument().GetFoodItems().RemoveItem(food);
		DiaryDocumentManager.RaiseEntryRemoved(food);
	}

	public override void Refresh()
	{
		DiaryDocumentManager.GetActiveDocument().GetFoodItems().AddItem(food);
		DiaryDocumentManager.RaiseEntryAdded(food);
	}
}
