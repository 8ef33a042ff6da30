using System.Windows.Input;

namespace UXDivers.Mirimex;

/// <summary>
/// A tappable view that runs Command; TintColor is the colour its content is drawn in.
/// </summary>
public class PathButton : ContentView
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(PathButton));

    public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(PathButton), null);

    public PathButton()
    {
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
        GestureRecognizers.Add(tap);
    }

    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

    public Color TintColor { get => (Color)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }
}

/// <summary>
/// The touch highlight of a control: EffectColor at EffectStrength. Drawn by a platform effect, so
/// here it only carries its values.
/// </summary>
public class HighlightEffect : RoutingEffect
{
    public Color EffectColor { get; set; }

    public double EffectStrength { get; set; }
}

/// <summary>
/// The shadow under an element: Opacity of the shadow, with the element's CornerRadius and
/// BackgroundColor. Set on an element through Mirimex.Effect.
/// </summary>
public class Elevation : BindableObject
{
    public Color BackgroundColor { get; set; }

    public CornerRadius CornerRadius { get; set; }

    public double Opacity { get; set; }
}

/// <summary>
/// The kit's effect slot on any element; an Elevation there is applied through the element's
/// Shadow, Background and corner radius.
/// </summary>
public static class Mirimex
{
    public static readonly BindableProperty EffectProperty = BindableProperty.CreateAttached("Effect", typeof(Elevation), typeof(Mirimex), null,
        propertyChanged: (b, o, n) => ApplyElevation(b as VisualElement, n as Elevation));

    public static Elevation GetEffect(BindableObject view) => (Elevation)view.GetValue(EffectProperty);

    public static void SetEffect(BindableObject view, Elevation value) => view.SetValue(EffectProperty, value);

    static void ApplyElevation(VisualElement view, Elevation elevation)
    {
        if (view == null || elevation == null)
            return;

        if (elevation.BackgroundColor != null)
            view.BackgroundColor = elevation.BackgroundColor;
        UXDivers.Mirimex.Effects.ApplyShadowOpacity(view, elevation.Opacity);
        UXDivers.Mirimex.Effects.SetCornerRadius(view, elevation.CornerRadius);
    }
}
