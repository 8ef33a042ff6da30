/*
 * Holds a sign-up's id, participant flag and creation date, without ActivitySignUp's activity and
 * source references.
 */
namespace MellaLio.Mobile.Models.Api
{
    public class ActivitySignUpItem
    {
        public int Id { get; set; }
        public bool IsParticipant { get; set; }
        public DateTime CreatedDate { get; set; }

        public ActivitySignUpItem()
        {
        }
    }
}
