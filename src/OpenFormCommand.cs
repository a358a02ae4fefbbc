/// <summary>
/// Adds a serving to the active diary's exercises: Execute copies the document's selection flag
/// onto it, sets its Quantity to a new exercise id, adds it and raises PageAdded, and Refresh
/// reverses this by removing it and raising PageRemoved.
/// </summary>
public sealed class OpenFormCommand : CommandBase
{
	private Serving serving;

	public OpenFormCommand(Serving item)
	{
		serving = item;
		serving.Selected = true;
	}

	public override string Description
	{
		get { return Resources2.ResolveString(475924540); }
	}

	public override void Execute()
	{
		DiaryDocument document = DiaryDocumentManager.GetActiveDocument();
		serving.Selected = document.GetServingSelected();

		serving.Quantity = document.GetNewExerciseId();
		document.GetExercises().AddItem(serving);
		DiaryDocumentManager.RaisePageAdded(serving);
	}

	/// <summary>
	/// Takes the serving out of the diary again.
	/// </summary>
	public override void Refresh()
	{
		DiaryDocumentManager.GetActiveDocument().GetExercises().RemoveItem(serving);
		DiaryDocumentManager.RaisePageRemoved(serving);
	}
}
