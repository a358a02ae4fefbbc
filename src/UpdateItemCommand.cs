/// <summary>
/// Changes an exercise of the diary to the edited copy, keeping the exercise object (and its id),
/// and raises the page-changed notification. The twin of OpenFormCommand.
/// </summary>
public sealed class UpdateItemCommand : CommandBase
{
	private Serving serving;
	private Serving previous;
	private Serving edited;

	public UpdateItemCommand(Serving original, Serving changed)
	{
		serving = original;
		previous = (Serving)original.Clone();
		edited = (Serving)changed.Clone();
	}

	public override string Description
	{
		get { return Resources2.ResolveString(475924540); }
	}

	public override void Execute()
	{
		Apply(edited);
	}

	public override void Refresh()
	{
		Apply(previous);
	}

	/// <summary>
	/// The exercise is taken out of the index and put back, since the index is sorted by name.
	/// </summary>
	private void Apply(Serving values)
	{
		ItemIndex exercises = DiaryDocumentManager.GetActiveDocument().GetExercises();
		exercises.RemoveItem(serving);
		serving.CopyFrom(values);
		exercises.AddItem(serving);
		DiaryDocumentManager.RaisePageChanged(serving);
	}
}

/// <summary>
/// Takes an exercise out of the diary and raises the page-removed notification; undo puts it back.
/// </summary>
public sealed class DeleteItemCommand : CommandBase
{
	private Serving serving;

	public DeleteItemCommand(Serving item)
	{
		serving = item;
	}

	public override string Description
	{
		get { return Resources2.ResolveString(475924540); }
	}

	public override void Execute()
	{
		DiaryDocumentManager.GetActiveDocument().GetExercises().RemoveItem(serving);
		DiaryDocumentManager.RaisePageRemoved(serving);
	}

	public override void Refresh()
	{
		DiaryDocumentManager.GetActiveDocument().GetExercises().AddItem(serving);
		DiaryDocumentManager.RaisePageAdded(serving);
	}
}
