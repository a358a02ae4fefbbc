/// <summary>
/// A cell editor that takes the character typed on its grid cell, so typing starts editing at
/// once (DropDownListControl.OnKeyPress).
/// </summary>
public interface IKeyInvoker
{
	void TypeCharacter(char c);
}
