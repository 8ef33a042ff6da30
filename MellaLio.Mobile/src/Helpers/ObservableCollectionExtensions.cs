using System.Collections.ObjectModel;

namespace MellaLio.Mobile.Helpers;

/// <summary>
/// Bulk adds for the bound lists.
/// </summary>
public static class ObservableCollectionExtensions
{
    /// <summary>
    /// Appends the items in order, one change notification each.
    /// </summary>
    public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
    {
        foreach (var item in items)
            collection.Add(item);
    }
}
