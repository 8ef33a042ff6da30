/*
 * Registration for the mobile app: it fetches countries, states and schools for sign-up, requests
 * and verifies one-time passwords, obtains a person access token and records the result locally.
 * Remote calls go through two API services, and responses are mapped with AutoMapper into view or
 * model types. Status codes are turned into RemoteDataResultTypes values rather than exceptions,
 * with HTTP 410 Gone always meaning the app must be updated. Successful sign-in writes the token,
 * school code and login flag to the static Settings, and Settings also holds the notification hub
 * registration id that the register, remove and reset methods share. The two reset methods clear
 * local tables and Settings, drop the notification registration and send navigation back to the
 * login page.
 */
#nullable disable
using AutoMapper;
using CommunityToolkit.Maui.Core;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Api;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using Device = Microsoft.Maui.Devices.DeviceInfo;
using DevicePlatform = Microsoft.Maui.Devices.DevicePlatform;
using AppInfo = Microsoft.Maui.ApplicationModel.AppInfo;

namespace MellaLio.Mobile.Services
{
public class RegistrationService
    : IRegistrationService
{
    private readonly IMapper _mapper;
    private readonly IDataStore _dataStore;
    /// <summary>
    /// Unlike _apiService, every call on this service takes the school code as its first argument.
    /// </summary>
    private readonly IAuthApiService _authApiService;
    private readonly IApiService _apiService;
    private readonly IPopupService _popupService;

    public RegistrationService(
        IMapper mapper,
        IDataStore dataStore,
        IAuthApiService authApiService,
        IApiService apiService,
        IPopupService popupService)
    {
        _mapper = mapper;
        _dataStore = dataStore;
        _authApiService = authApiService;
        _apiService = apiService;
        _popupService = popupService;
    }

    /// <summary>
    /// Loads the full country list; on success the mapped countries are returned, otherwise an
    /// empty list with an error or update-required result.
    /// </summary>
    public async Task<RemoteDataResult<CountryView>> GetRemoteCountries()
    {
        try
        {
            // Passes a two-second delay for every attempt, the count 2 and OnWaitAndRetry as the
            // callback; unlike the state and school lookups, no loading dialog is shown here.
            var response = await _apiService.GetAndRetryItemsAsync<Country>(
                new Uri("/countries"),
                attempt => TimeSpan.FromSeconds(2),
                2,
                OnWaitAndRetry).ConfigureAwait(false);

            if (response.StatusCode.IsSuccessCode())
            {
                // Mapping runs on a thread-pool thread, so a large list is converted away from the
                // caller's thread.
                var items = await Task.Run(() => _mapper.Map<IEnumerable<CountryView>>(response.Items)).ConfigureAwait(false);

                return new RemoteDataResult<CountryView>
                {
                    Response = RemoteDataResultTypes.Success,
                    Items = items.ToList()
                };
            }

            // Failure results always carry an empty list rather than null, so callers can
            // enumerate Items without checking.
            var result = new RemoteDataResult<CountryView>() { Items = new List<CountryView>() };
            
            switch (response.StatusCode)
            {
                // 410 Gone is reserved for an outdated app version; any other non-success code,
                // such as 404 or 500, becomes a plain Error.
                case HttpStatusCode.Gone:
                    result.Response = RemoteDataResultTypes.AppUpdateRequired;
                    break;
                default:
                    result.Response = RemoteDataResultTypes.Error;
                    break;
            }

            return result;
        }
        catch (Exception)
        {
            // Any exception, including one from the retry call or the mapping, ends here and gives
            // the same empty Error result as a failed status.
            return new RemoteDataResult<CountryView>
            {
                Response = RemoteDataResultTypes.Error,
                Items = new List<CountryView>()
            };
        }
    }


    /// <summary>
    /// Same pattern as GetRemoteCountries, but for the states of one country, with a loading dialog
    /// shown while the request runs.
    /// </summary>
    public async Task<RemoteDataResult<StateView>> GetRemoteStates(string countryCode)
    {
        try
        {
            // The dialog is disposed when the using block exits, so it closes on the success
            // return, the failure return and an exception alike.
            using (UserDialogs.Instance.Loading("", null, true, null, null))
            {
                // The country code is put into the path as given; for example "US" gives
                // "/countries/US/states".
                var response = await _apiService.GetAndRetryItemsAsync<State>(
                    new Uri($"/countries/{countryCode}/states"),
                    attempt => TimeSpan.FromSeconds(2),
                    2,
                    OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var items = await Task.Run(() => _mapper.Map<IEnumerable<StateView>>(response.Items))
                                          .ConfigureAwait(false);
                    return new RemoteDataResult<StateView>
                    {
                        Response = RemoteDataResultTypes.Success,
                        Items = items.ToList()
                    };
                }

                var result = new RemoteDataResult<StateView>() { Items = new List<StateView>() };

                switch (response.StatusCode)
                {
                    case HttpStatusCode.Gone:
                        result.Response = RemoteDataResultTypes.AppUpdateRequired;
                        break;
                    default:
                        result.Response = RemoteDataResultTypes.Error;
                        break;
                }
                return result;
            }


        }
        catch (Exception)
        {
            return new RemoteDataResult<StateView>
            {
                Response = RemoteDataResultTypes.Error,
                Items = new List<StateView>()
            };
        }
    }


    /// <summary>
    /// Lists the schools for one state, following the same retry, mapping and status rules as the
    /// country and state lookups.
    /// </summary>
    public async Task<RemoteDataResult<SchoolRegistrationView>> GetRemoteSchoolRegistrations(string stateCode)
    {
        try
        {
            using (UserDialogs.Instance.Loading("", null, true, null, null))
            {
                // For example, stateCode "CA" requests "/states/CA/schools".
                var response = await _apiService.GetAndRetryItemsAsync<SchoolRegistration>(
                                new Uri($"/states/{stateCode}/schools"),
                                attempt => TimeSpan.FromSeconds(2),
                                2,
                                OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var items = await Task.Run(() => _mapper.Map<IEnumerable<SchoolRegistrationView>>(response.Items))
                                          .ConfigureAwait(false);
                    return new RemoteDataResult<SchoolRegistrationView>
                    {
                        Response = RemoteDataResultTypes.Success,
                        Items = items.ToList()
                    };
                }

                var result = new RemoteDataResult<SchoolRegistrationView>() { Items = new List<SchoolRegistrationView>() };

                switch (response.StatusCode)
                {
                    case HttpStatusCode.Gone:
                        result.Response = RemoteDataResultTypes.AppUpdateRequired;
                        break;
                    default:
                        result.Response = RemoteDataResultTypes.Error;
                        break;
                }
                return result;
            }
        }
        catch (Exception)
        {
            return new RemoteDataResult<SchoolRegistrationView>
            {
                Response = RemoteDataResultTypes.Error,
                Items = new List<SchoolRegistrationView>()
            };
        }
    }

    /// <summary>
    /// Counts weak-authentication registrations for the school on the current UTC date;
    /// DateTime.UtcNow.Date is midnight of today in UTC, so the local day boundary plays no part.
    /// </summary>
    public async Task<int> GetWeakAuthenticationRegistrationCount(string schoolCode)
    {
        return await _dataStore.WeakAuthenticationRegistrationCount(schoolCode, 
                                                                    DateTime.UtcNow.Date)
                               .ConfigureAwait(false);
    }

    /// <summary>
    /// Delegates entirely to the data store; what the date selects is decided there.
    /// </summary>
    public async Task RemoveRegistrations(DateTime date)
    {
        await _dataStore.RemoveRegistrations(date).ConfigureAwait(false);
    }

    /// <summary>
    /// Asks the auth API to send a one-time password and returns the mapped response; all six
    /// values become path segments of the request URL.
    /// </summary>
    public async Task<RemoteDataResult<Models.OtpResponse>> RequestOneTimePassword(
        string schoolCode, 
        int schoolYearId, 
        string email,
        string state,
        string codeChallenge,
        string challengeMethod)
    {
        // For example, school "ABC", year 7 and the other values give AuthApiOtpUrl + "/ABC/7/"
        // followed by email, state, code challenge and method in that order.
        var requestUrl = new Uri(
            $"{AppConstants.AuthApiOtpUrl}/{schoolCode}/{schoolYearId}/{email}/{state}/{codeChallenge}/{challengeMethod}");

        try
        {
            // The API type Models.Api.OtpResponse is mapped to the app's Models.OtpResponse on
            // success.
            var response = await _authApiService.GetItemAsync<Models.Api.OtpResponse>(schoolCode, requestUrl)
                .ConfigureAwait(false);

            if (response.StatusCode.IsSuccessCode())
            {
                var item = await Task.Run(() => _mapper.Map<Models.OtpResponse>(response.Item))
                                     .ConfigureAwait(false);
                return new RemoteDataResult<Models.OtpResponse>
                {
                    Response = RemoteDataResultTypes.Success,
                    Item = item
                };
            }

            // Failure results carry an empty OtpResponse instead of null.
            var result = new RemoteDataResult<Models.OtpResponse>() { Item = new Models.OtpResponse() };

            switch (response.StatusCode)
            {
                // 401 has its own result here, so the caller can tell a rejected request apart
                // from a general error.
                case HttpStatusCode.Unauthorized:
                    result.Response = RemoteDataResultTypes.Unauthorized;
                    break;
                case HttpStatusCode.Gone:
                    result.Response = RemoteDataResultTypes.AppUpdateRequired;
                    break;
                default:
                    result.Response = RemoteDataResultTypes.Error;
                    break;
            }
            
            return result;
        }
        catch(Exception ex)
        {
            // Any exception produces an Error result with an empty item, matching the non-success
            // path.
            return new RemoteDataResult<Models.OtpResponse>
            {
                Response = RemoteDataResultTypes.Error,
                Item = new Models.OtpResponse()
            };
        }
    }

    /// <summary>
    /// Exchanges the one-time password held in the registration for an access token; on success it
    /// stores the token, marks the user logged in and saves the registration and a person record.
    /// </summary>
    public async Task<RemoteDataResultTypes> VerifyOneTimePassword(Registration registration)
    {
        // The request also carries app version, device model, OS version and the IP address, which
        // is resolved through ServiceHelper at call time.
        var tokenRequest = new TokenRequest
        {
            AuthorizationCode = registration.AuthorizationCode,
            CodeVerifier = registration.CodeVerifier,
            SchoolCode = registration.SchoolCode,
            SchoolYear = new SchoolYear(registration.SchoolYearId),
            Type = PersonTokenTypes.Mobile,
            EmailAddress = registration.EmailAddress,
            AppVersion = AppInfo.VersionString,
            DeviceModel = Device.Model,
            DeviceVersion = Device.VersionString,
            IpAddress = ServiceHelper.Resolve<IIpAddressManager>().GetIpAddress(),
            OneTimePassword = registration.OneTimePassword
        };

        try
        {
            // The MAUI platform name is parsed as a DevicePlatforms member; for example "Android"
            // maps if that member exists, while a name with no match makes Enum.Parse throw and
            // the value falls back to Unknown.
            tokenRequest.DevicePlatform = (DevicePlatforms)Enum.Parse(typeof(DevicePlatforms), Device.Platform.ToString());
        }
        catch (Exception)
        {
            tokenRequest.DevicePlatform = DevicePlatforms.Unknown;
        }

        // No try block surrounds this call, so an exception from the post or the later store calls
        // reaches the caller instead of becoming an Error result.
        var response = await _authApiService.PostHeaderAsync<Models.Api.TokenRequest>(registration.SchoolCode,
                                                                                       new Uri(AppConstants.AuthApiOtpUrl),
                                                                                       tokenRequest)
                                            .ConfigureAwait(false);

        // On success response.Item is the token string, used both for Settings and for the saved
        // person.
        if (response.IsSuccessful)
        {
            // Settings are written before the store calls, so if a store call throws, the token
            // and login flag are already set.
            Settings.AccessToken = response.Item;
            Settings.SchoolCode = registration.SchoolCode;
            Settings.IsLoggedIn = true;

            await _dataStore.AddRegistration(registration).ConfigureAwait(false);
            
            var person = new Models.Person
            {
                SchoolCode = registration.SchoolCode,
                AccessToken = response.Item
            };

            await _dataStore.SavePerson(person)
                            .ConfigureAwait(false);

            return RemoteDataResultTypes.Success;
        }

        // Forbidden is read as the school's registration limit being reached; 401, 403 and 410
        // each have their own result and everything else is Error.
        switch (response.StatusCode)
        {
            case HttpStatusCode.Unauthorized:
                return RemoteDataResultTypes.Unauthorized;
            case HttpStatusCode.Forbidden:
                return RemoteDataResultTypes.TooManyRegistrations;
            case HttpStatusCode.Gone:
                return RemoteDataResultTypes.AppUpdateRequired;
            default:
                return RemoteDataResultTypes.Error;
        }
    }

    /// <summary>
    /// Gets a person token using identity details from the registration instead of a one-time
    /// password; the authorization code and verifier come in as parameters rather than from the
    /// registration.
    /// </summary>
    public async Task<RemoteDataResultTypes> GetPersonToken(Registration registration,
                                                            string authorizationCode,
                                                            string codeVerifier)
    {
        var tokenRequest = new TokenRequest
        {
            AuthorizationCode = authorizationCode,
            CodeVerifier = codeVerifier,
            SchoolCode = registration.SchoolCode,
            SchoolYear = new SchoolYear(registration.SchoolYearId),
            Type = PersonTokenTypes.Mobile,
            Number = registration.Number,
            SecondaryNumber = registration.SecondaryNumber,
            LastName = registration.LastName,
            Birthdate = registration.Birthdate,
            Passcode = registration.Passcode,
            EmailAddress = registration.EmailAddress,
            AppVersion = AppInfo.VersionString,
            DeviceModel = Device.Model,
            DeviceVersion = Device.VersionString,
            IpAddress = ServiceHelper.Resolve<IIpAddressManager>().GetIpAddress()
        };

        try
        {
            tokenRequest.DevicePlatform = (DevicePlatforms)Enum.Parse(typeof(DevicePlatforms), Device.Platform.ToString());
        }
        catch (Exception)
        {
            tokenRequest.DevicePlatform = DevicePlatforms.Unknown;
        }

        // Posts to the person-token URL rather than the OTP URL; the success handling and status
        // mapping match VerifyOneTimePassword.
        var response = await _authApiService.PostHeaderAsync<Models.Api.TokenRequest>(registration.SchoolCode, 
                                                                                    new Uri(AppConstants.AuthApiPersonTokenUrl),
                                                                                    tokenRequest)
                                            .ConfigureAwait(false);
        if (response.IsSuccessful)
        {
            Settings.AccessToken = response.Item;
            Settings.SchoolCode = registration.SchoolCode;
            Settings.IsLoggedIn = true;

            await _dataStore.AddRegistration(registration)
                            .ConfigureAwait(false);

            // Save the person
            var person = new Models.Person
            {
                SchoolCode = registration.SchoolCode,
                AccessToken = response.Item
            };

            await _dataStore.SavePerson(person)
                            .ConfigureAwait(false);

            return RemoteDataResultTypes.Success;
        }

        switch (response.StatusCode)
        {
            case HttpStatusCode.Unauthorized:
                return RemoteDataResultTypes.Unauthorized;
            case HttpStatusCode.Forbidden:
                return RemoteDataResultTypes.TooManyRegistrations;
            case HttpStatusCode.Gone:
                return RemoteDataResultTypes.AppUpdateRequired;
            default:
                return RemoteDataResultTypes.Error;
        }
    }

    /// <summary>
    /// Returns the stored notification hub id, asking the server for a new one only when none is
    /// stored.
    /// </summary>
    private async Task<string> RetrieveRegistrationIdOrRequestNewOneAsync()
    {
        if (Settings.RegistrationId.IsNullOrEmpty())
        {
            // Without a device push handle there is nothing to register, so an empty string is
            // returned and the caller treats it as failure.
            if (Settings.DeviceHandle.IsNullOrEmpty())
                return string.Empty;

                var registrationResult = await _apiService.PostTokenStringAsync(new Uri("/notificationhub/register"),
                                                                                Settings.DeviceHandle)
                                                    .ConfigureAwait(false);

            // If the request fails, Settings.RegistrationId stays empty and that empty value is
            // returned.
            if (registrationResult.StatusCode.IsSuccessCode())
            {
                Settings.RegistrationId = registrationResult.Item;
            }
        }

        return Settings.RegistrationId;
    }

    /// <summary>
    /// Registers this device's push handle under the hub registration id and clears
    /// RegistrationRequired when the server accepts it.
    /// </summary>
    public async Task<RemoteDataResultTypes> RegisterWithNotificationHub()
    {
        try
        {
            string registrationId = await RetrieveRegistrationIdOrRequestNewOneAsync()
                                                .ConfigureAwait(false);

            // An empty id means either no device handle or a failed id request.
            if (string.IsNullOrEmpty(registrationId))
            {
                return RemoteDataResultTypes.Error;
            }

            var deviceRegistration = new DeviceRegistration
            {
                Handle = Settings.DeviceHandle
            };

            // iOS uses "apns" and Android "fcmv1"; on any other platform Platform is not assigned.
            if (Device.Platform == DevicePlatform.iOS)
            {
                deviceRegistration.Platform = "apns";
            }
            else if (Device.Platform == DevicePlatform.Android)
            {
                deviceRegistration.Platform = "fcmv1";
            }

            var responseStatus = await _apiService.PutTokenDataAsync<DeviceRegistration>(new Uri($"/notificationhub/{registrationId}"), deviceRegistration)
                                                  .ConfigureAwait(false);

            //if registration is gone, register new id
            if (responseStatus == HttpStatusCode.Gone)
            {
                // The stale id must be cleared first, otherwise the helper would return it again
                // instead of requesting a new one.
                Settings.RegistrationId = string.Empty;
                registrationId = await RetrieveRegistrationIdOrRequestNewOneAsync().ConfigureAwait(false);

                // If no new id is obtained, responseStatus stays Gone and the method returns
                // Error.
                if (!string.IsNullOrEmpty(registrationId))
                {
                    //Retry after success registration
                    responseStatus = await _apiService.PutTokenDataAsync<DeviceRegistration>(new Uri($"/notificationhub/{registrationId}"),
                                                                                             deviceRegistration)
                                                      .ConfigureAwait(false);
                }
            }

            // RegistrationRequired is only cleared on success, so a failed attempt leaves it set
            // for a later retry.
            if (responseStatus.IsSuccessCode())
            {
                Settings.RegistrationRequired = false;
                return RemoteDataResultTypes.Success;
            }
            else
            {
                return RemoteDataResultTypes.Error;
            }
        }
        catch
        {
            // Any exception, from the id request or the put, is reported as Error.
            return RemoteDataResultTypes.Error;
        }
    }

    /// <summary>
    /// Signs the user out of the current school: points, dates, token and login flag are reset,
    /// school-specific tables are cleared and navigation returns to the login page.
    /// </summary>
    public async Task ResetSchoolRegistration(BasePageModel pageModel)
    {
        Settings.RegistrationRequired = true;
        Settings.TotalPoints = 0;
        Settings.StarRank = 0;
        Settings.AvailablePoints = 0;
        Settings.IsLoggedIn = false;
        Settings.ConfigurationChangeDate = AppConstants.DefaultDate;
        Settings.IdLastUpdatedDate = AppConstants.DefaultDate;
        Settings.LastNotificationsCheck = AppConstants.DefaultDate;
        Settings.LastPointsCheck = AppConstants.DefaultDate;
        Settings.AccessToken = string.Empty;

        // The result is not checked, so a failed remote removal does not stop the local reset.
        await RemoveNotificationRegistration().ConfigureAwait(false);
        await _dataStore.ClearTable<Models.SchoolNews>().ConfigureAwait(false);
        // Settings.SchoolCode is not cleared in this method, so the person and check-ins for that
        // school can still be found here.
        await _dataStore.RemovePerson(Settings.SchoolCode).ConfigureAwait(false);

        await _dataStore.ClearTable<Models.PersonBadge>().ConfigureAwait(false);
        await _dataStore.ClearTable<Models.PersonNotification>().ConfigureAwait(false);
        await _dataStore.RemoveCheckIns(Settings.SchoolCode).ConfigureAwait(false);
        await _dataStore.ClearTable<AvailableEvent>().ConfigureAwait(false);

        // Navigation is reset only after all awaited store calls finish; an exception in any of
        // them skips it.
        ServiceHelper.Resolve<IPageModelCoreMethods>().ResetNavigationToLogin();
    }

    /// <summary>
    /// Wipes all local data and Settings for a full device reset, then returns to the login page.
    /// </summary>
    public async Task ResetDevice(BasePageModel pageModel)
    {
        try
        {
            // The first ClearTable that throws jumps to the catch, so the tables after it in this
            // list are not cleared.
            await _dataStore.ClearTable<CheckIn>().ConfigureAwait(false);
            await _dataStore.ClearTable<AvailableEvent>().ConfigureAwait(false);
            await _dataStore.ClearTable<Models.Person>().ConfigureAwait(false);
            await _dataStore.ClearTable<Models.PersonBadge>().ConfigureAwait(false);
            await _dataStore.ClearTable<Models.PersonNotification>().ConfigureAwait(false);

            await _dataStore.ClearTable<Models.AppConfiguration>().ConfigureAwait(false);
            await _dataStore.ClearTable<Models.AppMenuItem>().ConfigureAwait(false);
            await _dataStore.ClearTable<Models.SchoolNews>().ConfigureAwait(false);
            await _dataStore.ClearTable<Models.School>().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // weren't any tables available to delete - should be no one registered
        }

        // This call sits outside the try, so its exceptions reach the caller and the Settings
        // below are then left unchanged.
        await RemoveNotificationRegistration().ConfigureAwait(false);

        Settings.IsLoggedIn = false;
        Settings.RegistrationRequired = true;
        Settings.AccessToken =  string.Empty;
        // Unlike ResetSchoolRegistration, the school code is cleared and IsNewUser is set, so the
        // next sign-in starts as a new user.
        Settings.SchoolCode = string.Empty;
        Settings.ConfigurationChangeDate = AppConstants.DefaultDate;
        Settings.IdLastUpdatedDate = AppConstants.DefaultDate;
        Settings.LastNotificationsCheck = AppConstants.DefaultDate;
        Settings.LastPointsCheck = AppConstants.DefaultDate;
        Settings.IsNewUser = true;

        ServiceHelper.Resolve<IPageModelCoreMethods>().ResetNavigationToLogin();
    }


    public async Task<RemoteDataResultTypes> RemoveNotificationRegistration()
    {
        //Always run this code when an existing registration is unregistering
        //a. if registration id is empty return - nothing to remove
        //b. try removing remote registration
        //c. if success remove registration id local property

        string currentId = Settings.RegistrationId;

        if (currentId.IsNullOrEmpty())
            return RemoteDataResultTypes.Success;

        // No try block here, so a network exception propagates to the caller; a non-success status
        // keeps the id so a later call can retry the delete.
        var responseStatus = await _apiService.DeleteTokenAsync(new Uri($"/notificationhub/{currentId}"))
                                              .ConfigureAwait(false);
        if (responseStatus.IsSuccessCode())
        {
            //clear registration id 
            Settings.RegistrationId = string.Empty;
            return RemoteDataResultTypes.Success;
        }
        else
        {
            return RemoteDataResultTypes.Error;
        }
    }

    /// <summary>
    /// Retry callback for the item lookups; it starts a task that runs an empty action, so it adds
    /// no logging or delay of its own.
    /// </summary>
    private Task OnWaitAndRetry(Exception e,
                                        TimeSpan timeSpan)
    {
        return Task.Factory.StartNew(() => { });
    }
}
}
