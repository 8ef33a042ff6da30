using Microsoft.Maui.Controls.Shapes;

namespace UXDivers.Mirimex;

/// <summary>
/// The shape cut out of a grid's bottom edge.
/// </summary>
public enum TrimShape
{
    None,
    InvertedCurveV
}

/// <summary>
/// A grid whose bottom edge is cut by TrimBottomShape, TrimBottomHeight high, through a clip that
/// follows its size. InvertedCurveV curves the edge up in the middle.
/// </summary>
public class ExtendedGrid : Grid
{
    public static readonly BindableProperty TrimBottomHeightProperty = BindableProperty.Create(nameof(TrimBottomHeight), typeof(double), typeof(ExtendedGrid), 0d,
        propertyChanged: (b, o, n) => ((ExtendedGrid)b).UpdateClip());

    public static readonly BindableProperty TrimBottomShapeProperty = BindableProperty.Create(nameof(TrimBottomShape), typeof(TrimShape), typeof(ExtendedGrid), TrimShape.None,
        propertyChanged: (b, o, n) => ((ExtendedGrid)b).UpdateClip());

    public ExtendedGrid()
    {
        SizeChanged += (s, e) => UpdateClip();
    }

    public double TrimBottomHeight { get => (double)GetValue(TrimBottomHeightProperty); set => SetValue(TrimBottomHeightProperty, value); }

    public TrimShape TrimBottomShape { get => (TrimShape)GetValue(TrimBottomShapeProperty); set => SetValue(TrimBottomShapeProperty, value); }

    void UpdateClip()
    {
        if (TrimBottomShape == TrimShape.None || TrimBottomHeight <= 0 || Width <= 0 || Height <= 0)
        {
            Clip = null;
            return;
        }

        var figure = new PathFigure { StartPoint = new Point(0, 0), IsClosed = true };
        figure.Segments.Add(new LineSegment(new Point(Width, 0)));
        figure.Segments.Add(new LineSegment(new Point(Width, Height)));
        figure.Segments.Add(new QuadraticBezierSegment(new Point(Width / 2, Height - 2 * TrimBottomHeight), new Point(0, Height)));
        Clip = new PathGeometry { Figures = { figure } };
    }
}
