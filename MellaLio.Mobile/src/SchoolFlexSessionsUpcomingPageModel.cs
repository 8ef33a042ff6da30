/*
 * Loads upcoming flex sessions from the school service and shows them grouped by day, with a
 * placeholder group when there is nothing to show or loading fails. LoadData runs on first
 * appearance and through RefreshCommand. It passes the fetched items to DisplayFlexSessions, which
 * fills RemoteFlexSessions sorted by name and builds SessionDateGrouped. Typing into SearchText
 * starts a one-shot timer that calls PerformSearchAsync, which filters RemoteFlexSessions by name
 * prefix and replaces SessionDateGrouped. List work runs inside Task.Run, and bound properties are
 * assigned back through MainThread; Init must run first because Configuration supplies the label
 * used in titles and placeholder text.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using System.Threading.Tasks;
using MellaLio.Mobile.Helpers;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using MellaLio.Mobile.Services;
using MellaLio.Mobile.Models;
using Microsoft.Maui.ApplicationModel;
using Controls.UserDialogs.Maui;

namespace MellaLio.Mobile
{
	public class SchoolFlexSessionsUpcomingPageModel : BasePageModel
	{
		/// <summary>
		/// Used only to reset the school registration when the upcoming-sessions call answers
		/// Unauthorized.
		/// </summary>
		IRegistrationService _registrationService;
		/// <summary>
		/// Source of the upcoming sessions fetched in LoadData.
		/// </summary>
		ISchoolService _schoolService;

		// Search debouncing
		private System.Threading.Timer _searchTimer;
		/// <summary>
		/// Each change to SearchText restarts the timer, so a search fires only after 300 ms pass
		/// without another change.
		/// </summary>
		private const int SearchDelayMilliseconds = 300;

		/// <summary>
		/// Backs IsSearching, which PerformSearchAsync sets to true at its start and back to false
		/// in its finally block, both posted to the main thread.
		/// </summary>
		bool isSearching;
		public bool IsSearching
		{
			get { return isSearching; }
			private set
			{
				if (isSearching == value) return;

				isSearching = value;
				NotifyPropertyChanged();
			}
		}

		private string _searchText = string.Empty;
		public string SearchText
		{
			get => _searchText;
			set
			{
				// Every change disposes the pending timer and starts a new one; the non-empty
				// branch reads _searchText when the timer fires, so it searches the latest text
				// rather than the text at the time it was typed.
				if (_searchText != value)
				{
					// A null value is stored as an empty string, so clearing the box takes the
					// branch that restores the full list.
					_searchText = value ?? string.Empty;
					
					// Always update the property first for immediate binding
					SetProperty(ref _searchText, value);
					
					// Cancel previous search timer
					_searchTimer?.Dispose();
					
					// If empty, restore the full list after the delay
					if (string.IsNullOrEmpty(_searchText))
					{
						// A period of Timeout.Infinite makes the timer fire once; searching with
						// an empty string regroups every entry of RemoteFlexSessions.
						_searchTimer = new System.Threading.Timer(async _ => await PerformSearchAsync(string.Empty), null, SearchDelayMilliseconds, System.Threading.Timeout.Infinite);
					}
					else
					{
						// Start new search timer with debouncing
						_searchTimer = new System.Threading.Timer(async _ => await PerformSearchAsync(_searchText), null, SearchDelayMilliseconds, System.Threading.Timeout.Infinite);
					}
				}
			}
		}

		/// <summary>
		/// Keeps the entries whose SessionName starts with searchText, ignoring case, and rebuilds
		/// SessionDateGrouped from them; an empty searchText keeps them all. Before the first load
		/// RemoteFlexSessions is null and nothing changes. Example: with names Art, Band, Bio,
		/// Chess and the text "b", the scan adds Band and Bio and stops at Chess.
		/// </summary>
		private async System.Threading.Tasks.Task PerformSearchAsync(string searchText)
		{
			if (RemoteFlexSessions == null)
			{
				return;
			}

			// Ensure we're on main thread before setting IsSearching
			MainThread.BeginInvokeOnMainThread(() =>
			{
				IsSearching = true;
				NotifyPropertyChanged(nameof(IsSearching));
			});

			try
			{
				// Run search on background thread
				var newGroupedSessions = await System.Threading.Tasks.Task.Run(() =>
				{
					List<FlexTrackSessionDateView> searchResults;

					if (searchText.IsNullOrEmpty())
					{
						// Show all sessions when search is empty
						searchResults = RemoteFlexSessions;
					}
					else
					{
						// Fast prefix search using StartsWith with early exit optimization
						var results = new List<FlexTrackSessionDateView>();
						// The loop relies on RemoteFlexSessions being ordered by SessionName, as
						// DisplayFlexSessions stores it, and stops at the first miss after a
						// match.
						var foundMatch = false;
						
						foreach (var session in RemoteFlexSessions)
						{
							if (session.SessionName.StartsWith(searchText, System.StringComparison.OrdinalIgnoreCase))
							{
								results.Add(session);
								foundMatch = true;
							}
							else if (foundMatch)
							{
								// Early exit: if we had matches but current item doesn't match,
								// we can break since the list is sorted and prefix matches are contiguous
								break;
							}
						}
						
						searchResults = results;
					}

					// When nothing matches, the placeholder group from DefaultList is shown
					// instead of an empty list.
					if (searchResults.Any())
					{
						// Uses the same layout as DisplayFlexSessions: one group per calendar day
						// in ascending order, and within a day by track name, then session name.
						var groupedSessions = searchResults.GroupBy(s => s.Date.Date).OrderBy(g => g.Key)
							.Select(g => new Grouping<FlexTrackDateGroupView, FlexTrackSessionDateView>(
								new FlexTrackDateGroupView(g.Key),
								g.OrderBy(s => s.SessionTrackName).ThenBy(s => s.SessionName).ToList()
							)).ToList();

						return new ObservableCollection<Grouping<FlexTrackDateGroupView, FlexTrackSessionDateView>>(groupedSessions);
					}

					return new ObservableCollection<Grouping<FlexTrackDateGroupView, FlexTrackSessionDateView>>(DefaultList());
				});

				// Update UI on main thread
				MainThread.BeginInvokeOnMainThread(() =>
				{
					// The whole collection is replaced, so bindings see a single property change.
					SessionDateGrouped = newGroupedSessions;
				});
			}
			catch (Exception)
			{
				// Fallback to default list if search fails
				MainThread.BeginInvokeOnMainThread(() =>
				{
					// Any exception thrown during filtering replaces the list with the placeholder
					// group.
					SessionDateGrouped = new ObservableCollection<Grouping<FlexTrackDateGroupView, FlexTrackSessionDateView>>(DefaultList());
				});
			}
			finally
			{
				// Ensure IsSearching is reset on main thread
				MainThread.BeginInvokeOnMainThread(() =>
				{
					IsSearching = false;
					NotifyPropertyChanged(nameof(IsSearching));
				});
			}
		}

		/// <summary>
		/// Produces RemoteFlexSessions (the search source, sorted by name) and SessionDateGrouped
		/// (the displayed list, grouped by day), and decides ShowSearchBar. LoadData calls it with
		/// result.Items on success and with no argument on its offline and error paths. Exceptions
		/// are swallowed, leaving the bound properties as they were.
		/// </summary>
		private async System.Threading.Tasks.Task DisplayFlexSessions(List<FlexTrackSessionDateView> sessions = null)
		{
			try
			{
				var result = await System.Threading.Tasks.Task.Run(() =>
				{
					var displayTrackSessions = new ObservableCollection<Grouping<FlexTrackDateGroupView, FlexTrackSessionDateView>>();
					var sessionsList = new List<FlexTrackSessionDateView>();

					// if we have sessions, display those, otherwise, just display a placeholder
					if (sessions.IsNotNullOrEmpty())
					{
						// filter only available sessions (future)
						sessionsList = sessions.Where(x => x.Date.Date >= DateTime.Now.Date).ToList();

						// Sort alphabetically by session name so prefix matches are contiguous for search
						RemoteFlexSessions = sessionsList.OrderBy(x => x.SessionName).ToList();

						// Only entries dated today or later reach this point, compared by date
						// part alone, so a session at 08:00 today is still listed when loaded at
						// 15:00.
						sessionsList = sessionsList.OrderBy(x => x.Date.Date).ToList();

						displayTrackSessions = new ObservableCollection<Grouping<FlexTrackDateGroupView, FlexTrackSessionDateView>>(
							sessionsList.GroupBy(s => s.Date.Date).OrderBy(g => g.Key)
								.Select(g => new Grouping<FlexTrackDateGroupView, FlexTrackSessionDateView>(
									new FlexTrackDateGroupView(g.Key),
									g.OrderBy(s => s.SessionTrackName).ThenBy(s => s.SessionName).ToList()
								)).ToList());
					}
					else
					{
						// When there are no sessions, RemoteFlexSessions holds one IsDefault
						// entry, so the search still has a non-null list to scan.
						RemoteFlexSessions = new List<FlexTrackSessionDateView>
						{
							new FlexTrackSessionDateView
							{
								SessionName = $"No upcoming {Configuration.FlexSessionsLabel.ToLower()}",
								IsDefault = true
							}
						};

						displayTrackSessions = new ObservableCollection<Grouping<FlexTrackDateGroupView, FlexTrackSessionDateView>>(DefaultList());
					}

					// Determine if search bar should be shown
					var shouldShowSearchBar = RemoteFlexSessions.Count > 5;

					// The search bar is shown only when RemoteFlexSessions has more than five
					// entries: six sessions show it, while five sessions or the single placeholder
					// hide it.
					return Tuple.Create(displayTrackSessions, shouldShowSearchBar);
				});

				// Update UI on main thread
				MainThread.BeginInvokeOnMainThread(() =>
				{
					// Both results are applied together on the main thread after the background
					// work finishes.
					SessionDateGrouped = result.Item1;
					ShowSearchBar = result.Item2;
				});
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// Builds the placeholder: one group dated now and titled with the configured label,
		/// holding one entry. Each call returns a new collection.
		/// </summary>
		ObservableCollection<Grouping<FlexTrackDateGroupView, FlexTrackSessionDateView>> DefaultList()
		{
			return new ObservableCollection<Grouping<FlexTrackDateGroupView, FlexTrackSessionDateView>>
			{
				new Grouping<FlexTrackDateGroupView, FlexTrackSessionDateView>(
					new FlexTrackDateGroupView(DateTime.Now, $"No upcoming {Configuration.FlexSessionsLabel.ToLower()}"),
					new List<FlexTrackSessionDateView>
					{
						new FlexTrackSessionDateView($"No {Configuration.FlexSessionsLabel.ToLower()}")
					}
				)
			};
		}

		/// <summary>
		/// Refresh path: when offline it shows a two-second toast and leaves the current list
		/// unchanged, whereas LoadData shows an error popup and replaces the list with the
		/// placeholder.
		/// </summary>
		async System.Threading.Tasks.Task ForceLoadData()
		{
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

		/// <summary>
		/// Unauthorized resets the school registration without redrawing the list. Update-required,
		/// error and any exception show a popup and then the placeholder. Every other response,
		/// including success, displays result.Items.
		/// </summary>
		async System.Threading.Tasks.Task LoadData()
		{
			if (Connectivity.NetworkAccess != NetworkAccess.Internet)
			{
				await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());

				await DisplayFlexSessions();

				return;
			}

			try
			{
				// The finally block clears this busy flag on every path, including after the
				// Unauthorized case has already cleared it.
				CurrentPage.IsBusy = true;

				var result = await _schoolService.GetSchoolFlexSessionsUpcoming();

				switch (result.Response)
				{
					case RemoteDataResultTypes.Unauthorized:
						await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
						CurrentPage.IsBusy = false;

						await _registrationService.ResetSchoolRegistration(this);
						break;

					case RemoteDataResultTypes.AppUpdateRequired:
						await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());

						await DisplayFlexSessions();
						break;
						
					case RemoteDataResultTypes.Error:
						await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());

						await DisplayFlexSessions();
						break;

					default:
						await DisplayFlexSessions(result.Items);
						break;
				}
			}
			catch (Exception)
			{
				await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
				
				await DisplayFlexSessions();
			}
			finally
			{
				CurrentPage.IsBusy = false;
			}
		}

		/// <summary>
		/// Commands are created once here; the navigation commands pass Configuration, or the
		/// chosen session, as init data to the next page.
		/// </summary>
		public SchoolFlexSessionsUpcomingPageModel(ISchoolService schoolService, IRegistrationService registrationService)
		{
			_schoolService = schoolService;
			_registrationService = registrationService;
			
			RefreshCommand = new Command(async () =>
			{
				// IsRefreshing is cleared only after ForceLoadData returns, including its offline
				// early return.
				IsRefreshing = true;
				await ForceLoadData();
				IsRefreshing = false;
			});

			SearchCommand = new Command(async () =>
			{
				// Force immediate search execution, cancel any pending timer
				_searchTimer?.Dispose();
				// Runs the search at once with the current text instead of waiting for the delay.
				await PerformSearchAsync(_searchText);
			});

			MySignUpsCommand = new Command(() =>
			{
				CoreMethods.PushPageModel<MyFlexSessionSignUpsPageModel>(Configuration, false, true);
			});

			AddSignUpsCommand = new Command(() =>
			{
				CoreMethods.PushPageModel<FlexSessionsSignUpDatesPageModel>(Configuration, false, true);
			});

			SessionSelected = new Command<FlexTrackSessionDateView>((session) =>
			{
				// Placeholder entries flagged IsDefault do nothing when tapped.
				if (session.IsDefault) return;

				CoreMethods.PushPageModel<SchoolFlexSessionPageModel>(session, false, true);
			});
		}

		bool isRefreshing;
		public bool IsRefreshing
		{
			get{ return isRefreshing; }
			set
			{ 
				if(isRefreshing == value)
					return;
				isRefreshing = value;
				NotifyPropertyChanged();
			}
		}

		bool showSearchBar;
		public bool ShowSearchBar
		{
			get { return showSearchBar; }
			set
			{
				if (showSearchBar == value)
					return;

				showSearchBar = value;
				NotifyPropertyChanged();
			}
		}

		string pageTitle;
		public string PageTitle
		{
			get{ return pageTitle; }
			set
			{ 
				if(string.Equals(pageTitle, value, StringComparison.Ordinal))
					return;
				pageTitle = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Displayed list; it is only ever replaced as a whole collection, never edited in place.
		/// </summary>
		ObservableCollection<Grouping<FlexTrackDateGroupView, FlexTrackSessionDateView>> sessionDateGrouped;
		public ObservableCollection<Grouping<FlexTrackDateGroupView, FlexTrackSessionDateView>> SessionDateGrouped
		{
			get { return sessionDateGrouped; }
			set
			{
				if (Equals(sessionDateGrouped, value))
					return;

				sessionDateGrouped = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Name-sorted upcoming sessions that searches filter; null until DisplayFlexSessions first
		/// completes.
		/// </summary>
		List<FlexTrackSessionDateView> remoteFlexSessions;
		public List<FlexTrackSessionDateView> RemoteFlexSessions
		{
			get { return remoteFlexSessions; }
			set
			{
				if (Equals(remoteFlexSessions, value))
					return;

				remoteFlexSessions = value;
				NotifyPropertyChanged();
			}
		}

		AppConfigurationView appConfiguration;
		public AppConfigurationView Configuration
		{
			get { return appConfiguration; }
			set
			{
				if (Equals(appConfiguration, value))
					return;

				appConfiguration = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// initData must be an AppConfigurationView, because the cast throws for any other type;
		/// with no init data the page is popped.
		/// </summary>
		public override void Init(object initData)
		{
			if (initData is not null)
			{
				Configuration = (AppConfigurationView)initData;
				PageTitle = $"Upcoming {Configuration.FlexSessionsLabel}";
			}
			else
			{
				CoreMethods.PopPageModel(modal: false, animate: true);
			}
		}

		/// <summary>
		/// Loads only while HasAppeared is false, so coming back to this page keeps the existing
		/// list unless the user refreshes.
		/// </summary>
		public async override void ViewIsAppearing()
		{
			if (!HasAppeared)
			{
				await LoadData();
			}

			base.ViewIsAppearing();
		}

		FlexTrackSessionDateView _selectedSession;
		public FlexTrackSessionDateView SelectedSession
		{
			get => _selectedSession;
			set
			{
				if (Equals(_selectedSession, value))
					return;

				_selectedSession = value;
				NotifyPropertyChanged();

				// The selection is cleared right after being set so that the same session can be
				// chosen again; otherwise the Equals check would ignore a repeated selection. The
				// chosen value is then handed to SessionSelected.
				if (value is not null)
				{
					_selectedSession = null;
					NotifyPropertyChanged();

					SessionSelected.Execute(value);
				}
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

		ICommand searchCommand;
		public ICommand SearchCommand
		{
			get { return searchCommand; }
			protected set
			{
				if (Equals(searchCommand, value))
					return;

				searchCommand = value;
				NotifyPropertyChanged();
			}
		}

		ICommand sessionSelected;
		public ICommand SessionSelected
		{
			get { return sessionSelected; }
			protected set
			{
				if (Equals(sessionSelected, value))
					return;

				sessionSelected = value;
				NotifyPropertyChanged();
			}
		}

		ICommand mySignUpsCommand;
		public ICommand MySignUpsCommand
		{
			get { return mySignUpsCommand; }
			protected set
			{
				if (Equals(mySignUpsCommand, value))
					return;

				mySignUpsCommand = value;
				NotifyPropertyChanged();
			}
		}

		ICommand addSignUpsCommand;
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
	}
}
