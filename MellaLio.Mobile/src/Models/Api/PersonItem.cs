namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// A person as other records show them, such as an activity's advisor.
/// </summary>
public class PersonItem : PersonItemIdentifier
{
    public PersonTypes Type { get; set; }

    public GradeLevel GradeLevel { get; set; }

    public string SecondaryNumber { get; set; }

    public string PhotoFileName { get; set; }
}
