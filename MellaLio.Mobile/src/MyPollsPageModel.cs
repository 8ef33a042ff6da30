/*
 * Lists the user's poll invitations and acts on the one that is tapped. LoadData runs on first
 * appearance, and on pull-to-refresh through ForceLoadData. It fetches the invitations through
 * IPersonService and turns the response into an error popup, a school registration reset, or a
 * sorted list. DisplayPolls always sets ShowPolls and ShowDefault to opposite values, so the view
 * shows either the list or the default view. A selection goes through SelectedPoll, which clears
 * itself and hands the poll to PollSelected.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using MellaLio.Mobile.Services;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MauiCommand = Microsoft.Maui.Controls.Command;
using MauiCommandT = Microsoft.Maui.Controls.Command<MellaLio.Mobile.Models.PollInvitationView>;
using UXDivers.Mirimex;
using Microsoft.Maui.Networking;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.ApplicationModel;

namespace MellaLio.Mobile;

public class MyPollsPageModel : BasePageModel
{
    private readonly IPersonService _personService;
    private readonly IRegistrationService _registrationService;
    
    public MyPollsPageModel(IPersonService personService, IRegistrationService registrationService)
    {
        _personService = personService;
        _registrationService = registrationService;

        // IsRefreshing stays true until ForceLoadData returns, so the refresh indicator also
        // covers the offline toast path, which returns at once.
        RefreshCommand = new MauiCommand(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
        });

        // An available poll opens in the browser at the invitation base URI, followed by the
        // school code, a slash and its token. Otherwise only a completed poll is pushed, as init
        // data for MyPollPageModel, and any other poll is ignored.
        PollSelected = new MauiCommandT(async poll =>
        {
            if (poll.IsAvailable)
            {
                await Browser.OpenAsync($"{AppConstants.PollInvitationBaseUri}{Settings.SchoolCode}/{poll.InvitationToken}");
                return;
            }

            if (!poll.IsCompleted)
                return;

            CoreMethods.PushPageModel<MyPollPageModel>(poll);
        });
    }
    
    /// <summary>
    /// Null or empty input leaves Polls unchanged and shows only the default view. Otherwise items are
    /// ordered by StatusDisplay. Within the same StatusDisplay, the greatest IsValidTo comes first.
    /// </summary>
    private void DisplayPolls(List<PollInvitationView> invitations = null)
    {
        if (invitations.IsNotNullOrEmpty())
        {
            // OrderBy and ThenByDescending are stable, so polls that are equal on both keys keep
            // the service's order. A new collection is built on each call, and the Polls setter
            // announces it.
            Polls = new ObservableCollection<PollInvitationView>(invitations.OrderBy(x => x.StatusDisplay).ThenByDescending(x => x.IsValidTo));
            ShowPolls = true;
            ShowDefault = false;
        }
        else
        {
            // Polls still holds its previous items; they are only hidden.
            ShowPolls = false;
            ShowDefault = true;
        }
    }

    #region Load Data

    private async Task ForceLoadData()
    {
        // When offline, a refresh only shows a two-second toast and keeps the current list and
        // visibility. LoadData instead switches to the default view.
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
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
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
            DisplayPolls();
            return;
        }
        
        try
        {
            // Set inside try so that the finally block clears IsBusy on every exit, exceptions
            // included.
            CurrentPage.IsBusy = true;

            var result = await _personService.GetRemotePollInvitations();

            switch (result.Response)
            {
                case RemoteDataResultTypes.Unauthorized:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                    // Polls, ShowPolls and ShowDefault stay as they were, and the page model
                    // itself is passed to the registration reset.
                    await _registrationService.ResetSchoolRegistration(this);
                    break;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                    DisplayPolls();
                    break;
                case RemoteDataResultTypes.Error:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                    DisplayPolls();
                    break;
                // Covers success and any other response not listed above; null or empty Items
                // still ends in the default view.
                default:
                    DisplayPolls(result.Items);
                    break;
            }
        }
        catch (Exception e)
        {
            // Reached by an exception from the service call, an awaited popup or the registration
            // reset. It ends with the NotAvailable popup and the default view.
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
            DisplayPolls();
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }
    
    #endregion
    
    #region Properties

    private bool _isRefreshing;

    public bool IsRefreshing
    {
        get => _isRefreshing;
        set
        {
            if (_isRefreshing == value)
                return;

            _isRefreshing = value;

            NotifyPropertyChanged(nameof(IsRefreshing));
        }
    }

    private ObservableCollection<PollInvitationView> polls;

    public ObservableCollection<PollInvitationView> Polls
    {
        get => polls;
        set
        {
            if (Equals(polls, value))
                return;

            polls = value;

            NotifyPropertyChanged(nameof(Polls));
        }
    }
    
    private bool showPolls;

    public bool ShowPolls
    {
        get => showPolls;
        set
        {
            if (showPolls == value)
                return;

            showPolls = value;

            NotifyPropertyChanged(nameof(ShowPolls));
        }
    }
    
    private bool showDefault;

    public bool ShowDefault
    {
        get => showDefault;
        set
        {
            if (showDefault == value)
                return;

            showDefault = value;

            NotifyPropertyChanged(nameof(ShowDefault));
        }
    }
    
    #endregion

    #region Lifecycle

    public override async void ViewIsAppearing()
    {
        // LoadData runs only while HasAppeared is false, and it finishes before the base call.
        // Because the method is async void, its caller cannot await the load.
        if (!HasAppeared)
            await LoadData();

        base.ViewIsAppearing();
    }
    
    #endregion

    #region Interaction
    
    private PollInvitationView selectedPoll;

    public PollInvitationView SelectedPoll
    {
        get => selectedPoll;
        set
        {
            if (Equals(selectedPoll, value))
                return;

            selectedPoll = value;

            NotifyPropertyChanged(nameof(SelectedPoll));

            if (value == null)
                return;
            
            // The field is cleared directly and announced again, which removes the list's
            // selection, so tapping the same poll later is a change that re-enters this setter.
            // The poll captured in value is what PollSelected receives.
            selectedPoll = null;

            NotifyPropertyChanged(nameof(SelectedPoll));
            PollSelected.Execute(value);
        }
    }
    
    #endregion

    #region Commands

    private ICommand refreshCommand;
    
    public ICommand RefreshCommand
    {
        get => refreshCommand;
        set
        {
            if (Equals(refreshCommand, value))
                return;

            refreshCommand = value;

            NotifyPropertyChanged(nameof(RefreshCommand));
        }
    }
    
    private ICommand pollSelected;
    
    public ICommand PollSelected
    {
        get => pollSelected;
        protected set
        {
            if (Equals(pollSelected, value))
                return;

            pollSelected = value;

            NotifyPropertyChanged(nameof(PollSelected));
        }
    }

    #endregion
}
