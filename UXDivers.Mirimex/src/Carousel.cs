namespace UXDivers.Mirimex;

/// <summary>
/// The kit's carousel: MAUI's CarouselView (items, template, loop, indicator), which also takes a
/// Padding, as layouts do, through Layout.PaddingProperty.
/// </summary>
public class CarouselBase : CarouselView, IPaddingElement
{
    public Thickness Padding { get => (Thickness)GetValue(Microsoft.Maui.Controls.Layout.PaddingProperty); set => SetValue(Microsoft.Maui.Controls.Layout.PaddingProperty, value); }

    Thickness IPaddingElement.PaddingDefaultValueCreator() => default;

    void IPaddingElement.OnPaddingPropertyChanged(Thickness oldValue, Thickness newValue)
    {
    }
}

/// <summary>
/// A carousel that lets the next item peek in at the side by NextPeekPercentage of its width
/// (0.05 shows 5% of the next card).
/// </summary>
public class Carousel : CarouselBase
{
    public static readonly BindableProperty NextPeekPercentageProperty = BindableProperty.Create(nameof(NextPeekPercentage), typeof(double), typeof(Carousel), 0d,
        propertyChanged: (b, o, n) => ((Carousel)b).UpdatePeek());

    public Carousel()
    {
        SizeChanged += (s, e) => UpdatePeek();
    }

    public double NextPeekPercentage { get => (double)GetValue(NextPeekPercentageProperty); set => SetValue(NextPeekPercentageProperty, value); }

    void UpdatePeek()
    {
        PeekAreaInsets = new Thickness(0, 0, Math.Max(Width, 0) * NextPeekPercentage, 0);
    }
}
