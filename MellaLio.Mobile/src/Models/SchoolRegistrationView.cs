/*
 * Describes a school a user can register with and decides which sign-in fields the registration
 * screen shows. AuthenticationMethod picks one field-based scheme, while four independent flags
 * enable single sign-on providers. IsAvailable is true when either kind exists. The Show
 * properties map each listed scheme to its fields, so a scheme named for two fields turns on
 * exactly those two flags.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models
{
    public class SchoolRegistrationView
    {
        public string SchoolCode { get; set; }
        public string SchoolName { get; set; }
        public string SchoolCity { get; set; }
        public string SchoolState { get; set; }
        /// <summary>
        /// Both city and state must be present; with only one of them the display is empty rather
        /// than showing a dangling comma.
        /// </summary>
        public bool HasSchoolCityState => SchoolCity.IsNotNullOrEmpty() && SchoolState.IsNotNullOrEmpty();
        public string SchoolCityStateDisplay
        {
            get
            {
                // Example: city Austin and state TX give "Austin, TX".
                if (HasSchoolCityState) return SchoolCity + ", " + SchoolState;
                else return string.Empty;
            }
        }
        public int SchoolYearId { get; set; }
        public AuthenticationMethods AuthenticationMethod { get; set; }
        public bool IsGoogleSignInEnabled { get; set; }
        public bool IsMicrosoftSignInEnabled { get; set; }
        public bool IsCleverSignInEnabled { get; set; }
        public bool IsClassLinkSignInEnabled { get; set; }
        public string ImageFileName { get; set; }
        public bool HasImage => ImageFileName.IsNotNullOrEmpty();
        public string ImageUri
        {
            get
            {
                // An empty string is returned when no file name is set, so the base address is
                // never bound on its own.
                if (HasImage) return AppConstants.ImagesBaseUri + ImageFileName;
                else return string.Empty;
            }
        }
        public string ThemeColorCode { get; set; }
        public string ContactName { get; set; }
        public string ContactEmailAddress { get; set; }
        public string ContactPhoneNumber { get; set; }
        public bool IsDefault { get; set; }
        public bool HasContactName => ContactName.IsNotNullOrEmpty();
        public bool HasContactEmailAddress => ContactEmailAddress.IsNotNullOrEmpty();
        public bool HasContactPhoneNumber => ContactPhoneNumber.IsNotNullOrEmpty();
        /// <summary>
        /// Any one of name, email address or phone number is enough to show a contact.
        /// </summary>
        public bool HasContact => HasContactName || HasContactEmailAddress || HasContactPhoneNumber;
        /// <summary>
        /// Only the None value counts as lacking a field-based method; EmailAuthentication and
        /// every Id, name, birthdate or passcode scheme count.
        /// </summary>
        public bool HasAuthenticationMethod => AuthenticationMethod != AuthenticationMethods.None;
        /// <summary>
        /// Any one enabled provider is enough.
        /// </summary>
        public bool HasSsoMethod => IsGoogleSignInEnabled || IsMicrosoftSignInEnabled || IsCleverSignInEnabled || IsClassLinkSignInEnabled;
        /// <summary>
        /// A school with neither a field-based method nor any provider is reported as unavailable
        /// for sign-in.
        /// </summary>
        public bool IsAvailable => HasAuthenticationMethod || HasSsoMethod;
        /// <summary>
        /// Email authentication sets none of the Show flags below; this flag alone marks it.
        /// </summary>
        public bool UseEmailAuthentication => AuthenticationMethod == AuthenticationMethods.EmailAuthentication;
        /// <summary>
        /// IdOnly shows just the ID field; the other three schemes pair it with one more field.
        /// </summary>
        public bool ShowId => AuthenticationMethod is AuthenticationMethods.IdLastName or AuthenticationMethods.IdBirthdate or AuthenticationMethods.IdPasscode or AuthenticationMethods.IdOnly;
        /// <summary>
        /// SecondaryIdOnly shows just the secondary ID; the other three pair it with one more
        /// field.
        /// </summary>
        public bool ShowSecondaryId => AuthenticationMethod is AuthenticationMethods.SecondaryIdLastName or AuthenticationMethods.SecondaryIdBirthdate or AuthenticationMethods.SecondaryIdOnly or AuthenticationMethods.SecondaryIdPasscode;
        public bool ShowLastName => AuthenticationMethod is AuthenticationMethods.IdLastName or AuthenticationMethods.SecondaryIdLastName or AuthenticationMethods.LastNameBirthdate or AuthenticationMethods.LastNamePasscode;
        public bool ShowBirthdate => AuthenticationMethod is AuthenticationMethods.IdBirthdate or AuthenticationMethods.SecondaryIdBirthdate or AuthenticationMethods.LastNameBirthdate or AuthenticationMethods.BirthdatePasscode;
        /// <summary>
        /// PasscodeOnly is the only scheme here that shows a passcode with no other field.
        /// </summary>
        public bool ShowPasscode => AuthenticationMethod is AuthenticationMethods.IdPasscode or AuthenticationMethods.SecondaryIdPasscode or AuthenticationMethods.LastNamePasscode or AuthenticationMethods.BirthdatePasscode or AuthenticationMethods.PasscodeOnly;
    }
}
