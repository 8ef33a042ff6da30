/*
 * Response with an authorization code, a state value and an email address.
 */
namespace MellaLio.Mobile.Models
{
    public class OtpResponse
    {
        public string AuthorizationCode { get; set; }

        public string State { get; set; }

        public string EmailAddress { get; set; }
    }
}
