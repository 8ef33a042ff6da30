namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// The interventions offered on one date, each with the person's sign-up.
/// </summary>
public class InterventionPersonSignUpDate
{
    public DateTime Date { get; set; }

    public List<InterventionSignUp> SignUps { get; set; }
}
