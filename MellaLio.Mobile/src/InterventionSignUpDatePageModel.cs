/*
 * Shows a person's intervention sign-ups for one date, grouped by intervention type, with a text
 * filter and a hand-off to the detail page for a tapped entry. Init takes the date view, and every
 * appearance clears the filter and reloads from the person service. LoadData feeds DisplayResult,
 * which marks entries that reach their sign-up limit, keeps the full list in RemoteSignUps and
 * rebuilds SignUpsGrouped. Search works only on that cached list, so filtering never calls the
 * service.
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
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;

namespace MellaLio.Mobile
{
    public class InterventionSignUpDatePageModel : BasePageModel
    {
        private readonly IRegistrationService _registrationService;
        private readonly IPersonService _personService;

        private bool _isRefreshing;
        private bool _showSearchBar;
        /// <summary>
        /// Holds the full, unfiltered result of the last load; every search filters this list,
        /// never the grouped one.
        /// </summary>
        private List<InterventionSignUpView> _remoteSignUps = new List<InterventionSignUpView>();
        private ObservableCollection<Grouping<InterventionTypeView, InterventionSignUpView>> _signUpsGrouped;
        private InterventionSignUpDateView _signUpDate;
        private string _searchText = string.Empty;
        private InterventionSignUpView _selectedSignUp;

        private ICommand _refreshCommand;
        private ICommand _searchCommand;
        private ICommand _signUpSelected;

        /// <summary>
        /// Counts only entries that enforce a limit, are signed up and belong to the given type, so
        /// other types do not use up this type's quota.
        /// </summary>
        private int GetEnforcedLimitSignedUpCount(int typeId, List<InterventionSignUpView> signUps)
        {
            return signUps.Count(x => x.InterventionEnforcePersonSignUpLimit && x.InterventionTypeId == typeId && x.IsSignedUp);
        }

        /// <summary>
        /// Sets IsOverSignUpLimit on each entry in place and returns the same list. A School limit
        /// counts enforced sign-ups across all types, while an InterventionType limit counts only
        /// that type. For example, with two enforced sign-ups of type 3 and one of type 5, a School
        /// limit of 3 is reached for all School entries, while an InterventionType limit of 2 is
        /// reached only for type 3. An entry with no limit value is never marked.
        /// </summary>
        private List<InterventionSignUpView> UpdateOverSignUpLimit(List<InterventionSignUpView> signUps)
        {
            var schoolSignedUpCount = signUps.Count(x => x.InterventionEnforcePersonSignUpLimit && x.IsSignedUp);

            foreach (var signUp in signUps)
            {
                switch (signUp.PersonSignUpLimitType)
                {
                    case PersonSignUpLimitTypes.School:
                        // The HasValue check keeps a missing limit, read as 0, from marking the
                        // entry, since any count is at least 0.
                        signUp.IsOverSignUpLimit = schoolSignedUpCount >= signUp.PersonSignUpLimit.GetValueOrDefault() && signUp.PersonSignUpLimit.HasValue;
                        break;

                    case PersonSignUpLimitTypes.InterventionType:
                        signUp.IsOverSignUpLimit = GetEnforcedLimitSignedUpCount(signUp.InterventionTypeId, signUps) >= signUp.PersonSignUpLimit.GetValueOrDefault() && signUp.PersonSignUpLimit.HasValue;
                        break;

                    default:
                        signUp.IsOverSignUpLimit = false;
                        break;
                }
            }

            return signUps;
        }

        /// <summary>
        /// Called with no argument on every failure path, which replaces the list with an empty one
        /// and shows the placeholder group.
        /// </summary>
        private void DisplayResult(InterventionPersonSignUpDateView result = null)
        {
            if (result.IsNotNull())
            {
                RemoteSignUps = UpdateOverSignUpLimit(result.SignUps);
                // The search bar is turned on only after a result arrives; failure paths leave it
                // in whatever state it already had.
                ShowSearchBar = true;
            }
            else
            {
                RemoteSignUps = new List<InterventionSignUpView>();
            }

            DisplaySignUps(RemoteSignUps);
        }

        /// <summary>
        /// Builds one group per distinct type id, name and colour. Types sort non-custom first,
        /// because false orders before true, and then by name, and the entries in each group sort
        /// by intervention name.
        /// </summary>
        private void DisplaySignUps(List<InterventionSignUpView> signUps = null)
        {
            if (signUps.IsNotNullOrEmpty())
            {
                var mostAppropriateGroupedInterventions = new List<Grouping<InterventionTypeView, InterventionSignUpView>>();
                var groupedTypes = signUps.GroupBy(g => new
                {
                    g.InterventionTypeId,
                    g.InterventionTypeName,
                    g.InterventionTypeColorCode
                })
                    .Select(x => new InterventionTypeView(x.Key.InterventionTypeId, x.Key.InterventionTypeName, x.Key.InterventionTypeColorCode))
                    .OrderBy(x => x.IsCustom)
                    .ThenBy(x => x.Name)
                    .ToList();

                foreach (var type in groupedTypes)
                {
                    // Entries are matched by type id only, so two keys sharing an id with a
                    // different name or colour would each get the same entries.
                    var items = signUps.Where(x => x.InterventionTypeId == type.Id).OrderBy(x => x.InterventionName);
                    mostAppropriateGroupedInterventions.Add(new Grouping<InterventionTypeView, InterventionSignUpView>(type, items));
                }

                SignUpsGrouped = new ObservableCollection<Grouping<InterventionTypeView, InterventionSignUpView>>(mostAppropriateGroupedInterventions);
            }
            else
            {
                // An empty or missing list still yields one group holding a single "No items
                // found" entry, so the view always has something to show.
                var noData = new List<Grouping<InterventionTypeView, InterventionSignUpView>>
                {
                    new Grouping<InterventionTypeView, InterventionSignUpView>(new InterventionTypeView("#000000"), new List<InterventionSignUpView>
                    {
                        new InterventionSignUpView("No items found")
                    })
                };

                SignUpsGrouped = new ObservableCollection<Grouping<InterventionTypeView, InterventionSignUpView>>(noData);
            }
        }

        /// <summary>
        /// An empty filter shows the whole cached list; otherwise the match is a case-insensitive
        /// substring test on the intervention name.
        /// </summary>
        private void DisplaySignUps(string text)
        {
            if (text.IsNullOrEmpty())
            {
                DisplaySignUps(RemoteSignUps);
                return;
            }

            var matches = RemoteSignUps.Where(x => x.InterventionName.Contains(text, StringComparison.OrdinalIgnoreCase)).ToList();

            DisplaySignUps(matches);
        }

        /// <summary>
        /// Used by pull-to-refresh. When offline it shows a short toast and keeps the current list,
        /// whereas LoadData shows a popup and clears the list.
        /// </summary>
        private async Task ForceLoadData()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                Controls.UserDialogs.Maui.UserDialogs.Instance.ShowToast(new Controls.UserDialogs.Maui.ToastConfig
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
                DisplayResult();
                return;
            }

            // When no date is set, nothing is requested and the empty placeholder is shown.
            if (!SignUpDate.Date.HasValue)
            {
                DisplayResult();
                return;
            }

            try
            {
                CurrentPage.IsBusy = true;

                var result = await _personService.GetRemoteInterventionPersonSignUpDate(SignUpDate.Date.Value);

                switch (result.Response)
                {
                    case RemoteDataResultTypes.Unauthorized:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                        // On Unauthorized the list is left as it was and the school registration
                        // is reset with this page model passed in.
                        await _registrationService.ResetSchoolRegistration(this);
                        break;

                    case RemoteDataResultTypes.AppUpdateRequired:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                        DisplayResult();
                        break;

                    case RemoteDataResultTypes.Error:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                        DisplayResult();
                        break;

                    // Any other response, including success, goes to DisplayResult with its item,
                    // so a null item also ends up as the placeholder.
                    default:
                        DisplayResult(result.Item);
                        break;
                }
            }
            catch (Exception)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
                DisplayResult();
            }
            finally
            {
                // Runs after success, failure and exceptions alike, so the busy indicator is
                // always cleared.
                CurrentPage.IsBusy = false;
            }
        }

        public InterventionSignUpDatePageModel(IPersonService personService, IRegistrationService registrationService)
        {
            _personService = personService;
            _registrationService = registrationService;

            RefreshCommand = new Command(async () =>
            {
                IsRefreshing = true;
                await ForceLoadData();
                IsRefreshing = false;
            });

            // The filter runs against the current _searchText, which the SearchText setter updates
            // before it runs this command.
            SearchCommand = new Command(() => { DisplaySignUps(_searchText); });
            SignUpSelected = new Command<InterventionSignUpView>((signUp) =>
            {
                // Entries that cannot be selected, such as the placeholder, are ignored here
                // instead of opening the detail page.
                if (!signUp.CanSelect)
                {
                    return;
                }

                CoreMethods.PushPageModel<InterventionSignUpPageModel>(signUp);
            });
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public bool ShowSearchBar
        {
            get => _showSearchBar;
            set => SetProperty(ref _showSearchBar, value);
        }

        public List<InterventionSignUpView> RemoteSignUps
        {
            get => _remoteSignUps;
            set => SetProperty(ref _remoteSignUps, value);
        }

        public ObservableCollection<Grouping<InterventionTypeView, InterventionSignUpView>> SignUpsGrouped
        {
            get => _signUpsGrouped;
            set => SetProperty(ref _signUpsGrouped, value);
        }

        public InterventionSignUpDateView SignUpDate
        {
            get => _signUpDate;
            set => SetProperty(ref _signUpDate, value);
        }

        /// <summary>
        /// Without init data there is no date to load, so the page pops itself.
        /// </summary>
        public override void Init(object initData)
        {
            if (initData.IsNotNull())
            {
                SignUpDate = (InterventionSignUpDateView)initData;
            }
            else
            {
                CoreMethods.PopPageModel();
            }
        }

        public override async void ViewIsAppearing()
        {
            // The filter is cleared before loading so that the list rebuilt from fresh data is not
            // left hidden behind an old search term.
            SearchText = string.Empty;
            await LoadData();
            base.ViewIsAppearing();
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                // The check compares the raw value before null becomes empty, so setting null
                // while the text is already empty still notifies and runs the search.
                if (_searchText != value)
                {
                    _searchText = value ?? string.Empty;
                    NotifyPropertyChanged();

                    if (SearchCommand.CanExecute(null))
                    {
                        SearchCommand.Execute(null);
                    }
                }
            }
        }

        public InterventionSignUpView SelectedSignUp
        {
            get => _selectedSignUp;
            set
            {
                if (Equals(_selectedSignUp, value))
                {
                    return;
                }

                // The selection is set and then cleared at once, so that tapping the same entry
                // again counts as a new change and the list does not stay highlighted.
                _selectedSignUp = value;
                NotifyPropertyChanged();

                if (value != null)
                {
                    _selectedSignUp = null;
                    NotifyPropertyChanged();
                    SignUpSelected.Execute(value);
                }
            }
        }

        public ICommand RefreshCommand
        {
            get => _refreshCommand;
            set => SetProperty(ref _refreshCommand, value);
        }

        public ICommand SearchCommand
        {
            get => _searchCommand;
            protected set => SetProperty(ref _searchCommand, value);
        }

        public ICommand SignUpSelected
        {
            get => _signUpSelected;
            protected set => SetProperty(ref _signUpSelected, value);
        }
    }
}
