/// <summary>
/// Adds a food to the active diary and raises the entry-added notification.
/// </summary>
public sealed class OpenListCommand : CommandBase
{
	private FoodItem food;

	public OpenListCommand(FoodItem item)
	{
		food = item;
		food.SetSelected(true);
	}

	public string Caption
	{
		get { return Resources2.ResolveString(475923503); }
	}

	public void Execute()
	{
		DiaryDocument document = DiaryDocumentManager.GetActiveDocument();
		// The document's food-selected flag overrides the flag set in the constructor.
		food.SetSelected(document.GetFoodSelected());

		food.SetId(document.GetNewFoodId());
		document.GetFoodItems().AddItem(food);
		DiaryDocumentManager.RaiseEntryAdded(food);
	}
}
