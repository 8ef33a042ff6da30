namespace UXDivers.Mirimex.Charts;

/// <summary>
/// The view that a chart is drawn in. Its drawable reads the label font, antialiasing, the colour
/// theme and the progress (0 to 1) of the entry animation.
/// </summary>
public abstract class ChartBase : GraphicsView
{
    public static readonly BindableProperty AnimationProgressProperty = BindableProperty.Create(nameof(AnimationProgress), typeof(double), typeof(ChartBase), 1d,
        propertyChanged: (b, o, n) => ((ChartBase)b).Invalidate());

    public static readonly BindableProperty EnableAntialiasProperty = BindableProperty.Create(nameof(EnableAntialias), typeof(bool), typeof(ChartBase), true);

    public static readonly BindableProperty LabelFontFamilyProperty = BindableProperty.Create(nameof(LabelFontFamily), typeof(string), typeof(ChartBase), null);

    public static readonly BindableProperty LabelFontSizeProperty = BindableProperty.Create(nameof(LabelFontSize), typeof(double), typeof(ChartBase), 12d);

    public static readonly BindableProperty ThemeProperty = BindableProperty.Create(nameof(Theme), typeof(ColorizePalette), typeof(ChartBase), null);

    public double AnimationProgress { get => (double)GetValue(AnimationProgressProperty); set => SetValue(AnimationProgressProperty, value); }

    public bool EnableAntialias { get => (bool)GetValue(EnableAntialiasProperty); set => SetValue(EnableAntialiasProperty, value); }

    public string LabelFontFamily { get => (string)GetValue(LabelFontFamilyProperty); set => SetValue(LabelFontFamilyProperty, value); }

    public double LabelFontSize { get => (double)GetValue(LabelFontSizeProperty); set => SetValue(LabelFontSizeProperty, value); }

    public ColorizePalette Theme { get => (ColorizePalette)GetValue(ThemeProperty); set => SetValue(ThemeProperty, value); }
}

internal interface IChartDrawable<TOwner> : IDrawable
    where TOwner : ChartBase
{
    event EventHandler FinishedDrawingEvent;

    event EventHandler StartedDrawingEvent;

    TOwner Owner { get; }
}

/// <summary>
/// The canvas of one chart frame together with what was drawn on it, for accessibility.
/// </summary>
internal class SemanticCanvas
{
    public SemanticCanvas(ICanvas canvas)
    {
        Canvas = canvas;
    }

    public ICanvas Canvas { get; }

    /// <summary>
    /// Starts a new frame: nothing is recorded yet.
    /// </summary>
    public void Begin()
    {
    }
}

internal static class Drawing
{
    public static SizeF MeasureString(ICanvas canvas, string text, string fontFamily, double fontSize)
    {
        return canvas.GetStringSize(text, new Microsoft.Maui.Graphics.Font(fontFamily), (float)fontSize);
    }
}

/// <summary>
/// Stands in for MAUI's internal StringExtensions: the size of one character of the label font,
/// which text layout measures against.
/// </summary>
internal static class StringExtensions
{
    public static SizeF CharacterReferenceSize { get; set; }
}
