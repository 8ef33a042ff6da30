/*
 * Shows the recent person notifications from local storage, newest first, and offers refresh, a
 * link to the full list and opening a single notification. Unlike the full list, it fetches recent
 * notifications from the server on first appearance through LoadData. The refresh command reaches
 * the same LoadData through ForceLoadData. Only a successful fetch clears the unread-notification
 * state kept in Settings. Selecting a list item goes through SelectedNotification, which hands the
 * item to NotificationSelected for navigation.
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

public class NotificationsPageModel : BasePageModel
{
    private readonly IPersonService _personService;
    private readonly IRegistrationService _registrationService;

    public NotificationsPageModel(IPersonService personService,
        IRegistrationService registrationService)
    {
        _personService = personService;
        _registrationService = registrationService;

        // Each run sets IsRefreshing for the span of ForceLoadData and clears it afterwards,
        // whichever path ForceLoadData took, including the early offline return.
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;

            await ForceLoadData();

            IsRefreshing = false;
        });

        ViewAllCommand = new Command(() =>
        {
            // Opens the full notification list without init data.
            CoreMethods.PushPageModel<NotificationsAllPageModel>(addToNavigationStack:true);
        });
        
        NotificationSelected = new Command<PersonNotificationView>(notification =>
        {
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
    /// LoadData, which fetches from the server, runs only on the first appearance and before the
    /// base call. Returning to this page does not reload it.
    /// </summary>
    public override async void ViewIsAppearing()
    {
        if (!HasAppeared)
        {
            await LoadData();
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

            // The selection is reset and announced before navigating. This clears the highlighted
            // row and lets the same notification be opened again, which the Equals check would
            // otherwise block.
            if (value != null)
            {
                _selectedNotification = null;

                NotifyPropertyChanged(nameof(SelectedNotification));

                NotificationSelected.Execute(value);
            }
        }
    }

    /// <summary>
    /// Uses the same ordering and flag rules as the full list, but reads only the recent
    /// notifications. A null or empty result shows the default view and leaves Notifications
    /// unchanged.
    /// </summary>
    private async Task DisplayNotifications()
    {
        var notifications = await _personService.GetLocalRecentPersonNotificationsView();

        if (notifications.IsNotNullOrEmpty())
        {
            Notifications = new ObservableCollection<PersonNotificationView>(
                notifications.OrderByDescending(x=> x.CreatedDate));

            ShowNotifications = true;
            ShowDefault = false;
        }
        else
        {
            ShowNotifications = false;
            ShowDefault = true;
        }
    }

    #region Commands

    /// <summary>
    /// Refresh path. Without internet it shows the popup and stops, leaving the list as it is. The
    /// connectivity check is repeated inside LoadData.
    /// </summary>
    private async Task ForceLoadData()
    {
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());

            return;
        }

        await LoadData();
    }

    /// <summary>
    /// Runs on first appearance and on refresh. When offline, it still shows the cached recent
    /// notifications after the popup, so a first visit without a network shows local data if any
    /// exists.
    /// </summary>
    private async Task LoadData()
    {
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());

            await DisplayNotifications();

            return;
        }

        try
        {
            CurrentPage.IsBusy = true;

            // The result type picks the follow-up. Every case except Unauthorized redisplays the
            // local recent notifications.
            var result = await _personService.GetRemotePersonNotifications(true);

            switch (result)
            {
                case RemoteDataResultTypes.Error:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());

                    await DisplayNotifications();

                    break;
                case RemoteDataResultTypes.Unauthorized:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());

                    // Busy is cleared before handing this page model to the registration reset. No
                    // local data is redisplayed on this path.
                    CurrentPage.IsBusy = false;

                    await _registrationService.ResetSchoolRegistration(this);

                    break;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());

                    await DisplayNotifications();

                    break;
                default:
                    // Only this fallthrough case clears the unread flag and count. Error,
                    // Unauthorized and AppUpdateRequired leave the values in Settings as they
                    // were.
                    Settings.HasUnreadNotifications = false;
                    Settings.UnreadNotifications = 0;

                    await DisplayNotifications();

                    break;
            }
        }
        catch (Exception)
        {
            // An exception from the fetch or from its follow-up shows a generic popup, and the
            // list is not redisplayed.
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

    private ICommand _viewAllCommand = null!;
    
    public ICommand ViewAllCommand
    {
        get => _viewAllCommand;
        protected set
        {
            if(Equals(_viewAllCommand, value))
                return;

            _viewAllCommand = value;

            NotifyPropertyChanged();
        }
    }

    private ICommand _notificationSelected = null!;
    
    public ICommand NotificationSelected
    {
        get => _notificationSelected;
        protected set
        {
            if (Equals(_notificationSelected, value))
                return;

            _notificationSelected = value;

            NotifyPropertyChanged();
        }
    }

#endregion
}
