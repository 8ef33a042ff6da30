/*
 * Holds an authorization code, a state value and an email address together.
 */
namespace MellaLio.Mobile.Models.Api;

public class OtpResponse
{
    public string AuthorizationCode { get; set; }

    public string State { get; set; }

    public string EmailAddress { get; set; }
}
