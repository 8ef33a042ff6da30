/*
 * Declares the registration flow: country, state and school lookups chained by code, a one-time
 * password request and verification, a token exchange, notification hub registration, and device
 * or school resets that take the calling page model.
 */
using System;
using System.Threading.Tasks;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile.Services;

public interface IRegistrationService
{
    Task<RemoteDataResult<CountryView>> GetRemoteCountries();

    Task<RemoteDataResult<StateView>> GetRemoteStates(string countryCode);

    Task<RemoteDataResult<SchoolRegistrationView>> GetRemoteSchoolRegistrations(string stateCode);

    Task<int> GetWeakAuthenticationRegistrationCount(string schoolCode);

    Task RemoveRegistrations(DateTime date);

    Task<RemoteDataResult<OtpResponse>> RequestOneTimePassword(string schoolCode,
        int schoolYearId,
        string email,
        string state,
        string codeChallenge,
        string challengeMethod);

    Task<RemoteDataResultTypes> VerifyOneTimePassword(Registration registration);

    /// <summary>
    /// The code verifier is passed here, separately from the challenge sent with
    /// RequestOneTimePassword, so the caller must keep it between the two calls.
    /// </summary>
    Task<RemoteDataResultTypes> GetPersonToken(Registration registration,
        string authorizationCode,
        string codeVerifier);

    Task<RemoteDataResultTypes> RegisterWithNotificationHub();

    Task ResetSchoolRegistration(BasePageModel pageModel);

    Task ResetDevice(BasePageModel pageModel);
}
