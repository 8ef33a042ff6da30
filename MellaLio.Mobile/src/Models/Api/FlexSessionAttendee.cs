/*
 * Holds one arrival-and-departure record of a person at a flex session, with UTC and local times
 * and who created and last changed it.
 */
namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// One check-in of a person at a flex session.
/// </summary>
public class FlexSessionAttendee
{
    public int Id { get; set; }

    public FlexSession Session { get; set; }

    public PersonItemIdentifier Person { get; set; }

    public DateTime ArrivedDate { get; set; }

    public DateTime ArrivedDateLocal { get; set; }

    /// <summary>
    /// Departure times are nullable, unlike the arrival ones, so a record can exist without them.
    /// </summary>
    public DateTime? DepartedDate { get; set; }

    public DateTime? DepartedDateLocal { get; set; }

    public string Notes { get; set; }

    public DataSource Source { get; set; }

    public UserProfile CreatedUserProfile { get; set; }

    public DateTime CreatedDate { get; set; }

    public DateTime? CreatedDateLocal { get; set; }

    public UserProfile UpdatedUserProfile { get; set; }

    public DateTime UpdatedDate { get; set; }

    public DateTime? UpdatedDateLocal { get; set; }
}
