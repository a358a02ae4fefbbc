/*
 * Checks SortedTreeMap's key order, seeking, refusal of duplicates and removal, and the
 * FoodCategory registry's lookups by key and by name.
 */
using System.Collections;
using Xunit;

public class CollectionTests
{
    [Fact]
    public void SortedTreeMapWalksInKeyOrderAndRefusesDuplicates()
    {
        SortedTreeMap map = new SortedTreeMap();
        foreach (int k in new int[] { 5, 1, 9, 3, 7 }) map.Add(k, "v" + k);
        ArrayList all = new ArrayList();
        foreach (object v in map) all.Add(v);
        Assert.Equal(new object[] { "v1", "v3", "v5", "v7", "v9" }, all.ToArray());
        // Key 4 is absent, so the walk starts at the next larger key, 5.
        IEnumerator from = map.GetEnumeratorFrom(4);
        Assert.True(from.MoveNext());
        Assert.Equal("v5", from.Current);
        // A second add of a key throws ApplicationFailure and leaves the first value in place.
        Assert.Throws<ApplicationFailure>(() => map.Add(5, "again"));
        Assert.Equal("v5", map.GetValue(5));
        Assert.Null(map.GetValue(4));
        Assert.Equal("v3", map.Remove(3));
        Assert.False(map.ContainsKey(3));
    }

    [Fact]
    public void NameIndexedListFindsByKeyAndNameIgnoringCase()
    {
        // The key lookup ignores case, as "METRIC" shows.
        Assert.Same(FoodCategory.Metric, FoodCategory.Registry.FindByKey("METRIC"));
        Assert.Same(FoodCategory.Custom, FoodCategory.Registry.FindByName("Custom"));
        Assert.Null(FoodCategory.Registry.FindByKey("nothing"));
        Assert.Equal(3, FoodCategory.Default.GetIndex());
    }
}
