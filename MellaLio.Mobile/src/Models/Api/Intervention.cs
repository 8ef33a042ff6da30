namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// An intervention: a one-time or repeating session that a person is assigned to or signs up
/// for, with its type, times, location, contact and the person's sign-up (null when none).
/// </summary>
public class Intervention
{
    public Intervention()
    {
    }

    /// <summary>
    /// Only Code is set, so the object stands in as a reference, as a check-in or sign-up does.
    /// </summary>
    public Intervention(string code)
    {
        Code = code;
    }

    public string Code { get; set; }

    public InterventionType Type { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string ImageFileName { get; set; }

    public bool IsRepeating { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime? StartTime { get; set; }

    public DateTime? EndTime { get; set; }

    public string Link { get; set; }

    public Contact Contact { get; set; }

    public string LocationText { get; set; }

    public string LocationName { get; set; }

    public decimal LocationLatitude { get; set; }

    public decimal LocationLongitude { get; set; }

    public int PointValue { get; set; }

    public bool ManageSignUpByDate { get; set; }

    public bool IsSelfSignUpAvailable { get; set; }

    public bool AllowSelfSignUpCancel { get; set; }

    public bool EnforcePersonSignUpLimit { get; set; }

    public InterventionSignUpItem SignUp { get; set; }

    public string Notes { get; set; }
}
