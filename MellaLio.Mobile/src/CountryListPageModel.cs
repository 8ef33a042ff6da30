/*
 * Loads the list of countries from the registration service, shows it for binding, and opens the
 * state list for the country the user picks. LoadData runs when the view appears, until a country
 * has been picked, and again on each pull-to-refresh. It checks connectivity, shows an activity
 * indicator around the remote call, and then either shows an error popup or passes the items to
 * DisplayCountries. An empty result becomes one placeholder row flagged IsDefault, and the
 * selection command ignores that row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile
{
    public class CountryListPageModel : BasePageModel
    {
        readonly IRegistrationService _registrationService;
        /// <summary>
        /// Becomes true only when a real country is picked, so the view reloads on every appearance
        /// before that and skips the reload after returning from the state list.
        /// </summary>
        bool _hasLoaded = false;
        bool _isRefreshing;
        CountryView _selectedCountry;
        ObservableCollection<CountryView> _countries;
        ICommand _countrySelected;
        ICommand _refreshCommand;

        public CountryListPageModel(IRegistrationService registrationService)
        {
            _registrationService = registrationService;

            // IsRefreshing stays true for the whole load so that ViewIsAppearing does not start a
            // second LoadData while a refresh is still running.
            RefreshCommand = new Command(async () =>
                                        {
                                            IsRefreshing = true;
                                            await LoadData();
                                            IsRefreshing = false;
                                        });

            CountrySelected = new Command<CountryView>((country) =>
                                                       {
                                                           // The "No countries found" placeholder has IsDefault
                                                           // set, so tapping it does nothing.
                                                           if (country.IsDefault)
                                                               return;

                                                           _hasLoaded = true;
                                                           CoreMethods.PushPageModel<StateListPageModel>(country);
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

        public ObservableCollection<CountryView> Countries
        {
            get => _countries;
            set
            {
                if (Equals(_countries, value))
                    return;

                _countries = value;
                NotifyPropertyChanged();
            }
        }

        public override async void ViewIsAppearing()
        {
            // A refresh is already loading, so a second concurrent load is avoided.
            if (IsRefreshing)
                return;
            if (!_hasLoaded)
                await LoadData();
        }

        public CountryView SelectedCountry
        {
            get { return _selectedCountry; }
            // The setter stores the value, raises the change, then clears the selection and runs
            // CountrySelected. The list therefore keeps no highlight, and tapping the same country
            // again still counts as a change, because the stored value is back to null.
            set
            {
                if (Equals(_selectedCountry, value))
                    return;

                _selectedCountry = value;
                NotifyPropertyChanged();

                // The null assignment below comes back through this setter, and this check ends it
                // there without running the command.
                if (value == null)
                    return;

                _selectedCountry = null;
                NotifyPropertyChanged();
                CountrySelected.Execute(value);
            }
        }


        public ICommand CountrySelected
        {
            get => _countrySelected;
            protected set
            {
                if (Equals(_countrySelected, value))
                    return;

                _countrySelected = value;
                NotifyPropertyChanged();
            }
        }


        public ICommand RefreshCommand
        {
            get => _refreshCommand;
            protected set
            {
                if (Equals(_refreshCommand, value))
                    return;

                _refreshCommand = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Always replaces Countries with a new collection. For example, 3 items give 3 rows, and 0
        /// items give the single IsDefault placeholder. countries must not be null, because Any()
        /// is called on it.
        /// </summary>
        void DisplayCountries(IList<CountryView> countries)
        {
            var countriesList = new List<CountryView>();
            if (countries.Any())
            {
                countriesList  = countries.ToList();
            }
            else
            {
                countriesList.Add(new CountryView() {Name = "No countries found", IsDefault = true});
            }
            Countries = new ObservableCollection<CountryView>(countriesList);
        }

        /// <summary>
        /// When offline, shows the no-internet popup and then the placeholder row. When online, any
        /// exception shows the not-available popup and leaves Countries as it was.
        /// </summary>
        async Task LoadData()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                DisplayCountries(new List<CountryView>());
                return;
            }

            try
            {
                // The finally block clears IsBusy on every path through the try, including after
                // an exception.
                CurrentPage.IsBusy = true;
                await CoreMethods.ShowActivityIndicator();
                var result = await _registrationService.GetRemoteCountries();
                // The indicator is hidden before the result is handled. The catch block hides it
                // again because an exception from GetRemoteCountries skips this line.
                await CoreMethods.HideActivityIndicator();
                // Error and AppUpdateRequired only show a popup and leave the current list
                // unchanged. Every other response type shows result.Items.
                switch (result.Response)
                {
                    case RemoteDataResultTypes.Error:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                        break;
                    case RemoteDataResultTypes.AppUpdateRequired:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                        break;
                    default:
                        DisplayCountries(result.Items);
                        break;
                }
            }
            catch (Exception)
            {
                await CoreMethods.HideActivityIndicator();
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
            }
            finally
            {
                CurrentPage.IsBusy = false;
            }
        }
    }
}
