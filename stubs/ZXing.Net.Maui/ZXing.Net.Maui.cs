// Stand-in for ZXing.Net.Maui (no registry here serves it): the app only turns it on; its
// barcode scanning goes through the Camera.MAUI stand-in.
using Microsoft.Maui.Hosting;

namespace ZXing.Net.Maui.Controls
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
    }
}

namespace ZXing.Net.Maui
{
    /// <summary>The app imports this namespace and uses nothing from it.</summary>
    static class NamespaceAnchor
    {
    }
}
