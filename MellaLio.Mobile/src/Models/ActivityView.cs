/*
 * Carries one activity as the app shows it and derives display flags and text from its raw fields.
 * The Has* members hide optional sections by testing whether a string or reference is present. The
 * sign-up members combine the limit, the current count and the user's own SignUp record. Nothing
 * is cached: each derived member is recomputed on every read, so changes to the settable fields
 * show at once.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class ActivityView
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public SchoolYearView SchoolYear { get; set; }
        public ActivityTypeView Type { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageFileName { get; set; }
        public string Link { get; set; }
        public ContactView Contact { get; set; }
        public PersonView Advisor { get; set; }
        public bool IsAdvisorActive { get; set; }
        public PersonView CoAdvisor { get; set; }
        public bool IsCoAdvisorActive { get; set; }
        public string MeetingLocation { get; set; }
        public string MeetingTimes { get; set; }
        public int PointValue { get; set; }
        public int GrayPointValue { get; set; }
        public bool AllowSignUp { get; set; }
        public int SignUpLimitNumber { get; set; }
        public int NumberOfSignUps { get; set; }
        public bool AllowRating { get; set; }
        public ActivitySignUpItemView SignUp { get; set; }
        public bool IsDefault { get; set; }

        public bool HasDescription => Description.IsNotNullOrEmpty();
        public bool HasLink => Link.IsNotNullOrEmpty();
        public string LinkDisplay => Link.Truncate(45);
        public bool HasImage => ImageFileName.IsNotNullOrEmpty();
        /// <summary>
        /// The image file name is appended to the shared images base URI. With no file name the
        /// result is empty rather than the bare base URI.
        /// </summary>
        public string ImageUri => HasImage ? AppConstants.ImagesBaseUri + ImageFileName : string.Empty;
        public bool HasPointValue => PointValue > 0;
        /// <summary>
        /// A contact whose name, email and phone are all empty counts as unavailable, the same as a
        /// null contact.
        /// </summary>
        public bool IsContactAvailable => Contact.IsNotNull() && (Contact.HasName || Contact.HasEmailAddress || Contact.HasPhoneNumber);
        /// <summary>
        /// An advisor or co-advisor is shown only when present and flagged active, so a set Advisor
        /// with IsAdvisorActive false stays hidden.
        /// </summary>
        public bool HasAdvisor => Advisor.IsNotNull() && IsAdvisorActive;
        public bool HasCoAdvisor => CoAdvisor.IsNotNull() && IsCoAdvisorActive;
        public bool HasMeetingLocation => MeetingLocation.IsNotNullOrEmpty();
        public bool HasMeetingTimes => MeetingTimes.IsNotNullOrEmpty();
        /// <summary>
        /// A limit of 0 means there is no cap on sign-ups.
        /// </summary>
        public bool HasUnlimitedSignUps => SignUpLimitNumber == 0;
        /// <summary>
        /// With a limit of 20, 19 sign-ups still allow one more and 20 do not. AllowSignUp false
        /// blocks sign-up whatever the counts.
        /// </summary>
        public bool IsSignUpAvailable => AllowSignUp && (HasUnlimitedSignUps || NumberOfSignUps < SignUpLimitNumber);

        public string PointValueDisplay
        {
            get
            {
                // Only a value of exactly 1 takes the singular, so 0 gives "0 points".
                // PointsEarnedDisplay below follows the same rule.
                if (PointValue == 1)
                {
                    return "1 point";
                }
                return $"{PointValue} points";
            }
        }
        public string PointsEarnedDisplay
        {
            get
            {
                if (PointValue == 1)
                {
                    return "1 point earned";
                }
                return $"{PointValue} points earned";
            }
        }
        /// <summary>
        /// A non-null SignUp record marks the current user as signed up.
        /// </summary>
        public bool IsSignedUp => SignUp.IsNotNull();

        public bool ShowSignUpMessage => IsSignUpAvailable || IsSignedUp;
        public string SignUpMessage
        {
            get
            {
                // The signed-up state takes precedence, so a user who is already signed up sees
                // that message even while places remain.
                if (IsSignedUp)
                {
                    return "Already signed up";
                }
                return "Sign up available!";
            }
        }
    }
}
