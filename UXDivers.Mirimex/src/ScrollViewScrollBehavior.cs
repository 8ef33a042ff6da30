namespace UXDivers.Mirimex;

/// <summary>
/// Follows the scroll position of the ScrollView it is attached to, as ScrollX and ScrollY, so
/// other elements can bind to it (e.g. a header that fades as the page scrolls).
/// </summary>
public class ScrollViewScrollBehavior : Behavior<ScrollView>
{
    static readonly BindablePropertyKey ScrollXPropertyKey = BindableProperty.CreateReadOnly(nameof(ScrollX), typeof(double), typeof(ScrollViewScrollBehavior), 0d);
    static readonly BindablePropertyKey ScrollYPropertyKey = BindableProperty.CreateReadOnly(nameof(ScrollY), typeof(double), typeof(ScrollViewScrollBehavior), 0d);

    public static readonly BindableProperty ScrollXProperty = ScrollXPropertyKey.BindableProperty;
    public static readonly BindableProperty ScrollYProperty = ScrollYPropertyKey.BindableProperty;

    public double ScrollX => (double)GetValue(ScrollXProperty);
    public double ScrollY => (double)GetValue(ScrollYProperty);

    protected override void OnAttachedTo(ScrollView bindable)
    {
        base.OnAttachedTo(bindable);
        bindable.Scrolled += OnScrolled;
    }

    protected override void OnDetachingFrom(ScrollView bindable)
    {
        bindable.Scrolled -= OnScrolled;
        base.OnDetachingFrom(bindable);
    }

    void OnScrolled(object sender, ScrolledEventArgs e)
    {
        SetValue(ScrollXPropertyKey, e.ScrollX);
        SetValue(ScrollYPropertyKey, e.ScrollY);
    }
}
