// Stand-in for FFImageLoading.Maui (no registry here serves it): CachedImage is a plain MAUI Image
// that accepts the loading options the app sets; MAUI's own image sources load and cache.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace FFImageLoading.Maui
{
    public class CachedImage : Image
    {
        public bool FadeAnimationEnabled { get; set; }
        public double DownsampleHeight { get; set; }
        public bool DownsampleUseDipUnits { get; set; }
        public bool DownsampleToViewSize { get; set; }
        public CacheType? CacheType { get; set; }
    }

    public enum CacheType
    {
        Memory,
        Disk,
        All
    }

    public static class MauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseFFImageLoading(this MauiAppBuilder builder) => builder;
    }
}
