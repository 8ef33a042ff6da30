namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// Whom to ask about an activity, event, intervention or flex session.
/// </summary>
public class Contact
{
    public string Name { get; set; }

    public string EmailAddress { get; set; }

    public string PhoneNumber { get; set; }
}
