/// <summary>
/// An undoable change to the diary. CommandBus runs Execute and, for undo, Refresh, which takes
/// the change back; redo runs Execute again.
/// </summary>
public abstract class CommandBase
{
	public abstract string Description { get; }

	public abstract void Execute();

	public abstract void Refresh();
}
