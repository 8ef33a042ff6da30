/*
 * Adds row colouring settings to a CollectionView: one colour for even rows, one for odd rows and
 * one for the row at SelectedItemPosition, plus an event that carries a point to scroll to. The
 * class only stores these values as bindable properties without change callbacks. It paints
 * nothing itself, so whatever draws the rows must read them.
 */
namespace UXDivers.Mirimex;

/// <summary>
/// A CollectionView whose rows alternate EvenRowsBackgroundColor and OddRowsBackgroundColor, with
/// the row at SelectedItemPosition in SelectedItemBackgroundColor. The rows are painted by the
/// platform handler (Android), which also scrolls to a point when ScrollToPointRequested is raised.
/// </summary>
public class StripedCollectionView : CollectionView
{
    /// <summary>
    /// Defaults to -1. The setter does no range check, so a position past the last row is stored as
    /// given.
    /// </summary>
    public static readonly BindableProperty SelectedItemPositionProperty = BindableProperty.Create(nameof(SelectedItemPosition), typeof(int), typeof(StripedCollectionView), -1);

    public static readonly BindableProperty SelectedItemBackgroundColorProperty = BindableProperty.Create(nameof(SelectedItemBackgroundColor), typeof(Color), typeof(StripedCollectionView), null);

    /// <summary>
    /// Both stripe colours default to null, and this class supplies no fallback for them.
    /// </summary>
    public static readonly BindableProperty EvenRowsBackgroundColorProperty = BindableProperty.Create(nameof(EvenRowsBackgroundColor), typeof(Color), typeof(StripedCollectionView), null);

    public static readonly BindableProperty OddRowsBackgroundColorProperty = BindableProperty.Create(nameof(OddRowsBackgroundColor), typeof(Color), typeof(StripedCollectionView), null);

    public int SelectedItemPosition { get => (int)GetValue(SelectedItemPositionProperty); set => SetValue(SelectedItemPositionProperty, value); }

    public Color SelectedItemBackgroundColor { get => (Color)GetValue(SelectedItemBackgroundColorProperty); set => SetValue(SelectedItemBackgroundColorProperty, value); }

    public Color EvenRowsBackgroundColor { get => (Color)GetValue(EvenRowsBackgroundColorProperty); set => SetValue(EvenRowsBackgroundColorProperty, value); }

    public Color OddRowsBackgroundColor { get => (Color)GetValue(OddRowsBackgroundColorProperty); set => SetValue(OddRowsBackgroundColorProperty, value); }

    public event EventHandler<StripedCollectionViewScrollToPointRequestedEventArgs> ScrollToPointRequested;
}

/// <summary>
/// Carries one point, set in the constructor and read-only afterwards.
/// </summary>
public class StripedCollectionViewScrollToPointRequestedEventArgs : EventArgs
{
    public StripedCollectionViewScrollToPointRequestedEventArgs(Point point)
    {
        Point = point;
    }

    public Point Point { get; }
}
