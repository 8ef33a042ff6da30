namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// An emergency or drill under way at the school, carried inside School.
/// </summary>
public class Emergency
{
    public int Id { get; set; }

    public EmergencyType Type { get; set; }

    public DateTime StartDateTime { get; set; }

    public bool IsDrill { get; set; }

    public string StudentMessage { get; set; }
}

/// <summary>
/// The kind of emergency and whether people check in during it, themselves or not.
/// </summary>
public class EmergencyType
{
    public string Name { get; set; }

    public bool EnableCheckInStatus { get; set; }

    public bool AllowSelfCheckIn { get; set; }
}
