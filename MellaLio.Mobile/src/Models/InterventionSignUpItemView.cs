using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    /// <summary>
    /// Intervention sign up item view model
    /// for sign up lists
    /// </summary>
    public class InterventionSignUpItemView
    {
        /// <summary>
        /// The unique Id for a sign up
        /// </summary>
        public int Id
        { get; set; }

        public InterventionSignUpTypes Type
        {
            get;
            set;
        }

        //created by
        public string CreatedUserProfileLastName
        { get; set; }

        public string CreatedUserProfileFirstName
        { get; set; }

        public string CreatedUserProfileFirstInitialLastName
        { get; set; }

        public DateTime CreatedDate
        {
            get;
            set;
        }

        /// <summary>
        /// CreatedDate is treated as UTC unless its Kind is Local, in which case it is returned
        /// unchanged.
        /// </summary>
        public DateTime CreatedDateLocal => CreatedDate.ToLocalTime();
    }
}
