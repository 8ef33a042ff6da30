namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// A group the person belongs to, with its points.
/// </summary>
public class GroupSummary
{
    public string Code { get; set; }

    public string Name { get; set; }

    public string ImageFileName { get; set; }

    public string ColorCode { get; set; }

    public int Points { get; set; }
}
