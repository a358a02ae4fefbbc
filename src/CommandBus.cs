using System.Collections;

/// <summary>
/// Runs the commands that change the diary and keeps them for undo and redo. It handles the Undo
/// and Redo actions of the Edit menu and the tool bars.
/// </summary>
public sealed class CommandBus : IActionHandler
{
	private Stack undoStack = new Stack();
	private Stack redoStack = new Stack();

	/// <summary>
	/// A new command clears the redo stack.
	/// </summary>
	public void Execute(CommandBase command)
	{
		command.Execute();
		undoStack.Push(command);
		redoStack.Clear();
	}

	private void Undo()
	{
		CommandBase command = (CommandBase)undoStack.Pop();
		command.Refresh();
		redoStack.Push(command);
	}

	private void Redo()
	{
		CommandBase command = (CommandBase)redoStack.Pop();
		command.Execute();
		undoStack.Push(command);
	}

	private bool CanUndo()
	{
		return undoStack.Count > 0;
	}

	private bool CanRedo()
	{
		return redoStack.Count > 0;
	}

	/// <summary>
	/// Forgets every command; called when another document is opened.
	/// </summary>
	public void Clear()
	{
		undoStack.Clear();
		redoStack.Clear();
	}

	public void DoAction(object sender, ActionId action, object argument)
	{
		if (action == ActionId.Undo && CanUndo()) Undo();
		else if (action == ActionId.Redo && CanRedo()) Redo();
	}

	public bool IsActionEnabled(object sender, ActionId action, object argument)
	{
		if (action == ActionId.Undo) return CanUndo();
		if (action == ActionId.Redo) return CanRedo();
		return false;
	}

	public bool IsActionChecked(object sender, ActionId action, object argument)
	{
		return false;
	}
}
