using UXDivers.Mirimex;

namespace MellaLio.Mobile;

/// <summary>
/// The kit's rounded icon, as the base of RoundedIconButtonWithBadge.
/// </summary>
public class RoundedIconWithBadge : RoundedIcon
{
}
