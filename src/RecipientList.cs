using System.Collections;

/// <summary>
/// The collection holds MapiRecipient objects, which MapiRecipArray reads back in enumeration
/// order.
/// </summary>
[System.Reflection.DefaultMember("Item")]
public sealed class RecipientList : CollectionBase
{
	public RecipientList()
	{
	}
}
