/// <summary>
/// Adds a food item to the active diary: Execute copies the document's food selection flag onto it,
/// gives it a new food id, adds it and raises EntryAdded, and Refresh removes it again and raises
/// EntryRemoved.
/// </summary>
public sealed class OpenListCommand : CommandBase
{
	private FoodItem food;

	public OpenListCommand(FoodItem item)
	{
		food = item;
		food.SetSelected(true);
	}

	public override string Description
	{
		get { return Resources2.ResolveString(475923503); }
	}

	public override void Execute()
	{
		DiaryDocument document = DiaryDocumentManager.GetActiveDocument();
		food.SetSelected(document.GetFoodSelected());

		food.SetId(document.GetNewFoodId());
		document.GetFoodItems().AddItem(food);
		DiaryDocumentManager.RaiseEntryAdded(food);
	}

	/// <summary>
	/// Takes the food out of the diary again.
	/// </summary>
	public override void Refresh()
	{
		DiaryDocumentManager.GetActiveDocument().GetFoodItems().RemoveItem(food);
		DiaryDocumentManager.RaiseEntryRemoved(food);
	}
}
