using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// A flex session in a track, with its location and the date record it was read for
/// (SelectedDate, whose own Session is not filled).
/// </summary>
public class FlexSession
{
    public FlexSession()
    {
    }

    /// <summary>
    /// Only Code is set, so the object stands in as a reference, as a check-in does.
    /// </summary>
    public FlexSession(string code)
    {
        Code = code;
    }

    public int Id { get; set; }

    public string Code { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string ImageFileName { get; set; }

    public string Link { get; set; }

    public Contact Contact { get; set; }

    public string LocationText { get; set; }

    public bool RestrictToClassEnrollment { get; set; }

    public FlexTrack Track { get; set; }

    public SchoolLocation Location { get; set; }

    public FlexTrackSessionDate SelectedDate { get; set; }
}

/// <summary>
/// The track a flex session belongs to: its color, how sign-ups work and how check-in works.
/// </summary>
public class FlexTrack
{
    public string Code { get; set; }

    public string Name { get; set; }

    public string ColorCode { get; set; }

    public SignUpOptions SignUpOption { get; set; }

    public int DailySignUpLimit { get; set; }

    public bool AllowSelfSignUpCancel { get; set; }

    public CheckInTypes CheckInType { get; set; }
}
