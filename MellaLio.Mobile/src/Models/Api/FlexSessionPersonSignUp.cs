/*
 * Carries one flex sign-up of the person: the session, the date, the type, the notes, whether it
 * can be cancelled or is locked and why, and who created and last changed it, in UTC with optional
 * local times.
 */
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// One of the person's flex sign-ups. Id 0 means not signed up.
/// </summary>
public class FlexSessionPersonSignUp
{
    public int Id { get; set; }

    public FlexSessionSignUpTypes Type { get; set; }

    public FlexSession Session { get; set; }

    public DateTime SignUpDate { get; set; }

    public string SelectedDateNotes { get; set; }

    public string Notes { get; set; }

    public bool AllowCancel { get; set; }

    public bool IsLocked { get; set; }

    public string LockedReason { get; set; }

    public UserProfile CreatedUserProfile { get; set; }

    public DateTime CreatedDate { get; set; }

    public DateTime? CreatedDateLocal { get; set; }

    public UserProfile UpdatedUserProfile { get; set; }

    public DateTime UpdatedDate { get; set; }

    public DateTime? UpdatedDateLocal { get; set; }
}
