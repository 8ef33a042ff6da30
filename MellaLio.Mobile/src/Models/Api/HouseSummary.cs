namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// The person's house, with its points. The name comes as HouseName.
/// </summary>
public class HouseSummary
{
    public string Code { get; set; }

    public string HouseName { get; set; }

    public string ImageFileName { get; set; }

    public string ColorCode { get; set; }

    public int Points { get; set; }
}
