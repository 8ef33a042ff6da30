/*
 * Fetches the person's class list through IPersonService and publishes it, sorted, in ClassItems
 * for the page to bind to. Loading runs each time the view appears and again through
 * RefreshCommand. Both paths end in LoadData, which checks connectivity, toggles the page busy
 * flag and turns each remote result type into the sorted list, a one-item placeholder list or a
 * registration reset.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using AutoMapper;
using CommunityToolkit.Maui.Extensions;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.Networking;

namespace MellaLio.Mobile;

public class MyClassesPageModel : BasePageModel
{
    private readonly IPersonService _personService;
    private readonly IRegistrationService _registrationService;
    private bool _isRefreshing;
    private ObservableCollection<ClassView> _classItems;

    private ICommand _refreshCommand;

    public MyClassesPageModel(
        IPersonService personService,
        IRegistrationService registrationService
    )
    {
        _personService = personService;
        _registrationService = registrationService;

        // The command raises IsRefreshing for the length of the load and clears it afterwards,
        // also when ForceLoadData returns early offline, so a bound refresh indicator stops.
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
        });
    }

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

    public ObservableCollection<ClassView> ClassItems
    {
        get => _classItems;
        set
        {
            if (Equals(_classItems, value))
                return;

            _classItems = value;
            NotifyPropertyChanged();
        }
    }


    /// <summary>
    /// Builds a fresh single-item list whose entry is flagged IsDefault, shown in place of an empty
    /// result.
    /// </summary>
    private List<ClassView> DefaultList()
    {
        return
        [
            new ClassView
            {
                Name = "No classes available",
                IsDefault = true
            }
        ];
    }

    private void DisplayClasses(List<ClassView> classes = null)
    {
        // Sorts by CategoryName, then by Name within a category, so classes in categories Music
        // and Art list the Art ones first. When the helper reports no items, the DefaultList
        // placeholder is shown instead.
        if (classes.IsNotNullOrEmpty())
        {
            var validClasses = classes
                .OrderBy(x => x.CategoryName)
                .ThenBy(x => x.Name)
                .ToList();

            ClassItems = new ObservableCollection<ClassView>(validClasses);

            return;
        }

        ClassItems = new ObservableCollection<ClassView>(DefaultList());
    }

    public override async void ViewIsAppearing()
    {
        await LoadData();
    }

    private async Task ForceLoadData()
    {
        // A refresh while offline only shows a short toast and returns, leaving the current
        // ClassItems untouched, whereas LoadData falls back to the placeholder.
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
        // An offline load shows the no-internet popup, then calls DisplayClasses without items.
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
            DisplayClasses();
            return;
        }

        try
        {
            // IsBusy is set inside the try, so the finally block clears it whether the service
            // call succeeds, returns an error result or throws.
            CurrentPage.IsBusy = true;

            var allResults = await _personService.GetRemoteClasses();

            switch (allResults.Response)
            {
                case RemoteDataResultTypes.Unauthorized:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                    // An unauthorized result hands this page model to the registration service and
                    // leaves ClassItems as they were.
                    await _registrationService.ResetSchoolRegistration(this);
                    break;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                    DisplayClasses(null);
                    break;
                case RemoteDataResultTypes.Error:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                    DisplayClasses(null);
                    break;
                // Any other result type is treated as success, and its Items go through the
                // sorting in DisplayClasses.
                default:
                    {
                        DisplayClasses(allResults.Items);
                        break;
                    }
            }
        }
        catch (Exception)
        {
            // Exceptions from the fetch or the sorting show the not-available popup and fall back
            // to the placeholder.
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
            DisplayClasses(null);
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }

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
}
