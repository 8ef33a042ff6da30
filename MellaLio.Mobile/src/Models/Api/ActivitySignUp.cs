/*
 * Describes one sign-up for an activity. The two-argument constructor builds Activity and Source
 * as references made from just the given ids.
 */
namespace MellaLio.Mobile.Models.Api
{
    public class ActivitySignUp
    {
        public ActivitySignUp()
        {
        }

        public ActivitySignUp(int activityId, int sourceId)
        {
            Activity = new Activity(activityId);
            Source = new DataSource(sourceId);
        }

        public int Id { get; set; }
        public Activity Activity { get; set; }
        public DataSource Source { get; set; }
        public bool IsParticipant { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
