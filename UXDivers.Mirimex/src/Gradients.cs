using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace UXDivers.Mirimex;

/// <summary>
/// One colour of a LinearGradient. A Position between 0 and 1 places it; without one, the colours
/// are spread evenly in their order.
/// </summary>
public class GradientColor : BindableObject
{
    public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(GradientColor), null,
        propertyChanged: (b, o, n) => ((GradientColor)b).Changed?.Invoke(b, EventArgs.Empty));

    /// <summary>
    /// -1 marks "no position"; ToBrush treats any negative value as unset.
    /// </summary>
    public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(double), typeof(GradientColor), -1d,
        propertyChanged: (b, o, n) => ((GradientColor)b).Changed?.Invoke(b, EventArgs.Empty));

    public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }

    public double Position { get => (double)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }

    internal event EventHandler Changed;
}

/// <summary>
/// A top-to-bottom gradient of Colors, turned into MAUI's LinearGradientBrush where it is applied.
/// </summary>
[ContentProperty(nameof(Colors))]
public class LinearGradient : BindableObject
{
    public LinearGradient()
    {
        Colors.CollectionChanged += OnColorsChanged;
    }

    public ObservableCollection<GradientColor> Colors { get; } = new ObservableCollection<GradientColor>();

    internal event EventHandler Changed;

    void OnColorsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // OldItems or NewItems may be null for a given change, hence the empty fallbacks. Only
        // colours in the list stay hooked.
        foreach (GradientColor color in e.OldItems ?? Array.Empty<GradientColor>())
            color.Changed -= OnColorChanged;
        foreach (GradientColor color in e.NewItems ?? Array.Empty<GradientColor>())
            color.Changed += OnColorChanged;
        // Any change to the list raises Changed once, a move or replace included.
        OnColorChanged(this, EventArgs.Empty);
    }

    void OnColorChanged(object sender, EventArgs e) => Changed?.Invoke(this, EventArgs.Empty);

    public LinearGradientBrush ToBrush()
    {
        // The points are relative, so (0,0) to (0,1) runs from top to bottom at any size.
        var brush = new LinearGradientBrush { StartPoint = new Point(0, 0), EndPoint = new Point(0, 1) };
        for (int i = 0; i < Colors.Count; i++)
        {
            var color = Colors[i];
            // Three colours without positions get 0, 0.5 and 1; a single one gets 0. Set positions
            // are kept as they are, and unset ones still follow their index.
            var offset = color.Position >= 0 ? color.Position : (Colors.Count > 1 ? (double)i / (Colors.Count - 1) : 0);
            // A colour left null becomes a transparent stop rather than being skipped.
            brush.GradientStops.Add(new GradientStop(color.Color ?? Microsoft.Maui.Graphics.Colors.Transparent, (float)offset));
        }
        return brush;
    }
}
