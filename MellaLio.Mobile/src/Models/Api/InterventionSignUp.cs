namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// A person's sign-up for an intervention, on one date when the intervention manages sign-ups by
/// date. Id 0 means not signed up.
/// </summary>
public class InterventionSignUp
{
    public InterventionSignUp()
    {
    }

    /// <summary>
    /// The body of a new sign-up: the intervention by code, the source by id and the date, if any.
    /// </summary>
    public InterventionSignUp(string interventionCode, int sourceId, DateTime? signUpDate)
    {
        Intervention = new Intervention(interventionCode);
        Source = new DataSource(sourceId);
        SignUpDate = signUpDate;
    }

    public int Id { get; set; }

    public Intervention Intervention { get; set; }

    public InterventionSignUpTypes Type { get; set; }

    public DateTime? SignUpDate { get; set; }

    public string Notes { get; set; }

    public DataSource Source { get; set; }

    public UserProfile CreatedUserProfile { get; set; }

    public DateTime CreatedDate { get; set; }

    public PersonSignUpLimitTypes PersonSignUpLimitType { get; set; }

    public int? PersonSignUpLimit { get; set; }

    public bool IsAvailable { get; set; }

    public bool IsOverSignUpLimit { get; set; }
}
