namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// The kind of an intervention, with its color and the sign-up limit per person.
/// </summary>
public class InterventionType
{
    public int Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string ColorCode { get; set; }

    public int PersonSignUpLimit { get; set; }
}
