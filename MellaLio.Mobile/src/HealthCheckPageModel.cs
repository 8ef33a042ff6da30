/*
 * Shows the result of a remote health check and colours the page by whether it passed. On each
 * appearance the background is set to a neutral colour, then LoadData fetches the check through
 * the person service and passes it to DisplayHealthCheck. Unauthorized, AppUpdateRequired and
 * Error responses show an alert instead, and Unauthorized also resets the school registration. A
 * missing check closes the page.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;


namespace MellaLio.Mobile
{
    public class HealthCheckPageModel : BasePageModel
    {
        readonly IRegistrationService _registrationService;
        readonly IPersonService _personService;
        
        #region Properties

        private Color? _backgroundColor;
        
        public Color? BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                if(Equals(_backgroundColor, value))
                    return;
                
                _backgroundColor = value;
                NotifyPropertyChanged();
            }
        }
        
        private HealthCheckCompletion? _healthCheck;
        
        public HealthCheckCompletion? HealthCheck
        {
            get => _healthCheck;
            set
            {
                if(Equals(_healthCheck, value))
                    return;
                
                _healthCheck = value;
                NotifyPropertyChanged();
            }
        }
        
        #endregion
        
        #region Methods

        /// <summary>
        /// A null check closes the page instead of being shown; otherwise the background colour is
        /// chosen from the result before HealthCheck is set.
        /// </summary>
        void DisplayHealthCheck(HealthCheckCompletion? check)
        {
            if (check.IsNull())
            {
                CoreMethods.PopPageModel();
                return;
            }

            // Colours come from app resources by key: passed checks use OkColor and failed checks
            // use ErrorColor.
            if (check!.IsPassed)
            {
                BackgroundColor = ResourceHelper.FindResource<Color>("OkColor");
            }
            else
            {
                BackgroundColor =
                    ResourceHelper.FindResource<Color>("ErrorColor");
            }

            HealthCheck = check;
        }

        async Task LoadData()
        {
            // Unlike the group list, being offline shows an alert popup rather than a toast, and
            // the page stays open with the disabled colour.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                return;
            }
            
            try
            {
                // The finally block clears this on every exit, including the returns after alerts.
                CurrentPage.IsBusy = true;
                var results = await _personService.GetRemoteHealthCheck();
                switch (results.Response)
                {
                    case RemoteDataResultTypes.Unauthorized:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                        await _registrationService.ResetSchoolRegistration(this);
                        return;

                    case RemoteDataResultTypes.AppUpdateRequired:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                        return;

                    case RemoteDataResultTypes.Error:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());

                        return;

                    default:
                        // results.Item may be null, in which case DisplayHealthCheck pops the
                        // page.
                        DisplayHealthCheck(results.Item);
                        break;
                }
               
            }
            catch (Exception)
            { }
            finally
            {
                CurrentPage.IsBusy = false;
            }

        }
        
        #endregion
        
        public HealthCheckPageModel(IPersonService personService, IRegistrationService registrationService)
        {
            _personService = personService;
            _registrationService = registrationService;
        }
        
        #region Overrides
        
        /// <summary>
        /// Resetting to DisabledColor first keeps the previous pass or fail colour from showing
        /// while a new check loads.
        /// </summary>
        public override async void ViewIsAppearing()
        {
            BackgroundColor = ResourceHelper.FindResource<Color>("DisabledColor");

            await LoadData();
        }
        
        /// <summary>
        /// Whatever a page model hands back to this one is ignored, and this page closes as well.
        /// </summary>
        public override void ReverseInit(object data)
        {
            CoreMethods.PopPageModel();
        }
        
        #endregion
    }
}
