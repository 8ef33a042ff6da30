/*
 * Drives the registration screen for a school. It holds the school's settings and the person's
 * Registration, shows or hides form fields based on those settings, and runs one of three sign-in
 * paths. Credential registration and single sign-on both end in GetPersonToken. Email sign-in goes
 * through RequestOneTimePassword, a popup, and VerifyOneTimePassword when ReverseInit is handed a
 * Registration. Each successful path then calls GetSchoolData, which calls CompleteRegistration to
 * load the person and replace the page with the app shell. The codeVerifier and authorizationState
 * fields carry PKCE values from building a request to finishing it, so a challenge must be created
 * before a code is exchanged.
 */
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Authentication;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Microsoft.IdentityModel.Tokens;
using Controls.UserDialogs.Maui;

namespace MellaLio.Mobile
{
    /// <summary>
    /// Page model whose state is set by Init from the navigation data, copied into the display
    /// flags on each appearance, and changed by the four commands wired in the constructor.
    /// </summary>
    public class RegistrationPageModel : BasePageModel
    {
        /// <summary>
        /// Services injected through the constructor and used for the registration calls, the
        /// school data download and the person download.
        /// </summary>
        readonly IRegistrationService _registrationService;
        readonly ISchoolService _schoolService;
        readonly IPersonService _personService;

        /// <summary>
        /// PKCE method name sent with every code challenge. It tells the server that the challenge
        /// is a SHA-256 hash of the verifier, not the verifier itself.
        /// </summary>
        private const string CodeChallengeMethod = "S256";

        /// <summary>
        /// Verifier behind the most recent code challenge. Each call to CreateCodeChallenge
        /// overwrites it, and GetPersonToken sends whatever it holds at that moment, which stays
        /// empty if no challenge has been made yet.
        /// </summary>
        private string codeVerifier = string.Empty;
        private string accessToken = string.Empty;
        /// <summary>
        /// State value placed in the last single sign-on URL. OnAuthenticate compares the
        /// callback's state against it and clears it afterwards, so each value is accepted only
        /// once.
        /// </summary>
        private string authorizationState = string.Empty;

        SchoolRegistrationView school;

        /// <summary>
        /// School settings for this registration, set in Init. InitializePage and the commands read
        /// them without a null check.
        /// </summary>
        public SchoolRegistrationView School
        {
            get { return school; }
            set
            {
                // The equality check skips the change notification when the value is unchanged,
                // which keeps bindings from refreshing needlessly. Every other setter in this
                // class follows the same pattern.
                if (Equals(school, value)) return;
                school = value;
                NotifyPropertyChanged();
            }
        }

        Registration registration;
        /// <summary>
        /// Data collected from the form and completed by the sign-in paths before it is sent to the
        /// registration service.
        /// </summary>
        public Registration Registration
        {
            get { return registration; }
            set
            {
                if (Equals(registration, value)) return;
                registration = value;
                NotifyPropertyChanged();
            }
        }

        bool showId = false;
        /// <summary>
        /// This flag and the nine after it mirror the matching School settings so the view can bind
        /// to them. InitializePage refreshes them.
        /// </summary>
        public bool ShowId
        {
            get => showId;
            set
            {
                if (showId.Equals(value)) return;
                showId = value;
                NotifyPropertyChanged();
            }
        }

        bool showSecondaryId = false;
        public bool ShowSecondaryId
        {
            get => showSecondaryId;
            set
            {
                if (showSecondaryId.Equals(value)) return;
                showSecondaryId = value;
                NotifyPropertyChanged();
            }
        }

        bool showLastName = false;
        public bool ShowLastName
        {
            get => showLastName;
            set
            {
                if (showLastName.Equals(value)) return;
                showLastName = value;
                NotifyPropertyChanged();
            }
        }

        bool showBirthdate = false;
        public bool ShowBirthdate
        {
            get => showBirthdate;
            set
            {
                if (showBirthdate.Equals(value)) return;
                showBirthdate = value;
                NotifyPropertyChanged();
            }
        }

        bool showPasscode = false;
        public bool ShowPasscode
        {
            get => showPasscode;
            set
            {
                if (showPasscode.Equals(value)) return;
                showPasscode = value;
                NotifyPropertyChanged();
            }
        }

        bool hasAuthenticationMethod = false;
        public bool HasAuthenticationMethod
        {
            get => hasAuthenticationMethod;
            set
            {
                if (hasAuthenticationMethod.Equals(value)) return;
                hasAuthenticationMethod = value;
                NotifyPropertyChanged();
            }
        }

        bool useEmailAuthentication = false;
        public bool UseEmailAuthentication
        {
            get => useEmailAuthentication;
            set
            {
                if (useEmailAuthentication.Equals(value)) return;
                useEmailAuthentication = value;
                NotifyPropertyChanged();
            }
        }

        bool hasSsoMethod = false;
        public bool HasSsoMethod
        {
            get => hasSsoMethod;
            set
            {
                if (hasSsoMethod.Equals(value)) return;
                hasSsoMethod = value;
                NotifyPropertyChanged();
            }
        }

        bool isGoogleSignInEnabled = false;
        public bool IsGoogleSignInEnabled
        {
            get => isGoogleSignInEnabled;
            set
            {
                if (isGoogleSignInEnabled.Equals(value)) return;
                isGoogleSignInEnabled = value;
                NotifyPropertyChanged();
            }
        }

        bool isMicrosoftSignInEnabled = false;
        public bool IsMicrosoftSignInEnabled
        {
            get => isMicrosoftSignInEnabled;
            set
            {
                if (isMicrosoftSignInEnabled.Equals(value)) return;
                isMicrosoftSignInEnabled = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Prefixes the installed version with a "v", so a version string of 1.2.3 displays as
        /// v1.2.3.
        /// </summary>
        public string AppVersionDisplay
        {
            get
            {
                return $"v{AppInfo.VersionString}";
            }
        }

        /// <summary>
        /// Shares the accessToken field. OnAuthenticate fills it from the provider result and
        /// empties it on every failure or cancellation.
        /// </summary>
        public string AuthToken
        {
            get => accessToken;
            set
            {
                if (string.Equals(accessToken, value)) return;
                accessToken = value;
                NotifyPropertyChanged();
            }
        }

        public RegistrationPageModel(
            ISchoolService schoolService,
            IRegistrationService registrationService,
            IPersonService personService)
        {
            _schoolService = schoolService;
            _registrationService = registrationService;
            _personService = personService;

            // Checks for internet access before doing anything else. Schools that use email
            // sign-in start the one-time password flow; all others register with the entered
            // details and no authorization code.
            RegisterCommand = new Command(async () =>
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NoInternet(), true);
                    return;
                }

                if (School.UseEmailAuthentication)
                {
                    await RequestOneTimePassword();
                }
                else
                {
                    // For weak authentication the school's existing count is checked first. A
                    // count of 2 still proceeds, while 3 or more shows the limit error and stops
                    // before any token request.
                    if (Registration.IsWeakAuthentication)
                    {
                        int count = await _registrationService.GetWeakAuthenticationRegistrationCount(School.SchoolCode);
                        if (count > 2)
                        {
                            await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.RegistrationsExceeded(), true);
                            return;
                        }
                    }

                    await GetPersonToken(string.Empty);
                }
            });

            // Both provider commands share OnAuthenticate and differ only in the scheme name,
            // which becomes a path segment of the authorization URL.
            GoogleLoginCommand = new Command(async () =>
            {
                await OnAuthenticate("Google");
            });

            MicrosoftLoginCommand = new Command(async () =>
            {
                await OnAuthenticate("Microsoft");
            });

            // Opens the help page and passes the current School as its navigation data.
            HelpCommand = new Command(() =>
            {
                CoreMethods.PushPageModel<RegistrationHelpPageModel>(School);
            });
        }

        /// <summary>
        /// Copies the School flags into the bindable properties. School must already be set, which
        /// Init does.
        /// </summary>
        void InitializePage()
        {
            ShowId = School.ShowId;
            ShowSecondaryId = School.ShowSecondaryId;
            ShowLastName = School.ShowLastName;
            ShowBirthdate = School.ShowBirthdate;
            ShowPasscode = School.ShowPasscode;
            HasAuthenticationMethod = School.HasAuthenticationMethod;
            UseEmailAuthentication = School.UseEmailAuthentication;
            HasSsoMethod = School.HasSsoMethod;
            IsGoogleSignInEnabled = School.IsGoogleSignInEnabled;
            IsMicrosoftSignInEnabled = School.IsMicrosoftSignInEnabled;
        }

        /// <summary>
        /// Shared fallback alert for the exception handlers and for a state mismatch in
        /// OnAuthenticate.
        /// </summary>
        async Task DisplayErrorAlert()
        {
            await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.GeneralError(), true);
        }

        private string CreateCryptoGuid()
        {
            // Generate a random string using 32 url-safe characters
            using var rng = System.Security.Cryptography.RandomNumberGenerator.Create();
            // The 16 random bytes become a Guid, and the "N" format prints it as 32 hex digits
            // with no hyphens, so the result needs no escaping in a URL path.
            var bytes = new byte[16];
            rng.GetBytes(bytes);
            var guid = new Guid(bytes);

            return guid.ToString("N");
        }

        /// <summary>
        /// Side effect: replaces codeVerifier with a fresh value. The returned challenge therefore
        /// matches only the verifier stored by this same call.
        /// </summary>
        private string CreateCodeChallenge()
        {
            // Generate random string for the code verifier
            codeVerifier = CreateCryptoGuid();

            // The code challenge must be a Base64 URL encoded string with no padding.
            // This challenge is created by first taking the UTF-8 encoding of the codeVerifier string
            var bytes = System.Text.Encoding.UTF8.GetBytes(codeVerifier);
             //   then hashing those bytes using a SHA256 hash
            using var sha256 = System.Security.Cryptography.SHA256.Create();
            var hash = sha256.ComputeHash(bytes);
            //   then converting the hash to Base64
            var encoded = Convert.ToBase64String(hash);
            //   then Base64 URL encoding that string
            return Base64UrlEncoder.Encode(encoded);
        }

        /// <summary>
        /// Builds the URL as base/scheme/state/challenge/method, for example base/Google/&lt;32
        /// hex&gt;/&lt;challenge&gt;/S256. It stores the state before creating the challenge, and
        /// that call in turn stores the verifier, so both are ready for the callback and the token
        /// request.
        /// </summary>
        public string BuildAuthorizationUrl(string scheme)
        {
            var state = CreateCryptoGuid();
            authorizationState = state;
            var codeChallenge = CreateCodeChallenge();
            var url = $"{AppConstants.AuthApiAuthorizationUrl}/{scheme}/{state}/{codeChallenge}/{CodeChallengeMethod}";

            return url;
        }

        /// <summary>
        /// Downloads the school data for the saved school code and continues to
        /// CompleteRegistration only on success. Exceptions from either step land in the catch
        /// block, which clears the busy flag before showing the alert.
        /// </summary>
        async Task GetSchoolData()
        {
            try
            {
                CurrentPage.IsBusy = true;
                var response = await _schoolService.GetRemoteSchoolData(Settings.SchoolCode, AppInfo.VersionString, false);
                CurrentPage.IsBusy = false;

                switch (response)
                {
                    case RemoteDataResultTypes.Success:
                        {
                            break;
                        }
                    // An update requirement also resets the school registration, so the person has
                    // to register again after updating.
                    case RemoteDataResultTypes.AppUpdateRequired:
                        {
                            await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.AppUpdateRequired(), true);
                            await this._registrationService.ResetSchoolRegistration(this);
                            return;
                        }
                    default:
                        {
                            await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.GeneralError(), true);
                            return;
                        }
                }


                await CompleteRegistration();
            }
            catch (Exception)
            {
                CurrentPage.IsBusy = false;
                await DisplayErrorAlert();
            }
        }

        /// <summary>
        /// Fetches the person with the flag set to true. Unauthorized shows an alert and resets the
        /// registration, and Error shows an alert and leaves the page in place.
        /// </summary>
        async Task CompleteRegistration()
        {
            // after successful registration, get the person info
            var result = await _personService.GetRemotePerson(true);

            switch (result.Response)
            {
                case RemoteDataResultTypes.Success:
                    {
                        break;
                    }
                case RemoteDataResultTypes.Unauthorized:
                    {
                        await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.Unauthorized(), true);
                        await this._registrationService.ResetSchoolRegistration(this);
                        return;
                    }
                // Unlike the other failures, this case only warns and then falls through to the
                // shell switch below.
                case RemoteDataResultTypes.AppUpdateRequired:
                    {
                        await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.AppUpdateRequired(), true);
                        break;
                    }
                case RemoteDataResultTypes.Error:
                    {
                        await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.GeneralError(), true);
                        return;
                    }
            }

            // Results other than Unauthorized and Error reach this line, and the shell then
            // replaces this page.
            Application.Current.MainPage = new AppShell();
            return;
        }

        /// <summary>
        /// Email sign-in: validates the address, creates a state and a PKCE challenge, and asks the
        /// service to send a one-time password. On success it stores the returned authorization
        /// code and the matching verifier in Registration and opens the email popup with it.
        /// </summary>
        async Task RequestOneTimePassword()
        {
            if (!Registration.HasEmailAddress)
            {
                await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.InvalidEmailAddress(), true);
                return;
            }

            // This state is only sent with the request; it is not stored in authorizationState.
            var state = CreateCryptoGuid();
            var codeChallenge = CreateCodeChallenge();

            CurrentPage.IsBusy = true;
            RemoteDataResult<OtpResponse> result;
            // The loading dialog is disposed when the using block ends, so it closes even if the
            // request throws.
            using (UserDialogs.Instance.Loading("", cancelText: null))
            {
                Registration.SchoolCode = School.SchoolCode;
                result = await _registrationService.RequestOneTimePassword(School.SchoolCode, School.SchoolYearId, Registration.EmailAddress, state, codeChallenge, CodeChallengeMethod);
            }
            CurrentPage.IsBusy = false;

            switch (result.Response)
            {
                case RemoteDataResultTypes.Success:
                    {
                        Registration.AuthorizationCode = result.Item.AuthorizationCode;
                        // Copies the verifier created a few lines above. The email popup receives
                        // it, and VerifyOneTimePassword later sends the registration together with
                        // this verifier.
                        Registration.CodeVerifier = codeVerifier;
                        Registration.SchoolCode = School.SchoolCode;
                        Registration.SchoolYearId = School.SchoolYearId;
                        Registration.EmailAddress = result.Item.EmailAddress;

                        await PopupExtension.PushPopupPageModel<EmailAuthenticationPageModel>(CoreMethods, this, Registration);
                        break;
                    }
                case RemoteDataResultTypes.Unauthorized:
                    {
                        await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.CredentialsNotValid(), true);
                        break;
                    }
                default:
                    {
                        await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.DefaultRegistrationError(), true);
                        break;
                    }
            }
        }

        /// <summary>
        /// Second half of email sign-in, run from ReverseInit. A registration without a one-time
        /// password returns silently, and one without internet shows the connectivity alert.
        /// </summary>
        async Task VerifyOneTimePassword(Registration registration)
        {
            if (!registration.HasOneTimePassword)
            {
                return;
            }

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NoInternet(), true);
                return;
            }

            CurrentPage.IsBusy = true;
            // RegistrationDate keeps only the UTC date, while CreatedDate keeps the full UTC time.
            // A request at 14:30 UTC stores midnight of that day in the first field and 14:30 in
            // the second.
            registration.RegistrationDate = DateTime.UtcNow.Date;
            registration.CreatedDate = DateTime.UtcNow;
            var response = await _registrationService.VerifyOneTimePassword(registration);
            CurrentPage.IsBusy = false;

            // Success continues the same way as the other paths, through GetSchoolData and
            // CompleteRegistration.
            if (response == RemoteDataResultTypes.Success)
            {
                // get school data
                // complete registration
                await GetSchoolData();
            }
            else
            {
                //display error
                var alert = response switch
                {
                    RemoteDataResultTypes.TooManyRegistrations => ErrorMessages.RegistrationsExceeded(),
                    RemoteDataResultTypes.AppUpdateRequired => ErrorMessages.AppUpdateRequired(),
                    _ => ErrorMessages.OneTimePasswordNotValid()
                };
                // Results not named in the switch, including plain errors, are reported as an
                // invalid one-time password.
                await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, alert, true);
            }
        }

        /// <summary>
        /// Single sign-on for the named scheme. For "Apple" on iOS 13 or later the native
        /// authenticator is used; otherwise a browser flow runs against the URL from
        /// BuildAuthorizationUrl. Cancellation clears the token quietly, and any other exception
        /// clears it and shows the general error.
        /// </summary>
        async Task OnAuthenticate(string scheme)
        {
            try
            {
                WebAuthenticatorResult authResult = null;

                if (scheme.Equals("Apple")
                    && DeviceInfo.Platform == DevicePlatform.iOS
                    && DeviceInfo.Version.Major >= 13)
                {
                    // Use Native Apple Sign In API's
                    // Documentation - https://docs.microsoft.com/en-us/dotnet/maui/platform-integration/authentication/apple-sign-in
                    authResult = await AppleSignInAuthenticator.AuthenticateAsync();
                }
                else
                {
                    var state = CreateCryptoGuid();

                    // Must run before the browser opens, because it stores the state checked below
                    // and the verifier that GetPersonToken sends with the returned code.
                    var authUrl = BuildAuthorizationUrl(scheme);
                    // The provider redirects to this app scheme, and WebAuthenticator returns the
                    // query values of that redirect.
                    var callbackUrl = "mellalio://";
                    authResult = await WebAuthenticator.AuthenticateAsync(
                        new Uri(authUrl),
                        new Uri(callbackUrl));

                    // A missing or different state rejects the callback before its code is used.
                    // The comparison is ordinal, so the two values must match character for
                    // character.
                    var returnedState = authResult?.Get("state");
                    if (string.IsNullOrEmpty(returnedState)
                        || !string.Equals(returnedState, authorizationState, StringComparison.Ordinal))
                    {
                        authorizationState = string.Empty;
                        AuthToken = string.Empty;
                        await DisplayErrorAlert();
                        return;
                    }

                    // Clearing the state after a match means a second callback carrying the same
                    // value fails the check.
                    authorizationState = string.Empty;
                };

                // Prefers the access token and falls back to the ID token when the result has no
                // access token.
                AuthToken = authResult?.AccessToken ?? authResult?.IdToken;
                var emailAddress = authResult?.Get("email") ?? "no email";
                var idToken = authResult?.Get("state");
                var authorizationCode = authResult?.Get("code") ?? "no code";

                // UrlDecode turns percent escapes and plus signs in the returned address back into
                // plain characters.
                Registration.EmailAddress = HttpUtility.UrlDecode(emailAddress);

                // Exchanges the returned code. If no code came back, the literal fallback text is
                // sent as the code instead.
                await GetPersonToken(authorizationCode);
            }
            catch (OperationCanceledException)
            {
                // User stopped auth
                AuthToken = string.Empty;
            }
            catch (Exception)
            {
                AuthToken = string.Empty;

                await DisplayErrorAlert();
            }
        }

        /// <summary>
        /// Common final request for the credential and sign-on paths. It stamps the registration
        /// with the school and the dates, then sends it together with the given code and the
        /// current codeVerifier.
        /// </summary>
        async Task GetPersonToken(string authorizationCode)
        {
            Registration.RegistrationDate = DateTime.UtcNow.Date;
            Registration.SchoolCode = School.SchoolCode;
            Registration.SchoolYearId = School.SchoolYearId;
            Registration.CreatedDate = DateTime.UtcNow;

            CurrentPage.IsBusy = true;
            RemoteDataResultTypes result;

            using (UserDialogs.Instance.Loading("", cancelText: null))
            {
                result = await _registrationService.GetPersonToken(Registration, authorizationCode, codeVerifier);
            }

            CurrentPage.IsBusy = false;

            switch (result)
            {
                // Only success continues to the school data download. Every other result ends in
                // an alert and leaves the form open so the user can try again.
                case RemoteDataResultTypes.Success:
                    {
                        await GetSchoolData();

                        break;
                    }
                case RemoteDataResultTypes.Unauthorized:
                    {
                        await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.CredentialsNotValid(), true);
                        break;
                    }
                case RemoteDataResultTypes.AppUpdateRequired:
                    {
                        await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.AppUpdateRequired(), true);
                        break;
                    }
                case RemoteDataResultTypes.TooManyRegistrations:
                    {
                        await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.RegistrationsExceeded(), true);
                        break;
                    }
                default:
                    {
                        await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.DefaultRegistrationError(), true);
                        break;
                    }
            }
        }

        /// <summary>
        /// Starts a fresh Registration with a default birthdate for the date picker. The navigation
        /// data must be a SchoolRegistrationView or null; null gives an empty school, and any other
        /// type makes the cast throw.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            Registration = new Registration
            {
                Birthdate = new DateTime(2000, 1, 1)
            };

            if (initData != null)
            {
                School = (SchoolRegistrationView)initData;
            }
            else
            {
                School = new SchoolRegistrationView();
            }
            // The authentication method is copied from School so it travels with the registration
            // sent to the service.
            Registration.AuthenticationMethod = School.AuthenticationMethod;
        }

        /// <summary>
        /// Runs on every appearance, so the field flags are refreshed from School each time the
        /// page is shown.
        /// </summary>
        public override void ViewIsAppearing()
        {
            InitializePage();
        }

        /// <summary>
        /// Receives data from a page that closes back to this one. An Alert is shown as an error
        /// popup, a Registration continues email sign-in, and any other value is ignored.
        /// </summary>
        public async override void ReverseInit(object data)
        {
            if (data is Alert alert)
            {
                await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, alert, true);
            }
            else if (data is Registration registration)
            {
                await VerifyOneTimePassword(registration);
            }
        }

        /// <summary>
        /// The setters of this command and the three below are protected, and each is assigned once
        /// in the constructor.
        /// </summary>
        ICommand registerCommand;
        public ICommand RegisterCommand
        {
            get => registerCommand;
            protected set
            {
                if (Equals(registerCommand, value)) return;
                registerCommand = value;
                NotifyPropertyChanged();
            }
        }

        ICommand googleLoginCommand;
        public ICommand GoogleLoginCommand
        {
            get => googleLoginCommand;
            protected set
            {
                if (Equals(googleLoginCommand, value)) return;
                googleLoginCommand = value;
                NotifyPropertyChanged();
            }
        }

        ICommand microsoftLoginCommand;
        public ICommand MicrosoftLoginCommand
        {
            get => microsoftLoginCommand;
            protected set
            {
                if (Equals(microsoftLoginCommand, value)) return;
                microsoftLoginCommand = value;
                NotifyPropertyChanged();
            }
        }

        ICommand helpCommand;
        public ICommand HelpCommand
        {
            get => helpCommand;
            protected set
            {
                if (Equals(helpCommand, value)) return;
                helpCommand = value;
                NotifyPropertyChanged();
            }
        }
    }
}
