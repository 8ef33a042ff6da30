using System.Collections.ObjectModel;

namespace MellaLio.Mobile.Helpers;

/// <summary>
/// A group for grouped lists: the items, with the Key that the group header shows.
/// </summary>
public class Grouping<TKey, TItem> : ObservableCollection<TItem>
{
    public TKey Key { get; }

    public Grouping(TKey key, IEnumerable<TItem> items) : base(items)
    {
        Key = key;
    }
}
