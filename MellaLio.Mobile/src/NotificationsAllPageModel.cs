/*
 * Shows the full list of locally stored person notifications, newest first, and lets the user
 * refresh it from the server or open a single notification. On first appearance it only reads
 * local data through DisplayNotifications. The refresh command runs ForceLoadData, which fetches
 * all remote notifications and then redisplays the local copy. The _isLoading flag keeps refreshes
 * from overlapping, while IsRefreshing and CurrentPage.IsBusy drive the busy indicators. Selecting
 * a list item goes through SelectedNotification, which hands the item to the NotificationSelected
 * command for navigation.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.Networking;
using JetBrains.Annotations;
using PropertyChanged;

namespace MellaLio.Mobile;

public class NotificationsAllPageModel : BasePageModel
{
    private readonly IPersonService _personService;
    private readonly IRegistrationService _registrationService;

    public NotificationsAllPageModel(IPersonService personService,
        IRegistrationService registrationService)
    {
        _personService = personService;
        _registrationService = registrationService;

        // IsRefreshing is cleared once ForceLoadData returns, including the early return when
        // there is no internet. Setting it makes the RefreshView run this command again (the title's
        // refresh icon); that second run would load alongside the first, so it returns.
        RefreshCommand = new Command(async () =>
        {
            // The guard is _isLoading rather than IsRefreshing, because IsRefreshing is set to
            // true just below and the extra run that this triggers must still find a load in
            // progress.
            if (_isLoading)
                return;

            _isLoading = true;
            IsRefreshing = true;

            await ForceLoadData();

            IsRefreshing = false;
            // The flag is cleared only after ForceLoadData completes. ForceLoadData catches
            // exceptions from the fetch and its handling, so a failed fetch still resets the flag.
            _isLoading = false;
        });

        NotificationSelected = new Command<PersonNotificationView>(notification =>
        {
            // The tapped notification is passed as init data to NotificationPageModel, which is
            // pushed onto the navigation stack.
            CoreMethods.PushPageModel<NotificationPageModel>(notification, addToNavigationStack: true);
        });
    }

    private bool _isRefreshing;

    [UsedImplicitly]
    public bool IsRefreshing
    {
        get => _isRefreshing;
        set
        {
            if(_isRefreshing == value)
                return;

            _isRefreshing = value;

            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// True while a refresh is running. Only RefreshCommand sets and clears it; the
    /// first-appearance load does not touch it.
    /// </summary>
    private bool _isLoading;

    private bool _showNotifications;

    [UsedImplicitly]
    public bool ShowNotifications
    {
        get => _showNotifications;
        set
        {
            if(_showNotifications == value)
                return;

            _showNotifications = value;

            NotifyPropertyChanged();
        }
    }

    private bool _showDefault;

    [UsedImplicitly]
    public bool ShowDefault
    {
        get => _showDefault;
        set
        {
            if(_showDefault == value)
                return;

            _showDefault = value;

            NotifyPropertyChanged();
        }
    }

    private ObservableCollection<PersonNotificationView>? _notifications;

    [UsedImplicitly]
    public ObservableCollection<PersonNotificationView>? Notifications
    {
        get => _notifications;
        set
        {
            if (Equals(_notifications, value))
                return;

            _notifications = value;

            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Local data is read only on the first appearance, before the base call. Later appearances
    /// keep the list as it was, and new remote data arrives only through RefreshCommand.
    /// </summary>
    public override async void ViewIsAppearing()
    {
        if (!HasAppeared)
        {
            await DisplayNotifications();
        }

        base.ViewIsAppearing();
    }

    public override void ViewIsDisappearing()
    {
        base.ViewIsDisappearing();
    }

    private PersonNotificationView? _selectedNotification;

    public PersonNotificationView? SelectedNotification
    {
        get => _selectedNotification;
        set
        {
            if (Equals(_selectedNotification, value))
                return;

            _selectedNotification = value;

            NotifyPropertyChanged();

            // The selection is cleared at once and announced, so the list shows no selected row.
            // This also makes a second tap on the same notification a real change; without the
            // reset, the Equals check above would return early and that tap would not navigate.
            if (value != null)
            {
                _selectedNotification = null;

                NotifyPropertyChanged(nameof(SelectedNotification));

                NotificationSelected.Execute(value);
            }
        }
    }

    /// <summary>
    /// Reads the stored notifications and sorts them by CreatedDate, latest first: items created on
    /// days 3, 1 and 2 show as 3, 2, 1. Exactly one of ShowNotifications and ShowDefault ends true.
    /// On a null or empty result the default view is shown and Notifications keeps its previous
    /// value.
    /// </summary>
    private async Task DisplayNotifications()
    {
        var notifications = await _personService.GetLocalPersonNotificationsView();

        if (notifications.IsNotNullOrEmpty())
        {
            Notifications = new ObservableCollection<PersonNotificationView>(
                notifications.OrderByDescending(x => x.CreatedDate));

            ShowNotifications = true;
            ShowDefault = false;
        }
        else
        {
            ShowDefault = true;
            ShowNotifications = false;
        }
    }

    #region Commands

    private async Task ForceLoadData()
    {
        // Without internet only the error popup appears. The list is not re-read and the busy flag
        // is never set.
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());

            return;
        }

        try
        {
            CurrentPage.IsBusy = true;

            // The result type decides the follow-up. Every branch except Unauthorized ends by
            // redisplaying the local store, so cached notifications still show after an error or
            // an update prompt.
            var result = await _personService.GetAllRemotePersonNotifications(true);

            switch (result)
            {
                case RemoteDataResultTypes.Error:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());

                    await DisplayNotifications();

                    break;
                case RemoteDataResultTypes.Unauthorized:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());

                    // Busy is cleared before the registration reset, which receives this page
                    // model and runs its own flow. The finally block clears it again.
                    CurrentPage.IsBusy = false;

                    await _registrationService.ResetSchoolRegistration(this);

                    break;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());

                    await DisplayNotifications();

                    break;
                default:
                    await DisplayNotifications();

                    break;
            }
        }
        catch (Exception)
        {
            // Exceptions from the fetch, a popup or the redisplay all land here, and in that case
            // the list is not redisplayed.
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }

#endregion

#region Properties

    private ICommand _refreshCommand = null!;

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

    private ICommand _notificationSelected = null!;
    
    public ICommand NotificationSelected
    {
        get => _notificationSelected;
        protected set
        {
            if(Equals(_notificationSelected, value))
                return;

            _notificationSelected = value;

            NotifyPropertyChanged();
        }
    }

#endregion
}
