namespace DietOrganizer
{
	/// <summary>
	/// Fixed strings of the program that are not part of the hidden string table.
	/// </summary>
	public sealed class str
	{
		/// <summary>The name under which a StyleRegistry keeps its root style.</summary>
		public const string generalDirectory = "General";
	}
}
