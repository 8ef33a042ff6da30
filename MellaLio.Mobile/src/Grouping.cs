using System.Collections;
using System.Collections.ObjectModel;

namespace MellaLio.Mobile;

/// <summary>
/// A group without a key: one row of items (ListToGroupsConverter).
/// </summary>
public class Grouping<TItems> : ObservableCollection<object> where TItems : IEnumerable
{
    public Grouping(TItems items) : base(items.Cast<object>())
    {
    }
}
