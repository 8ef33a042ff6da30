/*
 * Shows an image inside a Border whose stroke shape clips it: a rounded rectangle here, and an
 * ellipse in CircleImage. Each bindable property calls Update when its value changes. Update
 * copies every value onto the inner Image and Border and rebuilds the shape. The constructor also
 * calls Update once, because default values raise no change.
 */
using Microsoft.Maui.Controls.Shapes;

namespace UXDivers.Mirimex;

/// <summary>
/// An image inside a rounded border: CornerRadius rounds it, BorderColor and BorderSize draw the
/// border, and Size, when set, makes it a square of that side.
/// </summary>
public class RoundedImage : ContentView
{
    public static readonly BindableProperty SourceProperty = Create(nameof(Source), typeof(ImageSource), null);
    public static readonly BindableProperty AspectProperty = Create(nameof(Aspect), typeof(Aspect), Aspect.AspectFill);
    public static readonly BindableProperty CornerRadiusProperty = Create(nameof(CornerRadius), typeof(double), 0d);
    public static readonly BindableProperty BorderColorProperty = Create(nameof(BorderColor), typeof(Color), null);
    public static readonly BindableProperty BorderSizeProperty = Create(nameof(BorderSize), typeof(double), 0d);
    public static readonly BindableProperty SizeProperty = Create(nameof(Size), typeof(double), -1d);

    /// <summary>
    /// All properties share this callback, so changing any one of them re-applies every value, not
    /// just the one that changed.
    /// </summary>
    static BindableProperty Create(string name, Type type, object defaultValue) =>
        BindableProperty.Create(name, type, typeof(RoundedImage), defaultValue, propertyChanged: (b, o, n) => ((RoundedImage)b).Update());

    readonly Border _border = new Border();
    readonly Image _image = new Image();

    public RoundedImage()
    {
        _border.Content = _image;
        Content = _border;
        Update();
    }

    public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
    public double CornerRadius { get => (double)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public double BorderSize { get => (double)GetValue(BorderSizeProperty); set => SetValue(BorderSizeProperty, value); }
    public double Size { get => (double)GetValue(SizeProperty); set => SetValue(SizeProperty, value); }

    /// <summary>
    /// Called on every Update, so a new shape is built each time. An override sets the outline, and
    /// CornerRadius matters only if the override reads it.
    /// </summary>
    protected virtual IShape GetShape() => new RoundRectangle { CornerRadius = CornerRadius };

    protected void Update()
    {
        _image.Source = Source;
        _image.Aspect = Aspect;
        _border.Stroke = BorderColor;
        _border.StrokeThickness = BorderSize;
        _border.StrokeShape = GetShape();
        // A negative Size, such as the default -1, leaves WidthRequest and HeightRequest as they
        // were. Size 48 sets both to 48, giving a 48 x 48 square.
        if (Size >= 0)
        {
            WidthRequest = Size;
            HeightRequest = Size;
        }
    }
}

/// <summary>
/// A RoundedImage cut to a circle.
/// </summary>
public class CircleImage : RoundedImage
{
    /// <summary>
    /// The ellipse fills the Border's bounds, so it is a circle only when width equals height,
    /// which a non-negative Size ensures.
    /// </summary>
    protected override IShape GetShape() => new Ellipse();
}
