/*
 * Shows one activity's details and lets the user open its link, sign up, or cancel a sign-up. The
 * sign-up and cancel commands push confirmation popups that get this page model and either the
 * activity or its sign-up. The popup's answer comes back through ReverseInit, where the type of
 * the returned object picks the action. On success the page pops with data true, which the
 * activity list treats as a reload request. CanSignUp, CanCancelSignUp and ShowSignUpOptions are
 * computed from Activity and are re-announced whenever it changes.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Controls;
#pragma warning disable 1591
namespace MellaLio.Mobile
{
    public class SchoolActivityPageModel : BasePageModel
    {
        readonly IPersonService _personService;

        private ActivityView _activity;
        private bool _showDetails;
        private ICommand _linkCommand;
        private ICommand _signUpCommand;
        private ICommand _cancelCommand;

        public SchoolActivityPageModel(IPersonService personService)
        {
            _personService = personService;
            // Activity.Link is parsed by the Uri constructor when the command runs and opened in
            // the system-preferred browser.
            LinkCommand = new Command(async () => await Browser.OpenAsync(new Uri(Activity.Link), BrowserLaunchMode.SystemPreferred));

            SignUpCommand = new Command(async () => await CoreMethods.PushPopupPageModel<ActivitySignUpPageModel>(this, Activity));
            CancelCommand = new Command(async () => await CoreMethods.PushPopupPageModel<CancelActivitySignUpItemPageModel>(this, Activity.SignUp));
        }

        /// <summary>
        /// Checks the network first, then keeps the page busy only around the service call. Success
        /// pops back to the list with true and no animation; any other result shows a popup whose
        /// message is built from result.Item.
        /// </summary>
        async Task SignUp()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                return;
            }

            CurrentPage.IsBusy = true;
            var result = await _personService.ActivitySignUp(Activity.Id);
            CurrentPage.IsBusy = false;
            if (result.Response == RemoteDataResultTypes.Success)
            {
                CoreMethods.PopPageModel(data: true, animate: false);
            }
            else
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotSignedUp(result.Item));
            }
        }

        /// <summary>
        /// Cancels by the id of Activity.SignUp; this service call returns the result type itself
        /// rather than a wrapper with Response.
        /// </summary>
        async Task CancelSignUp()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                return;
            }

            CurrentPage.IsBusy = true;
            var result = await _personService.CancelActivitySignUp(Activity.SignUp.Id);
            CurrentPage.IsBusy = false;
            if (result == RemoteDataResultTypes.Success)
            {
                CoreMethods.PopPageModel(data: true, animate: false);
            }
            else
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.SignUpNotCancelled());
            }
        }

        /// <summary>
        /// The derived sign-up flags have no backing fields, so each of them is re-announced here
        /// along with Activity.
        /// </summary>
        public ActivityView Activity
        {
            get => _activity;
            set
            {
                if (object.Equals(_activity, value))
                    return;

                _activity = value;
                NotifyPropertyChanged(nameof(CanSignUp));
                NotifyPropertyChanged(nameof(ShowSignUpOptions));
                NotifyPropertyChanged(nameof(CanCancelSignUp));
                NotifyPropertyChanged(nameof(Activity));
            }
        }

        public bool ShowDetails
        {
            get { return _showDetails; }
            set
            {
                if (_showDetails == value)
                    return;

                _showDetails = value;
                NotifyPropertyChanged(nameof(ShowDetails));
            }
        }

        /// <summary>
        /// True only when sign-up is offered and the user is not yet signed up; for example,
        /// IsSignUpAvailable true and IsSignedUp false gives true.
        /// </summary>
        public bool CanSignUp
        {
            get
            {
                if (Activity == null)
                {
                    return false;
                }

                return Activity.IsSignUpAvailable && !Activity.IsSignedUp;
            }
        }

        /// <summary>
        /// Offered only while signed up and not yet a participant; it reads Activity.SignUp, so
        /// SignUp must be set whenever IsSignedUp is true.
        /// </summary>
        public bool CanCancelSignUp
        {
            get
            {
                if (Activity == null)
                {
                    return false;
                }

                return Activity.IsSignedUp && !Activity.SignUp.IsParticipant;
            }
        }

        public bool ShowSignUpOptions
        {
            get
            {
                return CanSignUp || CanCancelSignUp;
            }
        }

        /// <summary>
        /// Init data other than an ActivityView fails the cast; with no data, an empty activity is
        /// shown and details stay hidden.
        /// </summary>
        public override void Init(object initData)
        {
            if (initData != null)
            {
                Activity = (ActivityView)initData;
                ShowDetails = true;
            }
            else
            {
                Activity = new ActivityView();
            }
        }

        /// <summary>
        /// The returned activity or sign-up item only chooses the action; SignUp and CancelSignUp
        /// act on this page's own Activity.
        /// </summary>
        public override async void ReverseInit(object data)
        {
            if (data is Alert alert)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(alert);
            }
            else if (data is ActivityView activityView)
            {
                await SignUp();
            }
            else if (data is ActivitySignUpItemView signUpItemView)
            {
                await CancelSignUp();
            }
        }

        public ICommand LinkCommand
        {
            get { return _linkCommand; }
            protected set
            {
                if (object.Equals(_linkCommand, value))
                    return;

                _linkCommand = value;
                NotifyPropertyChanged(nameof(LinkCommand));
            }
        }
        public ICommand SignUpCommand
        {
            get { return _signUpCommand; }
            protected set
            {
                if (object.Equals(_signUpCommand, value))
                    return;

                _signUpCommand = value;
                NotifyPropertyChanged(nameof(SignUpCommand));
            }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
            protected set
            {
                if (object.Equals(_cancelCommand, value))
                    return;

                _cancelCommand = value;
                NotifyPropertyChanged(nameof(CancelCommand));
            }
        }
    }
}
