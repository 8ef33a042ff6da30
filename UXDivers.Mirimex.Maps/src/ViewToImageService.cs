/*
 * Renders a MAUI view into an Android bitmap so custom content can be drawn as an image. Each path
 * creates a handler if needed, measures the view without constraints and substitutes default sizes
 * for empty dimensions. It then lays out the native view at that size and draws it onto a canvas.
 * Parse also encodes the bitmap as PNG and wraps it in a MAUI Image. Handlers are created from the
 * current main page's MAUI context, which must already exist.
 */
using System.IO;
using Android.Graphics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using View = Microsoft.Maui.Controls.View;

namespace UXDivers.Mirimex.Maps;

internal class ViewToImageService
{
    public Image Parse(View view, double defaultWidth = 100, double defaultHeight = 100)
    {
        if (view.Handler is null)
        {
            view.ToPlatform(Application.Current.MainPage.Handler.MauiContext);
        }

        var size = view.Measure(double.PositiveInfinity, double.PositiveInfinity);
        var measuredSize = new Size(size.Request.Width, size.Request.Height);
        // A zero measurement falls back to the defaults, so a view measuring 0 by 40 renders at
        // 100 by 40.
        if (measuredSize.Height <= 0)
        {
            measuredSize.Height = defaultHeight;
        }

        if (measuredSize.Width <= 0)
        {
            measuredSize.Width = defaultWidth;
        }

        var bitmap = LoadBitmapFromView(ConvertFormsToNative(view, measuredSize), measuredSize);
        var stream = new MemoryStream();

        bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
        var byteArray = stream.ToArray();

        // The factory captures the byte array, so each read of the source gets a fresh stream.
        return new Image
        {
            Source = ImageSource.FromStream(() => new MemoryStream(byteArray)),
        };
    }

    public static Bitmap ConvertFormsToBitmap(View view, double defaultWidth = 100, double defaultHeight = 100)
    {
        if (view.Handler is null)
        {
            view.ToPlatform(Application.Current.MainPage.Handler.MauiContext);
        }

        var size = view.Measure(double.PositiveInfinity, double.PositiveInfinity);
        var measuredSize = new Size(size.Request.Width, size.Request.Height);
        if (measuredSize.Height <= 0)
        {
            measuredSize.Height = defaultHeight;
        }

        if (measuredSize.Width <= 0)
        {
            measuredSize.Width = defaultWidth;
        }

        return LoadBitmapFromView(ConvertFormsToNative(view, measuredSize), measuredSize);
    }

    public static Bitmap LoadBitmapFromView(Android.Views.View v, Size size)
    {
        double dpWidth = size.Width;
        double dpHeight = size.Height;
        // Converts device-independent units to pixels, truncating; at density 2.75, a 100-unit
        // width becomes 275 pixels.
        int specWidth = Android.Views.View.MeasureSpec.MakeMeasureSpec(
            (int)(dpWidth * v.Resources.DisplayMetrics.Density),
            Android.Views.MeasureSpecMode.Exactly);
        int specHeight = Android.Views.View.MeasureSpec.MakeMeasureSpec(
            (int)(dpHeight * v.Resources.DisplayMetrics.Density),
            Android.Views.MeasureSpecMode.Exactly);

        v.Measure(specWidth, specHeight);

        var bitmap = Bitmap.CreateBitmap(v.MeasuredWidth, v.MeasuredHeight, Bitmap.Config.Argb8888);
        var c = new Canvas(bitmap);

        // Keeps the view's current position while forcing its measured size.
        v.Layout((int)v.GetX(), (int)v.GetY(), v.MeasuredWidth + (int)v.GetX(), v.MeasuredHeight + (int)v.GetY());
        v.Draw(c);

        return bitmap;
    }

    public static Android.Views.View ConvertFormsToNative(View view, Size size)
    {
        view.Layout(new Microsoft.Maui.Graphics.Rect(0, 0, size.Width, size.Height));

        Microsoft.Maui.IPlatformViewHandler handler = null;
        try
        {
            // Handler creation failures are swallowed, and the method then returns null.
            handler = view.ToHandler(Application.Current.MainPage.Handler.MauiContext);
        }
        catch
        {
        }

        return handler?.PlatformView;
    }
}
