using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// A sign-up for a flex session on one date. A new one that carries ReplaceSignUpId takes the
/// place of that sign-up.
/// </summary>
public class FlexSessionSignUp
{
    public FlexSessionSignUp()
    {
    }

    /// <summary>
    /// The body of a new sign-up: the session, the source by id and the date.
    /// </summary>
    public FlexSessionSignUp(FlexSession session, int sourceId, DateTime signUpDate)
    {
        Session = session;
        Source = new DataSource(sourceId);
        SignUpDate = signUpDate;
    }

    public int Id { get; set; }

    public FlexSession Session { get; set; }

    public PersonItemIdentifier Person { get; set; }

    public FlexSessionSignUpTypes Type { get; set; }

    public DateTime SignUpDate { get; set; }

    public bool AllowCancel { get; set; }

    public bool IsLocked { get; set; }

    public string Notes { get; set; }

    public int? ReplaceSignUpId { get; set; }

    public DataSource Source { get; set; }

    public UserProfile CreatedUserProfile { get; set; }

    public DateTime CreatedDate { get; set; }

    public DateTime? CreatedDateLocal { get; set; }

    public UserProfile UpdatedUserProfile { get; set; }

    public DateTime UpdatedDate { get; set; }

    public DateTime? UpdatedDateLocal { get; set; }
}
