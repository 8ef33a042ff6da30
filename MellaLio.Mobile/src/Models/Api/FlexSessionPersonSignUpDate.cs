namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// A flex session on one date, with how many have signed up and the person's own sign-up.
/// </summary>
public class FlexSessionPersonSignUpDate
{
    public DateTime Date { get; set; }

    public int NumberOfSignUps { get; set; }

    public int? CapacityLimitNumber { get; set; }

    public bool DisableSelfSignUp { get; set; }

    public string Notes { get; set; }

    public bool SignUpLimitReached { get; set; }

    public FlexSession Session { get; set; }

    public FlexSessionPersonSignUp SignUp { get; set; }
}
