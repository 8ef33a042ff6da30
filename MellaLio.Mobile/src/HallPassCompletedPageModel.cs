/*
 * Lists the student's completed hall passes from the remote person service, loading them each time
 * the page appears and on refresh through RefreshCommand, which sets IsRefreshing around the load.
 * LoadData checks connectivity, then maps the remote response type either to an alert or to the
 * list. DisplayHallPasses sorts the passes by end date, newest first, or puts in a single
 * placeholder entry when the list is null or empty. Each load replaces HallPasses with a new
 * collection instead of changing the existing one.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile
{
    /// <summary>
    /// Modal page model that displays the student's completed hall passes.
    /// </summary>
    public class HallPassCompletedPageModel : BasePageModel
	{
		#region Declaration 

		private readonly IPersonService _personService;
		private readonly IRegistrationService _registrationService;
		private readonly ILoggingService _loggingService;

		#endregion Declaration

		#region Bindable Properties

		/// <summary>
		/// Set to true only while RefreshCommand's load is running.
		/// </summary>
		bool _isRefreshing;

		public bool IsRefreshing
		{
			get { return _isRefreshing; }
			set
			{
				if (_isRefreshing == value)
					return;

				_isRefreshing = value;
				NotifyPropertyChanged();
			}
		}


        ObservableCollection<PersonHallPassView> _hallPasses;
        public ObservableCollection<PersonHallPassView> HallPasses
        {
            get
            {
                return _hallPasses;
            }
            set
            {
                if (Equals(_hallPasses, value))
                    return;

                _hallPasses = value;
				NotifyPropertyChanged();
            }
        }

        ICommand refreshCommand;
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

		#endregion Bindable Properties

		#region Constructors

		public HallPassCompletedPageModel(
            IPersonService personService,
            IRegistrationService registrationService,
            ILoggingService loggingService)
        {
			_personService = personService;
			_registrationService = registrationService;
			_loggingService = loggingService;

			RefreshCommand = new Command(async () =>
			{
				// IsRefreshing returns to false only after LoadData has completed, including any
				// alert it awaits.
				IsRefreshing = true;
                await LoadData();
                IsRefreshing = false;
			});
		}

		#endregion Constructors

		#region Page Methods

		/// <summary>
		/// Called when the page appears.
		/// </summary>
		public override async void ViewIsAppearing()
        {
            // The load is awaited before base.ViewIsAppearing is called.
            await LoadData();
            base.ViewIsAppearing();
        }

        /// <summary>
        /// Called when the page will disappear.
        /// </summary>
        public override void ViewIsDisappearing()
        {
            base.ViewIsDisappearing();
        }

        #endregion Page Methods

        #region Methods

        /// <summary>
        /// Display the completed hall passes in descending order of end date.
        /// </summary>
        void DisplayHallPasses(IList<PersonHallPassView> passes)
        {
            // Null or empty input falls back to the placeholder list.
            if (passes.IsNullOrEmpty())
            {
                DisplayDefaultHallPasses();
                return;
            }

            // Example: passes ending at 9:00, 11:00 and 10:00 are listed as 11:00, 10:00, 9:00.
            HallPasses = new ObservableCollection<PersonHallPassView>(passes.OrderByDescending(x => x.EndDate));
        }

        void DisplayDefaultHallPasses()
        {
            // IsDefault is set only on this placeholder, which tells it apart from a real pass.
            HallPasses = new ObservableCollection<PersonHallPassView>(new List<PersonHallPassView>()
            {
                new PersonHallPassView()
                {
                    HallPassName = "No completed passes",
                    IsDefault = true
                }
            });
        }


        /// <summary>
        /// Load person's hall passes
        /// </summary>
        async Task LoadData()
        {
			// Offline, an alert is shown and an empty list goes through DisplayHallPasses, so the
			// placeholder replaces any earlier passes.
			if (Connectivity.NetworkAccess != NetworkAccess.Internet)
			{   
				await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                DisplayHallPasses(new List<PersonHallPassView>());
				return;
			}

			// The outer finally clears the page busy flag even when the inner catch's own popup
			// throws.
			try
			{
                try
                {
                    CurrentPage.IsBusy = true;

                    var hallPassResult = await _personService.GetRemoteCompletedPersonHallPasses();
                    // Any response other than the three failure cases below falls to default and
                    // shows the items; on those failures HallPasses keeps its previous contents.
                    switch (hallPassResult.Response)
                    {
                        case RemoteDataResultTypes.Unauthorized:
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                            // After the unauthorized alert, the school registration is reset
                            // through the registration service.
                            await _registrationService.ResetSchoolRegistration(this);
                            break;

                        case RemoteDataResultTypes.AppUpdateRequired:
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                            break;

                        case RemoteDataResultTypes.Error:
							await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
							break;
                        default:
							DisplayHallPasses(hallPassResult.Items);
							break;
                    }
                }
                catch (Exception)
                {
                    // An exception during the fetch shows the same not-available alert as an Error
                    // response.
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
                }
			}
			finally
			{
                CurrentPage.IsBusy = false;
			}
		}

		#endregion Methods
	}
}
