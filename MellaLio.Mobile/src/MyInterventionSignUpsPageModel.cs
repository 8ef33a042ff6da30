/*
 * Backs a page listing the current person's upcoming intervention sign-ups. Data from the person
 * service lands in SignUps as a sorted observable list, or as a single placeholder row when there
 * is nothing to show. LoadData runs on every appearance and, through ForceLoadData, on
 * pull-to-refresh, and it reports problems in popups. Init must receive an AppConfigurationView,
 * which is later forwarded to the add-sign-ups page. Row taps flow through SelectedSignUp into the
 * SignUpSelected command.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Exception = System.Exception;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Networking;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile
{
    public class MyInterventionSignUpsPageModel : BasePageModel
    {
        private readonly IRegistrationService _registrationService;
        private readonly IPersonService _personService;

        /// <summary>
        /// Backing fields for the bindable properties below; each setter skips the change
        /// notification when the value is unchanged.
        /// </summary>
        bool isRefreshing;
        ObservableCollection<InterventionSignUpView> signUps;
        AppConfigurationView configuration;
        InterventionSignUpView _selectedSignUp;
        ICommand refreshCommand;
        ICommand addSignUpsCommand;
        ICommand signUpSelected;

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                if (isRefreshing == value)
                {
                    return;
                }
                isRefreshing = value;
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<InterventionSignUpView> SignUps
        {
            get => signUps;
            set
            {
                if (Equals(signUps, value))
                {
                    return;
                }

                signUps = value;
                NotifyPropertyChanged();
            }
        }

        public AppConfigurationView Configuration
        {
            get => configuration;
            set
            {
                if (Equals(configuration, value))
                {
                    return;
                }

                configuration = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// One-row list flagged IsDefault, shown in place of an empty list; the selection command
        /// checks that flag so it can ignore the row.
        /// </summary>
        private List<InterventionSignUpView> DefaultList() => new List<InterventionSignUpView>() { new InterventionSignUpView { InterventionName = $"No upcoming sign ups", IsDefault = true } };

        /// <summary>
        /// Assigns a new collection rather than editing the old one, so bindings see a single
        /// SignUps change; a null or empty argument, as with a call without arguments, yields the
        /// placeholder.
        /// </summary>
        private void DisplayInterventions(List<InterventionSignUpView> signUps = null)
        {
            if (signUps.IsNotNullOrEmpty())
            {
                // Sort keys are start date, then start time, then name; two sign-ups on the same
                // date at 09:00 named B and A come out as A, B.
                SignUps = new ObservableCollection<InterventionSignUpView>(signUps.OrderBy(x => x.InterventionStartDate).ThenBy(x => x.InterventionStartTime).ThenBy(x => x.InterventionName));
            }
            else
            {
                SignUps = new ObservableCollection<InterventionSignUpView>(DefaultList());
            }

            return;
        }

        /// <summary>
        /// Pull-to-refresh path: when offline it only shows a two-second toast and leaves SignUps
        /// as it was, whereas LoadData replaces the list with the placeholder.
        /// </summary>
        private async Task ForceLoadData()
        {
            if(Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                UserDialogs.Instance.ShowToast(new ToastConfig
                {
                    Message = "No Internet connection available",
                    Duration = TimeSpan.FromSeconds(2)
                });
                return;
            }

            await LoadData();
        }

        private async Task LoadData()
        {
            // Checked before the try block, so the busy flag is not set on this path.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                DisplayInterventions();
                return;
            }

            try
            {
                // Set inside try so the finally block clears it after any branch or an exception.
                CurrentPage.IsBusy = true;

                var response = await _personService.GetRemoteInterventionUpcomingPersonSignUps();
                switch (response.Response)
                {
                    case RemoteDataResultTypes.Unauthorized:
                        {
                            // Unlike the other failure branches, this one leaves SignUps untouched
                            // and asks the registration service to reset the school registration,
                            // passing this page model.
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());

                            await _registrationService.ResetSchoolRegistration(this);
                        }
                        break;
                    case RemoteDataResultTypes.AppUpdateRequired:
                        {
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                            DisplayInterventions();
                        }
                        break;
                    case RemoteDataResultTypes.Error:
                        {
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                            DisplayInterventions();
                        }
                        break;
                    // Every other result type counts as success; null or empty Items still end up
                    // as the placeholder.
                    default:
                        DisplayInterventions(response.Items);
                        break;
                }
            }
            catch (Exception)
            {
                // Any exception from the fetch or from the popups in the switch is reported as not
                // available, and then the placeholder is shown.
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());

                DisplayInterventions();
            }
            finally
            {
                CurrentPage.IsBusy = false;
            }
            return;
        }

        public MyInterventionSignUpsPageModel(IPersonService personService, IRegistrationService registrationService)
        {
            _personService = personService;
            _registrationService = registrationService;

            // IsRefreshing is cleared once ForceLoadData completes, including its early offline
            // return, so a bound refresh indicator stops.
            RefreshCommand = new Command(async () =>
            {
                IsRefreshing = true;
                await ForceLoadData();
                IsRefreshing = false;
            });

            AddSignUpsCommand = new Command(() =>
            {
                this.CoreMethods.PushPageModel<InterventionUpcomingSignUpsPageModel>(Configuration);
            });

            // Taps on the IsDefault placeholder are ignored; real rows open the detail page with
            // the tapped sign-up as navigation data.
            SignUpSelected = new Command<InterventionSignUpView>((signUp) =>
            {
                if (signUp.IsDefault)
                {
                    return;
                }

                this.CoreMethods.PushPageModel<InterventionSignUpPageModel>(signUp);
            });
        }

        /// <summary>
        /// Without navigation data the page pops itself; non-null data of another type makes the
        /// cast throw.
        /// </summary>
        public override void Init(object initData)
        {
            if (initData != null)
            {
                Configuration = (AppConfigurationView)initData;
            }
            else
            {
                CoreMethods.PopPageModel();
            }
        }

        /// <summary>
        /// Reloads on every appearance, not only the first, and waits for the load before the base
        /// appearing logic runs.
        /// </summary>
        public override async void ViewIsAppearing()
        {
            await LoadData();

            base.ViewIsAppearing();
        }

        public InterventionSignUpView SelectedSignUp
        {
            get
            {
                return _selectedSignUp;
            }
            // Stores and announces the value, then resets it to null and announces again so no row
            // stays highlighted. Because the field is null again, the Equals guard will not block
            // a second tap on the same row. The command runs last with the original value.
            set
            {
                if (Equals(_selectedSignUp, value))
                    return;
                _selectedSignUp = value;
                NotifyPropertyChanged();

                if (value != null)
                {
                    _selectedSignUp = null;
                    NotifyPropertyChanged("SelectedSignUp");
                    SignUpSelected.Execute(value);
                }
            }
        }


        public ICommand RefreshCommand
        {
            get { return refreshCommand; }
            set
            {
                if (Equals(refreshCommand, value))
                    return;
                refreshCommand = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand AddSignUpsCommand
        {
            get { return addSignUpsCommand; }
            protected set
            {
                if (Equals(addSignUpsCommand, value))
                    return;
                addSignUpsCommand = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand SignUpSelected
        {
            get { return signUpSelected; }
            protected set
            {
                if (Equals(signUpSelected, value))
                    return;
                signUpSelected = value;
                NotifyPropertyChanged();
            }
        }
    }
}
