/*
 * A badge held by the person, with its name, kind and image file.
 */
namespace MellaLio.Mobile.Models.Api;

public class PersonBadge
{
    public string Name { get; set; }

    public BadgeTypes Type { get; set; }

    public string ImageFileName { get; set; }
}
