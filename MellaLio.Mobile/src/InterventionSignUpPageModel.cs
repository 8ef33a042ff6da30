/*
 * Shows one intervention sign-up and lets the person sign up, cancel, open its map location or
 * open its link. The sign-up and cancel buttons only push a confirmation popup; the popup returns
 * its answer through ReverseInit, which then calls AddSignUp or CancelSignUp. Both calls check
 * connectivity first, talk to the person service and pop this page on success, or show an error
 * popup otherwise.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Networking;

namespace MellaLio.Mobile
{
    public class InterventionSignUpPageModel : BasePageModel
    {
        private readonly IPersonService _personService;

        private string _pageTitle;
        private InterventionSignUpView _signUp = new InterventionSignUpView();
        private bool _canSignUp;
        private bool _canCancelSignUp;

        private ICommand _mapCommand;
        private ICommand _linkCommand;
        private ICommand _signUpCommand;
        private ICommand _cancelCommand;

        private async Task AddSignUp()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                return;
            }

            CurrentPage.IsBusy = true;
            // A date is sent only for interventions that manage sign-ups by date; otherwise null
            // is passed.
            DateTime? date = SignUp.InterventionManageSignUpByDate ? SignUp.SignUpDate : null;
            var result = await _personService.InterventionSignUp(SignUp.InterventionCode, date);
            CurrentPage.IsBusy = false;

            if (result.Response == RemoteDataResultTypes.Success)
            {
                CoreMethods.PopPageModel(this);
            }
            else
            {
                // The failure message is built from the returned item.
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotSignedUp(result.Item));
            }
        }

        private async Task CancelSignUp()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                return;
            }

            CurrentPage.IsBusy = true;
            var result = await _personService.CancelInterventionSignUp(SignUp.Id);
            CurrentPage.IsBusy = false;

            // CancelSignUp checks the result value directly, while AddSignUp checks
            // result.Response.
            if (result == RemoteDataResultTypes.Success)
            {
                CoreMethods.PopPageModel(this);
            }
            else
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.SignUpNotCancelled());
            }
        }

        public InterventionSignUpPageModel(IPersonService personService)
        {
            _personService = personService;

            MapCommand = new Command(async () =>
            {
                var location = new Location((double)SignUp.InterventionLocationLatitude, (double)SignUp.InterventionLocationLongitude);
                var options = new MapLaunchOptions
                {
                    Name = SignUp.InterventionLocationName
                };

                // Failures to open the maps app are swallowed, so the tap simply does nothing.
                try
                {
                    await Microsoft.Maui.ApplicationModel.Map.Default.OpenAsync(location, options);
                }
                catch (Exception)
                {
                    //ignore
                }
            });

            LinkCommand = new Command(async () =>
            {
                Uri uri = new Uri(SignUp.InterventionLink);
                await Microsoft.Maui.ApplicationModel.Browser.OpenAsync(uri, Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
            });

            SignUpCommand = new Command(async () =>
            {
                // This page model and the sign-up are passed to the popup; its answer comes back
                // through ReverseInit.
                await CoreMethods.PushPopupPageModel<ConfirmInterventionSignUpPageModel>(this, SignUp);
            });

            CancelCommand = new Command(async () =>
            {
                await CoreMethods.PushPopupPageModel<CancelInterventionSignUpPageModel>(this, SignUp);
            });
        }

        public string PageTitle
        {
            get => _pageTitle;
            set => SetProperty(ref _pageTitle, value);
        }

        public InterventionSignUpView SignUp
        {
            get => _signUp;
            set => SetProperty(ref _signUp, value);
        }

        public bool CanSignUp
        {
            get => _canSignUp;
            set => SetProperty(ref _canSignUp, value);
        }

        public bool CanCancelSignUp
        {
            get => _canCancelSignUp;
            set => SetProperty(ref _canCancelSignUp, value);
        }

        public override void Init(object initData)
        {
            if (initData.IsNotNull())
            {
                SignUp = (InterventionSignUpView)initData;

                CanSignUp = SignUp.IsNotSignedUp;
                // Cancelling is offered only for a self sign-up that is already signed up and
                // whose intervention allows self-cancelling.
                CanCancelSignUp = SignUp.IsSignedUp && SignUp.Type == InterventionSignUpTypes.SelfSignUp && SignUp.InterventionAllowSelfSignUpCancel;
            }
            else
            {
                // Without init data an empty view is used, so bindings are not left with null.
                SignUp = new InterventionSignUpView();
            }
        }

        /// <summary>
        /// Chooses what to do from the type of the returned data. An Alert is shown as an error
        /// popup; a sign-up view cancels when it is already signed up and adds when it is not;
        /// anything else, null included, pops this page.
        /// </summary>
        public override async void ReverseInit(object data)
        {
            if (data is Alert alert)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(alert);
            }
            else if (data is InterventionSignUpView signUp)
            {
                if (signUp.IsSignedUp)
                {
                    await CancelSignUp();
                }
                else
                {
                    await AddSignUp();
                }
            }
            else
            {
                CoreMethods.PopPageModel(this);
            }
        }

        public ICommand MapCommand
        {
            get => _mapCommand;
            protected set => SetProperty(ref _mapCommand, value);
        }

        public ICommand LinkCommand
        {
            get => _linkCommand;
            protected set => SetProperty(ref _linkCommand, value);
        }

        public ICommand SignUpCommand
        {
            get => _signUpCommand;
            protected set => SetProperty(ref _signUpCommand, value);
        }

        public ICommand CancelCommand
        {
            get => _cancelCommand;
            protected set => SetProperty(ref _cancelCommand, value);
        }
    }
}
