namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// A kind of hall pass a person can take, and how many minutes it lasts.
/// </summary>
public class HallPass
{
    public string Code { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public int Duration { get; set; }
}
