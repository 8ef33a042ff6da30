/*
 * Holds the current user's sign-up record for an activity and converts its creation time to local
 * time.
 */
namespace MellaLio.Mobile.Models
{
    public class ActivitySignUpItemView
    {
        public int Id { get; set; }
        public bool IsParticipant { get; set; }
        public DateTime CreatedDate { get; set; }

        public DateTime CreatedDateLocal => CreatedDate.ToLocalTime();
    }
}
