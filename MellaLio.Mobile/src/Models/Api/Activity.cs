/*
 * Holds one activity as exchanged with the API. It carries identity, school year, type,
 * descriptive text, advisors and co-advisors with their active flags, meeting details, point and
 * gray point values and sign-up and rating settings, plus the current user's sign-up as an
 * ActivitySignUpItem.
 */
namespace MellaLio.Mobile.Models.Api
{
    public class Activity
    {
        public Activity() 
        { 
        }
        
        /// <summary>
        /// Sets only Id and leaves every other property at its default. ActivitySignUp uses this to
        /// refer to an activity by its id alone.
        /// </summary>
        public Activity(int id)
        {
            Id = id;
        }

        public int Id { get; set; }
        public string Code { get; set; }
        public SchoolYear SchoolYear { get; set; }
        public ActivityType Type { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageFileName { get; set; }
        public string Link { get; set; }
        public Contact Contact { get; set; }
        public PersonItem Advisor { get; set; }
        public bool IsAdvisorActive { get; set; }
        public PersonItem CoAdvisor { get; set; }
        public bool IsCoAdvisorActive { get; set; }
        public string MeetingLocation { get; set; }
        public string MeetingTimes { get; set; }
        public int PointValue { get; set; }
        public int GrayPointValue { get; set; }
        public bool AllowSignUp { get; set; }
        public int SignUpLimitNumber { get; set; }
        public int NumberOfSignUps { get; set; }
        public bool AllowRating { get; set; }
        public ActivitySignUpItem SignUp { get; set; }
    }
}
