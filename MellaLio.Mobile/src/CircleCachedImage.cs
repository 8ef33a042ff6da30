using FFImageLoading.Maui;

namespace MellaLio.Mobile;

/// <summary>
/// A cached image shown as a circle (avatars in the group, house and news lists).
/// </summary>
public class CircleCachedImage : CachedImage
{
}
