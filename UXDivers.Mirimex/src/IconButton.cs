/*
 * Extends Button with four icon properties that share one change callback, UpdateIcon. Whenever
 * any of them changes, UpdateIcon replaces the button's ImageSource with a new FontImageSource
 * built from all four values. A separate TextTransform property in the kit's own enum is forwarded
 * to the base Button.
 */
namespace UXDivers.Mirimex;

/// <summary>
/// A button with a font icon before its text: the icon is MAUI's FontImageSource made of IconText,
/// IconFontFamily, IconFontSize and IconColor.
/// </summary>
public class IconButton : Button
{
    public static readonly BindableProperty IconTextProperty = Create(nameof(IconText), typeof(string), null);
    public static readonly BindableProperty IconColorProperty = Create(nameof(IconColor), typeof(Color), null);
    public static readonly BindableProperty IconFontFamilyProperty = Create(nameof(IconFontFamily), typeof(string), null);
    public static readonly BindableProperty IconFontSizeProperty = Create(nameof(IconFontSize), typeof(double), 14d);

    /// <summary>
    /// The casing of the button's text, in the kit's names (the same values as MAUI's TextTransform).
    /// </summary>
    public enum IconButtonTextTransform
    {
        None,
        Default,
        Lowercase,
        Uppercase
    }

    /// <summary>
    /// Hides Button.TextTransform and forwards each change to it by casting through int, which
    /// relies on both enums listing the same members in the same order. The initial Default value
    /// raises no callback, so the base property keeps its own value until this one is set.
    /// </summary>
    public static new readonly BindableProperty TextTransformProperty = BindableProperty.Create(nameof(TextTransform), typeof(IconButtonTextTransform), typeof(IconButton),
        IconButtonTextTransform.Default, propertyChanged: (b, o, n) => ((Button)b).TextTransform = (TextTransform)(int)(IconButtonTextTransform)n);

    public new IconButtonTextTransform TextTransform { get => (IconButtonTextTransform)GetValue(TextTransformProperty); set => SetValue(TextTransformProperty, value); }

    static BindableProperty Create(string name, Type type, object defaultValue) =>
        BindableProperty.Create(name, type, typeof(IconButton), defaultValue, propertyChanged: (b, o, n) => ((IconButton)b).UpdateIcon());

    public string IconText { get => (string)GetValue(IconTextProperty); set => SetValue(IconTextProperty, value); }
    public Color IconColor { get => (Color)GetValue(IconColorProperty); set => SetValue(IconColorProperty, value); }
    public string IconFontFamily { get => (string)GetValue(IconFontFamilyProperty); set => SetValue(IconFontFamilyProperty, value); }
    public double IconFontSize { get => (double)GetValue(IconFontSizeProperty); set => SetValue(IconFontSizeProperty, value); }

    void UpdateIcon()
    {
        // A null or empty IconText removes the icon. Otherwise all four values are read fresh, so
        // setting IconColor alone still rebuilds the icon with the current glyph, family and size.
        ImageSource = string.IsNullOrEmpty(IconText) ? null : new FontImageSource
        {
            Glyph = IconText,
            FontFamily = IconFontFamily,
            Size = IconFontSize,
            Color = IconColor
        };
    }
}
