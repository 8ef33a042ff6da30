/*
 * Nests a Label holding the glyph inside a Border that draws the icon background, and makes that
 * Border this view's content. Every bindable property shares one change callback, Update, which
 * copies all values onto the label and the border and then reapplies the outer rounding. The size
 * change handler reapplies only the rounding, because a circular radius depends on the current
 * size.
 */
using Microsoft.Maui.Controls.Shapes;

namespace UXDivers.Mirimex;

/// <summary>
/// A font icon (IconText in IconFontFamily) on a rounded background. The background (colour,
/// opacity, padding, radius or circle) sits at IconHorizontalOptions/IconVerticalOptions inside the
/// control; the glyph is placed in it by the LabelIcon* options. The whole control is rounded by
/// CornerRadius, or made round by IsCircular.
/// </summary>
public class RoundedIcon : ContentView
{
    public static readonly BindableProperty IconTextProperty = Create(nameof(IconText), typeof(string), null);
    public static readonly BindableProperty IconColorProperty = Create(nameof(IconColor), typeof(Color), null);
    public static readonly BindableProperty IconFontFamilyProperty = Create(nameof(IconFontFamily), typeof(string), null);
    public static readonly BindableProperty IconFontSizeProperty = Create(nameof(IconFontSize), typeof(double), 14d);
    public static readonly BindableProperty IconBackgroundColorProperty = Create(nameof(IconBackgroundColor), typeof(Color), null);
    public static readonly BindableProperty IconBackgroundOpacityProperty = Create(nameof(IconBackgroundOpacity), typeof(double), 1d);
    public static readonly BindableProperty IconBackgroundCornerRadiusProperty = Create(nameof(IconBackgroundCornerRadius), typeof(double), 0d);
    public static readonly BindableProperty IsIconBackgroundCircularProperty = Create(nameof(IsIconBackgroundCircular), typeof(bool), false);
    public static readonly BindableProperty IconPaddingProperty = Create(nameof(IconPadding), typeof(Thickness), default(Thickness));
    /// <summary>
    /// Place the background within the control; the LabelIcon options below place the glyph within
    /// the background.
    /// </summary>
    public static readonly BindableProperty IconHorizontalOptionsProperty = Create(nameof(IconHorizontalOptions), typeof(LayoutOptions), LayoutOptions.Fill);
    public static readonly BindableProperty IconVerticalOptionsProperty = Create(nameof(IconVerticalOptions), typeof(LayoutOptions), LayoutOptions.Fill);
    public static readonly BindableProperty LabelIconHorizontalOptionsProperty = Create(nameof(LabelIconHorizontalOptions), typeof(LayoutOptions), LayoutOptions.Center);
    public static readonly BindableProperty LabelIconVerticalOptionsProperty = Create(nameof(LabelIconVerticalOptions), typeof(LayoutOptions), LayoutOptions.Center);
    public static readonly BindableProperty LabelIconHorizontalTextAlignmentProperty = Create(nameof(LabelIconHorizontalTextAlignment), typeof(TextAlignment), TextAlignment.Center);
    public static readonly BindableProperty LabelIconVerticalTextAlignmentProperty = Create(nameof(LabelIconVerticalTextAlignment), typeof(TextAlignment), TextAlignment.Center);
    public static readonly BindableProperty CornerRadiusProperty = Create(nameof(CornerRadius), typeof(CornerRadius), default(CornerRadius));
    /// <summary>
    /// When true, this overrides CornerRadius with a radius computed from the control's current
    /// size.
    /// </summary>
    public static readonly BindableProperty IsCircularProperty = Create(nameof(IsCircular), typeof(bool), false);

    static BindableProperty Create(string name, Type type, object defaultValue) =>
        BindableProperty.Create(name, type, typeof(RoundedIcon), defaultValue, propertyChanged: (b, o, n) => ((RoundedIcon)b).Update());

    /// <summary>
    /// A stroke thickness of 0 means the border draws no outline, only its background in its stroke
    /// shape.
    /// </summary>
    readonly Border _background = new Border { StrokeThickness = 0 };
    readonly Label _icon = new Label();

    /// <summary>
    /// Update runs here because default values raise no change callback. Without this call, the
    /// label and border would never receive defaults such as the centred glyph and the Fill
    /// options.
    /// </summary>
    public RoundedIcon()
    {
        _background.Content = _icon;
        Content = _background;
        // The circular radius depends on the control's size, which is only known after layout and
        // changes with it.
        SizeChanged += (s, e) => UpdateShape();
        Update();
    }

    public string IconText { get => (string)GetValue(IconTextProperty); set => SetValue(IconTextProperty, value); }
    public Color IconColor { get => (Color)GetValue(IconColorProperty); set => SetValue(IconColorProperty, value); }
    public string IconFontFamily { get => (string)GetValue(IconFontFamilyProperty); set => SetValue(IconFontFamilyProperty, value); }
    public double IconFontSize { get => (double)GetValue(IconFontSizeProperty); set => SetValue(IconFontSizeProperty, value); }
    public Color IconBackgroundColor { get => (Color)GetValue(IconBackgroundColorProperty); set => SetValue(IconBackgroundColorProperty, value); }
    public double IconBackgroundOpacity { get => (double)GetValue(IconBackgroundOpacityProperty); set => SetValue(IconBackgroundOpacityProperty, value); }
    public double IconBackgroundCornerRadius { get => (double)GetValue(IconBackgroundCornerRadiusProperty); set => SetValue(IconBackgroundCornerRadiusProperty, value); }
    public bool IsIconBackgroundCircular { get => (bool)GetValue(IsIconBackgroundCircularProperty); set => SetValue(IsIconBackgroundCircularProperty, value); }
    public Thickness IconPadding { get => (Thickness)GetValue(IconPaddingProperty); set => SetValue(IconPaddingProperty, value); }
    public LayoutOptions IconHorizontalOptions { get => (LayoutOptions)GetValue(IconHorizontalOptionsProperty); set => SetValue(IconHorizontalOptionsProperty, value); }
    public LayoutOptions IconVerticalOptions { get => (LayoutOptions)GetValue(IconVerticalOptionsProperty); set => SetValue(IconVerticalOptionsProperty, value); }
    public LayoutOptions LabelIconHorizontalOptions { get => (LayoutOptions)GetValue(LabelIconHorizontalOptionsProperty); set => SetValue(LabelIconHorizontalOptionsProperty, value); }
    public LayoutOptions LabelIconVerticalOptions { get => (LayoutOptions)GetValue(LabelIconVerticalOptionsProperty); set => SetValue(LabelIconVerticalOptionsProperty, value); }
    public TextAlignment LabelIconHorizontalTextAlignment { get => (TextAlignment)GetValue(LabelIconHorizontalTextAlignmentProperty); set => SetValue(LabelIconHorizontalTextAlignmentProperty, value); }
    public TextAlignment LabelIconVerticalTextAlignment { get => (TextAlignment)GetValue(LabelIconVerticalTextAlignmentProperty); set => SetValue(LabelIconVerticalTextAlignmentProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public bool IsCircular { get => (bool)GetValue(IsCircularProperty); set => SetValue(IsCircularProperty, value); }

    /// <summary>
    /// Rewrites every label and border value, not just the one that changed, so both objects match
    /// the current properties after any change.
    /// </summary>
    void Update()
    {
        _icon.Text = IconText;
        _icon.TextColor = IconColor;
        _icon.FontFamily = IconFontFamily;
        _icon.FontSize = IconFontSize;
        _icon.HorizontalOptions = LabelIconHorizontalOptions;
        _icon.VerticalOptions = LabelIconVerticalOptions;
        _icon.HorizontalTextAlignment = LabelIconHorizontalTextAlignment;
        _icon.VerticalTextAlignment = LabelIconVerticalTextAlignment;

        // IconBackgroundOpacity is set as the Border's own Opacity rather than as the alpha of its
        // colour.
        _background.BackgroundColor = IconBackgroundColor;
        _background.Opacity = IconBackgroundOpacity;
        _background.Padding = IconPadding;
        // With the default Fill options the background covers the whole control. Other options
        // shrink it towards its content plus IconPadding.
        _background.HorizontalOptions = IconHorizontalOptions;
        _background.VerticalOptions = IconVerticalOptions;
        // A new shape object is assigned on each update. IsIconBackgroundCircular takes precedence
        // over IconBackgroundCornerRadius, which gives a single radius to all four corners.
        _background.StrokeShape = IsIconBackgroundCircular ? new Ellipse() : new RoundRectangle { CornerRadius = IconBackgroundCornerRadius };
        // Also called here, so toggling IsCircular or changing CornerRadius takes effect without
        // waiting for a size change.
        UpdateShape();
    }

    /// <summary>
    /// Width and Height are -1 before the first layout, and the Math.Max clamp turns that into a
    /// radius of 0 instead of a negative one. Example: a 40 by 60 control gets a radius of 40 / 2 =
    /// 20.
    /// </summary>
    void UpdateShape()
    {
        // A circle is a radius of half the smaller side.
        var radius = IsCircular ? new CornerRadius(Math.Max(Math.Min(Width, Height), 0) / 2) : CornerRadius;
        // The radius goes to the kit's Effects helper for the control as a whole, separately from
        // the Border's own stroke shape.
        UXDivers.Mirimex.Effects.ApplyCornerRadius(this, radius);
    }
}
