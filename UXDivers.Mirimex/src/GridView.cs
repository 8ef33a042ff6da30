/*
 * Builds a grid of templated item views from the bound items. Any change to ItemsSource,
 * ItemTemplate, ColumnCount or ItemHeightAuto, and any change event raised by an observable
 * ItemsSource, runs Build. Build clears all children, rows and columns and creates them again from
 * the current items. Each item view gets its item as binding context and a tap recognizer that
 * reads ItemClickCommand at tap time.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;

namespace UXDivers.Mirimex;

/// <summary>
/// Lays out one ItemTemplate view per item of ItemsSource in ColumnCount columns, row by row, and
/// runs ItemClickCommand with the item that is tapped. Rows size to their items when ItemHeightAuto
/// is true and share the height otherwise.
/// </summary>
public class GridView : Grid
{
    public static readonly BindableProperty ItemsSourceProperty = Create(nameof(ItemsSource), typeof(IEnumerable), null);
    public static readonly BindableProperty ItemTemplateProperty = Create(nameof(ItemTemplate), typeof(DataTemplate), null);
    public static readonly BindableProperty ColumnCountProperty = Create(nameof(ColumnCount), typeof(int), 1);
    public static readonly BindableProperty ItemHeightAutoProperty = Create(nameof(ItemHeightAuto), typeof(bool), false);
    /// <summary>
    /// Has no change callback, so setting the command leaves the built views in place; the next tap
    /// uses the new value.
    /// </summary>
    public static readonly BindableProperty ItemClickCommandProperty = BindableProperty.Create(nameof(ItemClickCommand), typeof(ICommand), typeof(GridView));

    static BindableProperty Create(string name, Type type, object defaultValue) =>
        BindableProperty.Create(name, type, typeof(GridView), defaultValue, propertyChanged: OnLayoutPropertyChanged);

    public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public int ColumnCount { get => (int)GetValue(ColumnCountProperty); set => SetValue(ColumnCountProperty, value); }
    public bool ItemHeightAuto { get => (bool)GetValue(ItemHeightAutoProperty); set => SetValue(ItemHeightAutoProperty, value); }
    public ICommand ItemClickCommand { get => (ICommand)GetValue(ItemClickCommandProperty); set => SetValue(ItemClickCommandProperty, value); }

    static void OnLayoutPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (GridView)bindable;
        if (oldValue is INotifyCollectionChanged oldCollection)
            oldCollection.CollectionChanged -= view.OnItemsChanged;
        // The equality check limits subscriptions to ItemsSource values. The unsubscribe above
        // runs for whichever property changed, so a replaced collection stops triggering rebuilds.
        if (newValue is INotifyCollectionChanged newCollection && newValue == view.ItemsSource)
            newCollection.CollectionChanged += view.OnItemsChanged;
        view.Build();
    }

    void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Build();

    void Build()
    {
        Children.Clear();
        RowDefinitions.Clear();
        ColumnDefinitions.Clear();
        if (ItemsSource == null || ItemTemplate == null)
            return;

        // A ColumnCount of zero or less is treated as a single column.
        var columns = Math.Max(ColumnCount, 1);
        for (int c = 0; c < columns; c++)
            ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

        int index = 0;
        foreach (var item in ItemsSource)
        {
            // A row is added at each index that starts a row. With 3 columns and 7 items, rows are
            // added at indexes 0, 3 and 6, giving 3 rows.
            if (index % columns == 0)
                RowDefinitions.Add(new RowDefinition(ItemHeightAuto ? GridLength.Auto : GridLength.Star));

            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            // Template content that is not a View adds nothing, but index still advances, so the
            // cell it would have filled stays empty.
            if (template.CreateContent() is View view)
            {
                view.BindingContext = item;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) =>
                {
                    // Comparing with true also covers a null command, in which case the tap does
                    // nothing.
                    if (ItemClickCommand?.CanExecute(item) == true)
                        ItemClickCommand.Execute(item);
                };
                view.GestureRecognizers.Add(tap);
                // Index 4 with 3 columns lands in row 4 / 3 = 1, column 4 % 3 = 1.
                SetRow((BindableObject)view, index / columns);
                SetColumn((BindableObject)view, index % columns);
                Children.Add(view);
            }
            index++;
        }
    }
}
