/*
 * Page code-behind that takes its view model through the constructor and binds it, plus a nested
 * IDrawable that strokes one open arc using geometry and colour fixed at construction.
 */
using Microsoft.Extensions.Logging;
using MellaLio.Mobile.Services;
using Camera.MAUI;
using Camera.MAUI.ZXingHelper;
using Microsoft.Maui.Graphics;

namespace MellaLio.Mobile
{
    public partial class MyIdPage : BasePage
    {
        public MyIdPage(MyIdPageModel vm)
        {
            InitializeComponent();

            // Bindings declared in the page's XAML resolve against this view model.
            BindingContext = vm;
        }

        public class SemiCircleDrawable : IDrawable
        {
            int X { get; set; }
            int Y { get; set; }
            int Width { get; set; }
            int Height { get; set; }
            int StartAngle { get; set; }
            int EndAngle { get; set; }
            string ArcColor;
            public SemiCircleDrawable(int x, int y, int width, int height, int startAngle, int endAngle, string arcColor)
            {
                X = x;
                Y = y;
                Width = width;
                Height = height;
                ArcColor = arcColor;
                StartAngle = startAngle;
                EndAngle = endAngle;
            }

            public void Draw(ICanvas canvas, RectF dirtyRect)
            {
                canvas.FillColor = Colors.Transparent;
                // ArcColor is parsed as a hex colour string each time Draw runs.
                canvas.StrokeColor = Color.FromArgb(this.ArcColor);
                canvas.StrokeSize = 10;
                canvas.StrokeLineCap = LineCap.Round;

                // Angles are in degrees; the two false arguments draw counterclockwise and leave
                // the arc unclosed.
                canvas.DrawArc(X, Y, Width, Height, StartAngle, EndAngle, false, false);
            }
        }
    }
}
