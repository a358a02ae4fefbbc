/*
 * Typed CollectionBase of MapiRecipient entries, which MapiRecipArray enumerates; the indexer
 * casts the stored objects back.
 */
using System.Collections;

public sealed class RecipientList : CollectionBase
{
	public RecipientList()
	{
	}

	public MapiRecipient this[int index]
	{
		get { return (MapiRecipient)List[index]; }
	}

	public int Add(MapiRecipient recipient)
	{
		return List.Add(recipient);
	}
}
