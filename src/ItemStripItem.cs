public partial class ItemStrip
{
    public sealed partial class ListItem
    {
        public object GetTag()
        {
            return Tag;
        }

        public void SetTag(object value)
        {
            Tag = value;
        }
    }

    /// <summary>The strip's items in order; an added item takes the next index.</summary>
    public sealed partial class ItemCollection
    {
        public void Add(ListItem item)
        {
            item.Index = owner.Items.Count;
            owner.Items.Add(item);
            owner.RefreshLayout();
        }

        /// <summary>Null for an index with no item, so an empty strip has no selected item.</summary>
        public ListItem GetAt(int index)
        {
            if (index < 0 || index >= owner.Items.Count) return null;
            return (ListItem)owner.Items[index];
        }
    }
}
