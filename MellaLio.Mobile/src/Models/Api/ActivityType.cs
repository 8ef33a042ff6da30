/*
 * Names and describes a kind of activity, which Activity.Type refers to.
 */
namespace MellaLio.Mobile.Models.Api
{
    public class ActivityType
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public ActivityType()
        {
        }
    }
}
