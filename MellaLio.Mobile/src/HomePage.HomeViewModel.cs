/*
 * Keeps the view model's scanning flag and check-in status in step with whether the current
 * student dashboard has a lesson right now. Appearing refreshes appearance and lesson status, then
 * subscribes to the beacon service's monitor and ranging streams so each region event, or each
 * ranging event with beacons, re-runs the lesson check on the UI context. Disappearing releases
 * both subscriptions. A boolean guard drops overlapping refreshes instead of queuing them.
 */
using MellaLio.Mobile.Services;
using Shiny.Beacons;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;

namespace MellaLio.Mobile;

public partial class HomePage : BasePage
{
    private readonly HomeViewModel _viewModel;
    private readonly IBeaconService _beaconService;
    private readonly UserRepository _userRepository;

    // שמירת subscriptions כדי למנוע דליפות (כמו ב-Android)
    private IDisposable? _monitoringSub;
    private IDisposable? _rangingSub;

    // מניעת הפעלות מקבילות של RefreshLessonStatusAsync
    private bool _isRefreshingLesson;

    public HomePage(HomeViewModel homeViewModel, IBeaconService beaconService,UserRepository userRepository) : base(homeViewModel)
    {
        BindingContext = _viewModel = homeViewModel;
        InitializeComponent();
        _beaconService = beaconService;
        _userRepository = userRepository;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _viewModel.RefreshDarkAppearance();
        RefreshHomePage();

        // מנע כפילות מנויים אם OnAppearing רץ יותר מפעמיים
        _monitoringSub?.Dispose();
        _rangingSub?.Dispose();

        if (_beaconService != null)
        {
            // ObserveOn captures the context current during OnAppearing, so callbacks update the
            // view model on that context; the null-forgiving operator assumes one exists here.
            _monitoringSub = _beaconService.MonitorEvents
                .ObserveOn(SynchronizationContext.Current!)
                .Subscribe(_ => RefreshLessonStatusAsync());

            _rangingSub = _beaconService.RangingEvents
                .ObserveOn(SynchronizationContext.Current!)
                .Subscribe(rangeEvent =>
                {
                    // Ranging events with a null or empty beacon list are ignored.
                    if (rangeEvent.Beacons?.Any() == true)
                        RefreshLessonStatusAsync();
                });
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        _monitoringSub?.Dispose();
        _rangingSub?.Dispose();
        _monitoringSub = null;
        _rangingSub = null;
    }

    public void RefreshHomePage()
    {
        // Not awaited; exceptions are handled inside RefreshLessonStatusAsync.
        RefreshLessonStatusAsync();
        _viewModel.RefreshDarkAppearance();
    }

    async Task RefreshLessonStatusAsync()
    {
        // A call arriving while another is still awaiting returns at once, so that trigger is
        // skipped.
        if (_isRefreshingLesson) return;
        _isRefreshingLesson = true;

        try
        {
            var currentDash = _viewModel.Dashboard.Current;
            if (currentDash != null && currentDash.IsStudent)
            {
                // Any non-empty result counts as a lesson and yields NextLesson; null or empty
                // yields LessonNotExist.
                var lessons = await currentDash.Lessons.GetForAppNowAsync(_userRepository.User.Since);
                bool hasLesson = lessons != null && lessons.Any();
                _viewModel.HasLessonForScanning = hasLesson;
                _viewModel.CheckIn(hasLesson ? HomeViewModel.Status.NextLesson : HomeViewModel.Status.LessonNotExist);
            }
            else
            {
                _viewModel.HasLessonForScanning = false;
                _viewModel.CheckIn(HomeViewModel.Status.LessonNotExist);
            }
        }
        catch (Exception e)
        {
            Debug.WriteLine(e);
            // A failed lookup falls back to the same state as having no lesson.
            _viewModel.HasLessonForScanning = false;
            _viewModel.CheckIn(HomeViewModel.Status.LessonNotExist);
        }
        finally
        {
            // Reset in finally so an exception cannot block every later refresh.
            _isRefreshingLesson = false;
        }
    }
}
