namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// A person named by id, number and name, such as a ticket holder or a flex attendee.
/// </summary>
public class PersonItemIdentifier
{
    public int Id { get; set; }

    public string Number { get; set; }

    public string LastName { get; set; }

    public string FirstName { get; set; }
}
