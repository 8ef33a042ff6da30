/*
 * Strokes one arc whose position, size, angles and hex color are fixed at construction; MAUI calls
 * Draw whenever the hosting graphics view renders, and each call sets the stroke state before
 * drawing.
 */
using MellaLio.Mobile;
using Color = Microsoft.Maui.Graphics.Color;

namespace MellaLio.Mobile
{
    public partial class HallPassPage : BasePage
    {
        public class SemiCircleDrawable : IDrawable
        {
            private int X;
            private int Y;
            private int Width;
            private int Height;
            private int StartAngle;
            private int EndAngle;
            private string ArcColor;

            /// <summary>
            /// Angles are passed straight to DrawArc, so endAngle is where the arc stops, not how
            /// far it sweeps.
            /// </summary>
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
                canvas.StrokeColor = Color.FromArgb(ArcColor);
                canvas.StrokeSize = 10;
                canvas.StrokeLineCap = LineCap.Round;
                // The two false flags draw counterclockwise and leave the arc open; the round caps
                // extend each end by half the 10-unit stroke.
                canvas.DrawArc(X, Y, Width, Height, StartAngle, EndAngle, false, false);
            }
        }
    }
}
