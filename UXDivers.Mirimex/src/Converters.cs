using System.Globalization;

namespace UXDivers.Mirimex;

/// <summary>
/// Turns true into false and false into true, both ways; anything that is not true (null included)
/// counts as false and gives true.
/// </summary>
public class NegateBooleanConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is not true;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is not true;
}

/// <summary>
/// A double resource that other resources or setters can name under another key.
/// </summary>
public class XamlDoubleAlias
{
    public double Value { get; set; }

    public static implicit operator double(XamlDoubleAlias alias) => alias.Value;
}

/// <summary>
/// A colour resource that is the same as another colour resource, under its own key.
/// </summary>
public class XamlColorAlias
{
    public Color Value { get; set; }

    public static implicit operator Color(XamlColorAlias alias) => alias.Value;
}

/// <summary>
/// The border drawn around entries and editors.
/// </summary>
public enum BorderStyle
{
    None,
    RoundRect
}

/// <summary>
/// A list of colours given out in turn, for example to the series of a chart; ResetSequence starts
/// again from the first.
/// </summary>
[ContentProperty(nameof(Items))]
public class ColorizePalette
{
    int _next;

    public IList<Color> Items { get; } = new List<Color>();

    public void ResetSequence() => _next = 0;
}
