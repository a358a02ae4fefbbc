/// <summary>
/// The editor of a chart definition: it fills its controls from the definition and stores them
/// back.
/// </summary>
public interface IProfileEditor
{
	void LoadItem(RecordBase item);

	void SaveItem(RecordBase item);
}
