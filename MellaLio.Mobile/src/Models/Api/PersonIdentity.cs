using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// The signed-in person with their badges. LastUpdatedDate changes whenever the person or the
/// badges change, and the app saves them only when it is newer than the copy it holds.
/// </summary>
public class PersonIdentity : PersonItem
{
    public bool HasActivityCard { get; set; }

    public List<PersonBadge> Badges { get; set; }

    public DateTime LastUpdatedDate { get; set; }

    public bool HasBadges => Badges.IsNotNullOrEmpty();
}
