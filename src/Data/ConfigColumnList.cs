using System.Collections;

namespace DietDiary.Data
{
	/// <summary>
	/// The columns of a grid as the profile keeps them: ids in display order with their widths.
	/// </summary>
	public sealed class ConfigColumnList
	{
		private ArrayList ids;
		private Hashtable widths;

		public ConfigColumnList()
		{
			ids = new ArrayList();
			widths = new Hashtable();
		}

		public int Count
		{
			get { return ids.Count; }
		}

		public string GetId(int index)
		{
			return (string)ids[index];
		}

		public int GetWidth(int index)
		{
			return (int)widths[ids[index]];
		}

		/// <summary>
		/// Sets the width of the column; an unknown id is appended as the last column.
		/// </summary>
		public void SetWidth(string id, int width)
		{
			if (!widths.ContainsKey(id))
				ids.Add(id);
			widths[id] = width;
		}
	}
}
