/*
 * Draws a chip as a horizontal stack of an icon label and a text label. Each label is bound back
 * to the Tag's own bindable properties, so setting Text, Icon or a size on the Tag updates the
 * inner labels. TextColor colours both labels. The icon label starts hidden and shows only while
 * Icon holds a non-empty string.
 */
namespace MellaLio.Mobile;

/// <summary>
/// A small chip: an optional icon in front of a short text, on the tag's background colour.
/// </summary>
public class Tag : ContentView
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Tag));

    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Tag));

    /// <summary>
    /// The text and icon font sizes both default to 12 when not set.
    /// </summary>
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Tag), 12d);

    public static readonly BindableProperty TextMarginProperty = BindableProperty.Create(nameof(TextMargin), typeof(Thickness), typeof(Tag), default(Thickness));

    /// <summary>
    /// The change callback toggles the icon label: null or an empty string hides it, and any other
    /// text shows it.
    /// </summary>
    public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(Tag),
                                                                                   propertyChanged: (bindable, _, newValue) => ((Tag)bindable)._icon.IsVisible = !string.IsNullOrEmpty((string)newValue));

    public static readonly BindableProperty IconFontSizeProperty = BindableProperty.Create(nameof(IconFontSize), typeof(double), typeof(Tag), 12d);

    /// <summary>
    /// The icon label is kept as a field because the Icon change callback must reach it; the text
    /// label needs no field.
    /// </summary>
    private readonly Label _icon;

    public Tag()
    {
        _icon = new Label { IsVisible = false, FontFamily = "FontawesomeRegularPro", VerticalOptions = LayoutOptions.Center };
        // Using source: this binds to the Tag itself, not to its BindingContext, so the inner
        // labels follow the Tag's properties whatever context the page passes down.
        _icon.SetBinding(Label.TextProperty, new Binding(nameof(Icon), source: this));
        _icon.SetBinding(Label.FontSizeProperty, new Binding(nameof(IconFontSize), source: this));
        _icon.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));

        var text = new Label { VerticalOptions = LayoutOptions.Center };
        text.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
        text.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
        text.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
        // TextMargin moves only the text label, adding to the 4-unit spacing between the icon and
        // the text.
        text.SetBinding(View.MarginProperty, new Binding(nameof(TextMargin), source: this));

        Content = new HorizontalStackLayout { Spacing = 4, Children = { _icon, text } };
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }

    public double FontSize
    {
        get => (double)GetValue(FontSizeProperty);
        set => SetValue(FontSizeProperty, value);
    }

    public Thickness TextMargin
    {
        get => (Thickness)GetValue(TextMarginProperty);
        set => SetValue(TextMarginProperty, value);
    }

    public string Icon
    {
        get => (string)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public double IconFontSize
    {
        get => (double)GetValue(IconFontSizeProperty);
        set => SetValue(IconFontSizeProperty, value);
    }
}
