using System.Collections.ObjectModel;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

/// <summary>
/// Represents the HallPassScheduledPageModel
/// </summary>
public class HallPassScheduledPageModel : BasePageModel
{
    #region button actions

    /// <summary>
    /// Display Hall Passes
    /// </summary>
    /// <param name="passes">Passes to display</param>
    private void DisplayHallPasses(IList<PersonHallPassView> passes)
    {
        // check for null or empty passes
        if (passes.IsNullOrEmpty())
        {
            // display the default passes
            DisplayDefaultHallPasses();
        }
        else
        {
            // display passes
            HallPasses = new ObservableCollection<PersonHallPassView>(passes.OrderBy(x => x.StartDate));
        }
    }

    /// <summary>
    /// Display Default Hall Passes
    /// </summary>
    private void DisplayDefaultHallPasses()
    {
        // display default passes
        HallPasses = new ObservableCollection<PersonHallPassView>
        {
            new()
            {
                // Placeholder row flagged IsDefault so the list shows a message instead of being
                // blank; its StartDate is left unset.
                HallPassName = "No scheduled passes",
                IsDefault = true
            }
        };
    }

    /// <summary>
    /// Load Data
    /// </summary>
    private async Task LoadData()
    {
        // check that we have a connection
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            // display the internet connection error
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());

            // display default hall passes
            DisplayHallPasses(new List<PersonHallPassView>());

            // exit early
            return;
        }

        // The busy flag is set inside the try so the finally block always clears it, even when the
        // service throws.
        try
        {
            CurrentPage.IsBusy = true;
            // get remote hall passes
            var result = await _personService.GetRemoteUpcomingPersonHallPasses();
            // Only these three responses count as failures; every other response type renders
            // result.Items, and null or empty items become the placeholder row.
            switch (result.Response)
            {
                // The popup is awaited before the registration reset starts, so the message is
                // shown first.
                case RemoteDataResultTypes.Unauthorized:
                    // unauthorized, display error page
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                    // we need to re-register
                    await _registrationService.ResetSchoolRegistration(this);
                    break;
                case RemoteDataResultTypes.AppUpdateRequired:
                    // app update required error page
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                    break;
                // HallPasses is left unchanged on this path, so the previous list stays on screen;
                // before any successful load it is still null.
                case RemoteDataResultTypes.Error:
                    // error page
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
                    break;
                default:
                    // display hall passes
                    DisplayHallPasses(result.Items);
                    break;
            }
        }
        catch (Exception)
        {
            // error page
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }

    #endregion

    #region constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public HallPassScheduledPageModel(IPersonService personService,
        IRegistrationService registrationService, ILoggingService loggingService)
    {
        // services
        _personService = personService;
        _registrationService = registrationService;
        _loggingService = loggingService;

        // set commands
        RefreshCommand = new Command(async () =>
        {
            // The refresh indicator stays on until LoadData finishes, including any popup it
            // awaits.
            IsRefreshing = true;

            await LoadData();

            IsRefreshing = false;
        });

        CompletedPassesCommand = new Command(() =>
        {
            // push page
            CoreMethods.PushPageModel<HallPassCompletedPageModel>();
        });
    }

    #endregion

    #region methods

    /// <summary>
    /// View is appearing
    /// </summary>
    public override async void ViewIsAppearing()
    {
        // check if has appeared
        if (!HasAppeared)
            await LoadData();

        // The data is loaded only on the first appearance, before the base call; later appearances
        // rely on pull-to-refresh to reload.
        base.ViewIsAppearing();
    }


    /// <summary>
    /// View is disappearing
    /// </summary>
    public override void ViewIsDisappearing()
    {
        base.ViewIsDisappearing();
    }

    #endregion

    #region bindable properties

    /// <summary>
    /// Backing field for property IsRefreshing
    /// </summary>
    private bool _isRefreshing;

    /// <summary>
    /// Is Refreshing
    /// </summary>
    public bool IsRefreshing
    {
        get => _isRefreshing;
        set
        {
            if (_isRefreshing == value)
                return;

            _isRefreshing = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Backing field for property HallPasses
    /// </summary>
    private ObservableCollection<PersonHallPassView> _hallPasses;

    /// <summary>
    /// Hall Passes
    /// </summary>
    public ObservableCollection<PersonHallPassView> HallPasses
    {
        get => _hallPasses;
        set
        {
            // This is a reference comparison, and every display path builds a new collection, so
            // each load raises a change notification.
            if (Equals(_hallPasses, value))
                return;

            _hallPasses = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Backing field for property RefreshCommand
    /// </summary>
    private ICommand _refreshCommand;

    /// <summary>
    /// Refresh Command
    /// </summary>
    public ICommand RefreshCommand
    {
        get => _refreshCommand;
        set
        {
            if (Equals(_refreshCommand, value))
                return;

            _refreshCommand = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Backing field for property CompletedPassesCommand
    /// </summary>
    private ICommand _completedPassesCommand;

    /// <summary>
    /// Completed Passes Command
    /// </summary>
    public ICommand CompletedPassesCommand
    {
        get => _completedPassesCommand;
        set
        {
            if (Equals(_completedPassesCommand, value))
                return;

            _completedPassesCommand = value;
            NotifyPropertyChanged();
        }
    }

    #endregion

    #region private

    private readonly IPersonService _personService;
    private readonly IRegistrationService _registrationService;
    private readonly ILoggingService _loggingService;

    #endregion
}
