/*
 * Rebuilds the whole row of star labels on every property change. It also builds them once in the
 * constructor, because default values raise no change callback.
 */
namespace UXDivers.Mirimex;

/// <summary>
/// A row of Max stars, filled in proportion to Value out of MaxValue (MaxValue defaults to Max):
/// Value 4.5 of 5 gives four full stars and a half one.
/// </summary>
public class Rating : HorizontalStackLayout
{
    public static readonly BindableProperty ValueProperty = Create(nameof(Value), typeof(double), 0d);
    public static readonly BindableProperty MaxProperty = Create(nameof(Max), typeof(int), 5);
    public static readonly BindableProperty MaxValueProperty = Create(nameof(MaxValue), typeof(double), -1d);
    public static readonly BindableProperty IconFontSizeProperty = Create(nameof(IconFontSize), typeof(double), 20d);

    static BindableProperty Create(string name, Type type, object defaultValue) =>
        BindableProperty.Create(name, type, typeof(Rating), defaultValue, propertyChanged: (b, o, n) => ((Rating)b).Update());

    public Rating()
    {
        Update();
    }

    public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    public int Max { get => (int)GetValue(MaxProperty); set => SetValue(MaxProperty, value); }
    public double MaxValue { get => (double)GetValue(MaxValueProperty); set => SetValue(MaxValueProperty, value); }
    public double IconFontSize { get => (double)GetValue(IconFontSizeProperty); set => SetValue(IconFontSizeProperty, value); }

    void Update()
    {
        // MaxValue defaults to -1, so any MaxValue of zero or less falls back to Max.
        var maxValue = MaxValue > 0 ? MaxValue : Max;
        // Rescales Value to a star count. For example, 3 out of a MaxValue of 10 with Max 5 gives
        // 1.5 stars: one full, one half and three empty.
        var stars = maxValue > 0 ? Value / maxValue * Max : 0;
        Children.Clear();
        for (int i = 0; i < Max; i++)
        {
            // Star i is full once the count reaches i + 1, and half from i + 0.5. With 4.5 stars,
            // star 4 gets fill 0.5 and is drawn half.
            var fill = stars - i;
            var glyph = fill >= 1 ? "★" : fill >= 0.5 ? "⯪" : "☆";
            Children.Add(new Label { Text = glyph, FontSize = IconFontSize, VerticalOptions = LayoutOptions.Center });
        }
    }
}
