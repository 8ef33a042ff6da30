/*
 * Holds a user's names and derives full and abbreviated forms.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class UserProfileView
    {
        public int Id { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public bool HasLastName => LastName.IsNotNullOrEmpty();
        public bool HasFirstName => FirstName.IsNotNullOrEmpty();
        /// <summary>
        /// Joined without checks, so a missing name leaves a leading or trailing space.
        /// </summary>
        public string FullName => FirstName + " " + LastName;
        public string LastNameFirstInitial
        {
            get
            {
                // Example: last name Doe and first name Jane give "Doe, J". If either name is
                // missing, LastName is returned as is.
                if (HasLastName && HasFirstName) return LastName + ", " + FirstName.Substring(0, 1);
                return LastName;
            }
        }
    }
}
