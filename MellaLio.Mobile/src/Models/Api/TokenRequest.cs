/*
 * Inputs for a person token request: an authorization code with its code verifier, or identifying
 * details such as numbers, last name, birthdate, passcode, email and one-time password. It also
 * carries the school, year, token type, and device and app details. Birthdate is nullable, so it
 * can be left unset.
 */
using System;
namespace MellaLio.Mobile.Models.Api;

public class TokenRequest
{
    public string AuthorizationCode { get; set; }

    public string CodeVerifier { get; set; }

    public string SchoolCode { get; set; }

    public SchoolYear SchoolYear { get; set; }

    public PersonTokenTypes Type { get; set; }

    public string Number { get; set; }

    public string SecondaryNumber { get; set; }

    public string LastName { get; set; }

    public DateTime? Birthdate { get; set; }

    public string Passcode { get; set; }

    public string EmailAddress { get; set; }

    public string OneTimePassword { get; set; }

    public string IpAddress { get; set; }

    public string DeviceModel { get; set; }

    public string DeviceVersion { get; set; }

    public DevicePlatforms DevicePlatform { get; set; }

    public string AppVersion { get; set; }
}
