namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// Sign-up state carried inside an Intervention as SignUp.
/// </summary>
public class InterventionSignUpItem
{
    public int Id { get; set; }

    public InterventionSignUpTypes Type { get; set; }

    public UserProfile CreatedUserProfile { get; set; }

    public DateTime CreatedDate { get; set; }
}
