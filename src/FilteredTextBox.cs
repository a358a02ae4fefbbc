/*
 * A text box that can drop typed characters outside an allowed set and can claim keys the form
 * would otherwise use for navigation.
 */
using System;
using System.Windows.Forms;

public sealed class FilteredTextBox : System.Windows.Forms.TextBox
{
	private string allowedChars;
	private bool restrictInput;
	private System.Windows.Forms.Keys[] allowedKeys;
	public FilteredTextBox()
	{
		allowedChars = System.String.Empty;
		restrictInput = false;
	}
	public string GetAllowedChars()
	{
		return allowedChars;
	}
	public void SetAllowedChars(string value)
	{
		allowedChars=value;
	}
	public bool GetRestrictInput()
	{
		return restrictInput;
	}
	public void SetRestrictInput(bool value)
	{
		restrictInput=value;
	}
	public System.Windows.Forms.Keys[] GetAllowedKeys()
	{
		return allowedKeys;
	}
	public void SetAllowedKeys(System.Windows.Forms.Keys[] value)
	{
		allowedKeys=value;
	}
	protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
	{
		// An empty allowed set turns filtering off. Otherwise a character found in neither the set
		// nor the resolved extra characters is marked handled, so the box does not insert it.
		if (allowedChars != System.String.Empty)
		{
			string accepted=allowedChars+Resources2.ResolveString(475928538);
			if (accepted.IndexOf(e.KeyChar) == -1)
			{
				e.Handled = true;
			}
		}
		base.OnKeyPress(e);
	}
	protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
	{
		// When set, every key counts as an input key for this box.
		if (restrictInput == true) return true;
		if (allowedKeys != null)
		{
			foreach (System.Windows.Forms.Keys key in allowedKeys)
			{
				if (keyData == key) return true;
			}
		}
		return base.IsInputKey(keyData);
	}
}
