/// <summary>
/// A mail recipient with a name, an optional address and a recipient class that defaults to To.
/// ToRecipDesc turns it into the MAPI structure that MapiRecipArray writes to unmanaged memory.
/// </summary>
public sealed class MapiRecipient
{
	public string Name = null;

	public string Address = null;

	public ExportJob.RecipientClass RecipientType = ExportJob.RecipientClass.To;

	public MapiRecipient(string name)
	{
		Name = name;
	}

	public MapiRecipient(string name, string address)
	{
		Name = name;
		Address = address;
	}

	public MapiRecipient(string name, ExportJob.RecipientClass type)
	{
		Name = name;
		RecipientType = type;
	}

	public MapiRecipient(string name, string address, ExportJob.RecipientClass type)
	{
		Name = name;
		Address = address;
		RecipientType = type;
	}

	/// <summary>
	/// The MAPI form of this recipient, as MapiRecipArray copies it into unmanaged memory.
	/// </summary>
	public MapiNative.MapiRecipDesc ToRecipDesc()
	{
		MapiNative.MapiRecipDesc desc = new MapiNative.MapiRecipDesc();
		// The enum values are the MAPI class numbers themselves (To 1, Cc 2, Bcc 3), so a plain
		// cast is enough.
		desc.RecipClass = (int)RecipientType;
		desc.Name = Name;
		desc.Address = Address;
		return desc;
	}
}
