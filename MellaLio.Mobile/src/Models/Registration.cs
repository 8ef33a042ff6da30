/*
 * Registration data gathered in memory for signing in, covering the chosen authentication method,
 * ids, passcode, email, one-time password and device details. Helper bools report the method and
 * which inputs are present.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models.Enums;
using SQLite;

namespace MellaLio.Mobile.Models
{
    /// <summary>
    /// Only Id, the dates, SchoolCode, SchoolYearId and AuthenticationMethod are stored. The [Ignore]
    /// fields exist only in memory.
    /// </summary>
    public class Registration
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public DateTime RegistrationDate { get; set; }

        public string SchoolCode { get; set; }

        public int SchoolYearId { get; set; }

        public DateTime CreatedDate { get; set; }


        [Ignore]
        public string? AuthorizationCode { get; set; }
        
        [Ignore]
        public string? CodeVerifier { get; set; }

        /// <summary>
        /// AuthenticationMethod has no [Ignore], so unlike the credentials around it, it is saved
        /// with the row.
        /// </summary>
        public AuthenticationMethods AuthenticationMethod { get; set; }

        [Ignore]
        public string? Number { get; set; }

        [Ignore]
        public string? SecondaryNumber { get; set; }

        [Ignore]
        public string? LastName { get; set; }

        /// <summary>
        /// Birthdate is not nullable, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        [Ignore]
        public DateTime Birthdate { get; set; }

        [Ignore]
        public string? Passcode { get; set; }

        [Ignore]
        public string? EmailAddress { get; set; }

        [Ignore]
        public string? OneTimePassword { get; set; }

        [Ignore]
        public string? IpAddress { get; set; }

        [Ignore]
        public string? DeviceModel { get; set; }

        [Ignore]
        public string? DeviceVersion { get; set; }

        /// <summary>
        /// An unset DevicePlatform holds the enum's zero value.
        /// </summary>
        [Ignore]
        public DevicePlatforms DevicePlatform { get; set; }


        public bool IsEmailAuthentication => AuthenticationMethod == AuthenticationMethods.EmailAuthentication;

        public bool HasEmailAddress => EmailAddress.IsNotNullOrEmpty();
        
        public bool HasOneTimePassword => OneTimePassword.IsNotNullOrEmpty();
        
        /// <summary>
        /// True for every method outside the seven listed. For example, None, PasscodeOnly and
        /// EmailAuthentication give false, and any other value, including a member added to the
        /// enum later, gives true.
        /// </summary>
        public bool IsWeakAuthentication => AuthenticationMethod != AuthenticationMethods.None && AuthenticationMethod != AuthenticationMethods.IdPasscode && AuthenticationMethod != AuthenticationMethods.SecondaryIdPasscode && AuthenticationMethod != AuthenticationMethods.LastNamePasscode && AuthenticationMethod != AuthenticationMethods.BirthdatePasscode && AuthenticationMethod != AuthenticationMethods.PasscodeOnly && AuthenticationMethod != AuthenticationMethods.EmailAuthentication;
    }
}
