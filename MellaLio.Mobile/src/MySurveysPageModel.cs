/*
 * Lists the user's survey invitations and reacts when one is tapped. The first appearance, and
 * pull-to-refresh via ForceLoadData, call LoadData. LoadData asks IPersonService for the
 * invitations and turns the response into an error popup, a reset of the school registration, or a
 * sorted list. DisplaySurveys sets ShowSurveys and ShowDefault to opposite values each time it
 * runs. Taps arrive through SelectedSurvey, which clears itself before passing the survey on to
 * SurveySelected.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using MellaLio.Mobile.Services;
using MauiCommand = Microsoft.Maui.Controls.Command;
using MauiCommandT = Microsoft.Maui.Controls.Command<MellaLio.Mobile.Models.SurveyInvitationView>;
using UXDivers.Mirimex;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using Microsoft.Maui.Networking;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.ApplicationModel;

namespace MellaLio.Mobile;

public class MySurveysPageModel : BasePageModel
{
    private readonly IPersonService _personService;
    private readonly IRegistrationService _registrationService;
    
    public MySurveysPageModel(IPersonService personService, IRegistrationService registrationService)
    {
        _personService = personService;
        _registrationService = registrationService;

        // The refresh indicator is turned off only after ForceLoadData completes, whether it
        // loaded data or just showed the offline toast.
        RefreshCommand = new MauiCommand(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
        });

        // An available survey opens in the browser at the survey base URI plus the school code, a
        // slash and the invitation token. A completed one is pushed to MySurveyPageModel as init
        // data, and anything else is ignored.
        SurveySelected = new MauiCommandT(async survey =>
        {
            if (survey.IsAvailable)
            {
                await Browser.OpenAsync($"{AppConstants.SurveyInvitationBaseUri}{Settings.SchoolCode}/{survey.InvitationToken}");
                return;
            }

            if (!survey.IsCompleted)
                return;

            CoreMethods.PushPageModel<MySurveyPageModel>(survey);
        });
    }
    
    
    /// <summary>
    /// Null or empty input leaves Surveys unchanged and shows only the default view. Otherwise items are
    /// ordered by StatusDisplay. Within the same StatusDisplay, the greatest IsValidTo comes first.
    /// </summary>
    private void DisplaySurveys(List<SurveyInvitationView> invitations = null)
    {
        if (invitations.IsNotNullOrEmpty())
        {
            // Both sorts are stable, so surveys tied on both keys stay in the service's order.
            // Each call builds a new collection, which the Surveys setter announces.
            Surveys = new ObservableCollection<SurveyInvitationView>(invitations.OrderBy(x => x.StatusDisplay).ThenByDescending(x => x.IsValidTo));
            ShowSurveys = true;
            ShowDefault = false;
        }
        else
        {
            // Any earlier items stay in Surveys, hidden rather than removed.
            ShowSurveys = false;
            ShowDefault = true;
        }
    }

    #region Load Data

    private async Task ForceLoadData()
    {
        // When offline, a refresh shows a two-second toast and leaves the list on screen, whereas
        // LoadData would show a popup and the default view.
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
            DisplaySurveys();
            return;
        }
        
        try
        {
            // Because this is inside try, the finally block resets IsBusy whatever happens below.
            CurrentPage.IsBusy = true;

            var result = await _personService.GetRemoteSurveyInvitations();

            switch (result.Response)
            {
                case RemoteDataResultTypes.Unauthorized:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                    // There is no DisplaySurveys call here, so the list and visibility flags keep
                    // their current values while the registration service resets with this page
                    // model.
                    await _registrationService.ResetSchoolRegistration(this);
                    break;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                    DisplaySurveys();
                    break;
                case RemoteDataResultTypes.Error:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                    DisplaySurveys();
                    break;
                // Covers success and every response not named above; an empty or null Items list
                // still leads to the default view.
                default:
                    DisplaySurveys(result.Items);
                    break;
            }
        }
        catch (Exception e)
        {
            // Exceptions from the service, any awaited popup or the registration reset end here,
            // with the NotAvailable popup followed by the default view.
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
            DisplaySurveys();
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

    private ObservableCollection<SurveyInvitationView> surveys;

    public ObservableCollection<SurveyInvitationView> Surveys
    {
        get => surveys;
        set
        {
            if (Equals(surveys, value))
                return;

            surveys = value;

            NotifyPropertyChanged(nameof(Surveys));
        }
    }
    
    private bool showSurveys;

    public bool ShowSurveys
    {
        get => showSurveys;
        set
        {
            if (showSurveys == value)
                return;

            showSurveys = value;

            NotifyPropertyChanged(nameof(ShowSurveys));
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
        // Only the first appearance, while HasAppeared is false, loads data, and the base call
        // comes after that load. Being async void, the method does not make its caller wait for
        // the load.
        if (!HasAppeared)
            await LoadData();

        base.ViewIsAppearing();
    }
    
    #endregion

    #region Interaction
    
    private SurveyInvitationView selectedSurvey;

    public SurveyInvitationView SelectedSurvey
    {
        get => selectedSurvey;
        set
        {
            if (Equals(selectedSurvey, value))
                return;

            selectedSurvey = value;

            NotifyPropertyChanged(nameof(SelectedSurvey));

            if (value == null)
                return;
            
            // Setting the field to null directly and notifying a second time removes the selection
            // from the list, so selecting the same survey again is seen as a change. The survey
            // kept in value is then executed by SurveySelected.
            selectedSurvey = null;

            NotifyPropertyChanged(nameof(SelectedSurvey));
            SurveySelected.Execute(value);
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
    
    private ICommand surveySelected;
    
    public ICommand SurveySelected
    {
        get => surveySelected;
        protected set
        {
            if (Equals(surveySelected, value))
                return;

            surveySelected = value;

            NotifyPropertyChanged(nameof(SurveySelected));
        }
    }

    #endregion
}
