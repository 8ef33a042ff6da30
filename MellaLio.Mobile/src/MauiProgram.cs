using CommunityToolkit.Maui;
using Camera.MAUI;
using FFImageLoading.Maui;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Handlers;
using UXDivers.Mirimex;
#if ANDROID
using AndroidX.AppCompat.Widget;
#endif
using UXDivers.Mirimex.Maps;
using Shiny;
using ZXing.Net.Maui.Controls;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Services;
using Shiny.Beacons;
using Raygun4Maui;

namespace MellaLio.Mobile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public static class MauiProgram
{
    /// <summary>
    /// Builds the app once at startup: crash reporting, toolkits, fonts, control handlers, toolbar
    /// insets, then pages, popups, routes and services. The service provider is handed to
    /// ServiceHelper only after Build, so nothing here may resolve services through it.
    /// </summary>
    public static MauiApp CreateMauiApp()
    {
        // Unhandled exceptions are reported automatically. The logger forwards only entries from
        // Error to Critical, so Warning and lower never reach Raygun.
        var raygun4MauiSettings = new Raygun4MauiSettings
        {
            RaygunSettings = new()
            {
                ApiKey = "YOUR_RAYGUN_API_KEY",
                CatchUnhandledExceptions = true,
            },
            RaygunLoggerConfiguration = new()
            {
                SendDefaultTags = true,
                SendDefaultCustomData = true,
                MinLogLevel = LogLevel.Error,
                MaxLogLevel = LogLevel.Critical,
            }
        };;

        var builder = MauiApp.CreateBuilder();
        // UseMauiApp must stay first in the chain, because it sets the App type the builder
        // starts. App itself is also registered as a transient service in RegisterPages.
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .UseMirimex()
            .UseMirimexMaps()
            .UseFFImageLoading()
            .UseShiny()
            .UseBarcodeReader()
            .UseMauiCameraView()
            .UseUserDialogs(true, () => { })
            .AddRaygun(raygun4MauiSettings)
            .ConfigureEssentials(essential =>
            {
                // Version tracking has to be turned on at startup so that VersionTracking can
                // report first launch and earlier versions later on.
                essential.UseVersionTracking();
            })
            .ConfigureFonts(fonts =>
            {
                // The second argument is the alias that XAML FontFamily values refer to. The file
                // name must match a bundled font file. Renaming an alias breaks every style that
                // uses it; for example, Poppins-Regular.ttf is referred to as "Poppins", not
                // "Poppins-Regular".
                fonts.AddFont("Poppins-Italic.ttf", "PoppinsItalic");
                fonts.AddFont("Poppins-SemiBoldItalic.ttf", "PoppinsSemiBoldItalic");
                fonts.AddFont("Poppins-SemiBold.ttf", "PoppinsSemiBold");
                fonts.AddFont("Poppins-Regular.ttf", "Poppins");
                fonts.AddFont("grialiconsline.ttf", "MirimexIconsLine");
                fonts.AddFont("lucide.ttf", "lucide");
                fonts.AddFont("fa-brands-400-v6.ttf", "FontawesomeBrands");
                fonts.AddFont("fa-pro-light-300-v6.ttf", "FontawesomeLightPro");
                fonts.AddFont("fa-pro-regular-400-v6.ttf", "FontawesomeRegularPro");
                fonts.AddFont("fa-pro-solid-900-v6.ttf", "FontawesomeSolidPro");
                fonts.AddFont("JaldeMex.ttf", "JaldeMex");
            })
            .ConfigureMauiHandlers(handlers =>
            {
                // The control types are fully qualified so that each mapping targets the MAUI
                // control and not a same-named type from an imported namespace. A later AddHandler
                // for the same control replaces this one.
                handlers.AddHandler<Microsoft.Maui.Controls.Entry, EntryHandler>();
                handlers.AddHandler<Microsoft.Maui.Controls.Editor, EditorHandler>();
                handlers.AddHandler<Microsoft.Maui.Controls.Picker, PickerHandler>();
                handlers.AddHandler<Microsoft.Maui.Controls.DatePicker, DatePickerHandler>();
                handlers.AddHandler<Microsoft.Maui.Controls.TimePicker, TimePickerHandler>();
                handlers.AddHandler<Microsoft.Maui.Controls.NavigationPage, MirimexNavigationPageHandler>();
                handlers.AddHandler<Microsoft.Maui.Controls.Image, ImageHandler>();
                handlers.AddHandler<Microsoft.Maui.Controls.Switch, SwitchHandler>();
                handlers.AddHandler<Microsoft.Maui.Controls.Label, LabelHandler>();
                handlers.AddHandler<Microsoft.Maui.Controls.ScrollView, ScrollViewHandler>();
            })
            .RegisterPages()
            .RegisterPopups()
            .RegisterShellRoutes()
            .RegisterAppServices();


#if ANDROID
        // The string key is only a label for the mapping entry. The lambda never checks the page
        // or view, so every toolbar in the app gets these inset changes, whichever page shows it.
        Microsoft.Maui.Handlers.ToolbarHandler.Mapper.AppendToMapping("BasePage", (handler, view) =>
        {
            // PlatformView is cast to the AndroidX Toolbar, so this mapping assumes an Android
            // build.
            var toolbar = (Toolbar)handler.PlatformView;
            // Removes the extra start gap Android adds when a navigation icon is shown.
            // SetContentInsetsAbsolute then clears the plain start and end insets, so custom title
            // content can sit flush with both edges.
            toolbar.ContentInsetStartWithNavigation = 0;
            toolbar.SetContentInsetsAbsolute(0, 0);
        });

        Microsoft.Maui.Handlers.ToolbarHandler.Mapper.AppendToMapping("HomePage", (handler, view) =>
        {
            var toolbar = (Toolbar)handler.PlatformView;
            toolbar.ContentInsetStartWithNavigation = 0;
            // Also removes the gap Android keeps before action items, so content can reach the end
            // edge when menu actions are present.
            toolbar.ContentInsetEndWithActions = 0;
            toolbar.SetContentInsetsAbsolute(0, 0);
        });

        Microsoft.Maui.Handlers.ToolbarHandler.Mapper.AppendToMapping("MyRewardsPage", (handler, view) =>
        {
            var toolbar = (Toolbar)handler.PlatformView;
            toolbar.ContentInsetStartWithNavigation = 0;
            toolbar.ContentInsetEndWithActions = 0;
            toolbar.SetContentInsetsAbsolute(0, 0);
        });
#endif

        var mauiApp = builder.Build();
        // This runs after Build, because the service provider only exists once the app is built.
        ServiceHelper.Initialize(mauiApp.Services);

        return mauiApp;
    }

    static MauiAppBuilder RegisterPages(this MauiAppBuilder builder)
    {
        builder.Services.AddTransient<App>();
        return builder;
    }

    /// <summary>
    /// Every popup is registered twice: once as a model-to-page mapping in NavigationService and
    /// once in the container. When you add or remove a popup, change both lists together.
    /// </summary>
    static MauiAppBuilder RegisterPopups(this MauiAppBuilder builder)
    {
        NavigationService.RegisterModelMapping(typeof(ErrorAlertPageModel), typeof(ErrorAlertPage));
        NavigationService.RegisterModelMapping(typeof(EmailAuthenticationPageModel), typeof(EmailAuthenticationPage));
        NavigationService.RegisterModelMapping(typeof(HallPassSelectionPageModel), typeof(HallPassSelectionPage));
        NavigationService.RegisterModelMapping(typeof(ConfirmHallPassClosePageModel), typeof(ConfirmHallPassClosePage));
        NavigationService.RegisterModelMapping(typeof(ConfirmHallPassAddPageModel), typeof(ConfirmHallPassAddPage));
        NavigationService.RegisterModelMapping(typeof(ConfirmCheckInPageModel), typeof(ConfirmCheckInPage));
        NavigationService.RegisterModelMapping(typeof(ConfirmCheckOutPageModel), typeof(ConfirmCheckOutPage));
        NavigationService.RegisterModelMapping(typeof(LocationPermissionPageModel), typeof(LocationPermissionPage));
        NavigationService.RegisterModelMapping(typeof(CancelActivitySignUpPageModel), typeof(CancelActivitySignUpPage));
        NavigationService.RegisterModelMapping(typeof(CancelRewardRedemptionPageModel), typeof(CancelRewardRedemptionPage));
        NavigationService.RegisterModelMapping(typeof(NotificationConfirmPageModel), typeof(NotificationConfirmPage));
        NavigationService.RegisterModelMapping(typeof(RewardRedemptionPageModel), typeof(RewardRedemptionPage));
        NavigationService.RegisterModelMapping(typeof(NotificationAlertPageModel), typeof(NotificationAlertPage));
        NavigationService.RegisterModelMapping(typeof(ConfirmInterventionSignUpPageModel), typeof(ConfirmInterventionSignUpPage));
        NavigationService.RegisterModelMapping(typeof(CancelInterventionSignUpPageModel), typeof(CancelInterventionSignUpPage));
        NavigationService.RegisterModelMapping(typeof(ActivitySignUpPageModel), typeof(ActivitySignUpPage));
        NavigationService.RegisterModelMapping(typeof(CancelActivitySignUpItemPageModel), typeof(CancelActivitySignUpItemPage));
        NavigationService.RegisterModelMapping(typeof(ConfirmSignOutPageModel), typeof(ConfirmSignOutPage));
        NavigationService.RegisterModelMapping(typeof(SimpleDialogPageModel), typeof(SimpleDialogPage));
        NavigationService.RegisterModelMapping(typeof(ConfirmFlexSessionSignUpPageModel), typeof(ConfirmFlexSessionSignUpPage));
        NavigationService.RegisterModelMapping(typeof(CancelFlexSessionSignUpPageModel), typeof(CancelFlexSessionSignUpPage));

        //Register popups
        builder.Services.AddTransient<ErrorAlertPage>().AddTransient<ErrorAlertPageModel>();
        builder.Services.AddTransient<EmailAuthenticationPage>().AddTransient<EmailAuthenticationPageModel>();
        builder.Services.AddTransient<NotificationConfirmPage>().AddTransient<NotificationConfirmPageModel>();
        builder.Services.AddTransient<HallPassSelectionPage>().AddTransient<HallPassSelectionPageModel>();
        builder.Services.AddTransient<ConfirmHallPassClosePage>().AddTransient<ConfirmHallPassClosePageModel>();
        builder.Services.AddTransient<ConfirmHallPassAddPage>().AddTransient<ConfirmHallPassAddPageModel>();
        builder.Services.AddTransient<ConfirmCheckInPage>().AddTransient<ConfirmCheckInPageModel>();
        builder.Services.AddTransient<ConfirmCheckOutPage>().AddTransient<ConfirmCheckOutPageModel>();
        builder.Services.AddTransient<LocationPermissionPage>().AddTransient<LocationPermissionPageModel>();
        builder.Services.AddTransient<CancelActivitySignUpPage>().AddTransient<CancelActivitySignUpPageModel>();
        builder.Services.AddTransient<CancelRewardRedemptionPage>().AddTransient<CancelRewardRedemptionPageModel>();
        builder.Services.AddTransient<RewardRedemptionPage>().AddTransient<RewardRedemptionPageModel>();
        builder.Services.AddTransient<NotificationAlertPage>().AddTransient<NotificationAlertPageModel>();
        builder.Services.AddTransient<ConfirmInterventionSignUpPage>().AddTransient<ConfirmInterventionSignUpPageModel>();
        builder.Services.AddTransient<CancelInterventionSignUpPage>().AddTransient<CancelInterventionSignUpPageModel>();
        builder.Services.AddTransient<ActivitySignUpPage>().AddTransient<ActivitySignUpPageModel>();
        builder.Services.AddTransient<CancelActivitySignUpItemPage>().AddTransient<CancelActivitySignUpItemPageModel>();
        builder.Services.AddTransient<ConfirmSignOutPage>().AddTransient<ConfirmSignOutPageModel>();
        builder.Services.AddTransient<SimpleDialogPage>().AddTransient<SimpleDialogPageModel>();
        builder.Services.AddTransient<ConfirmFlexSessionSignUpPage>().AddTransient<ConfirmFlexSessionSignUpPageModel>();
        builder.Services.AddTransient<CancelFlexSessionSignUpPage>().AddTransient<CancelFlexSessionSignUpPageModel>();
        return builder;
    }

    /// <summary>
    /// Each page is registered with its model, and the shell route name is the model's class name,
    /// not the page's. For example, navigation to HomePage uses the route "HomePageModel".
    /// </summary>
    static MauiAppBuilder RegisterShellRoutes(this MauiAppBuilder builder)
    {
        builder.Services.AddTransientWithShellRoute<CheckInCodePage, CheckInCodePageModel>(nameof(CheckInCodePageModel));
        builder.Services.AddTransientWithShellRoute<CheckInHelpPage, CheckInHelpPageModel>(nameof(CheckInHelpPageModel));
        builder.Services.AddTransientWithShellRoute<CheckInHistoryPage, CheckInHistoryPageModel>(nameof(CheckInHistoryPageModel));
        builder.Services.AddTransientWithShellRoute<CheckInPage, CheckInPageModel>(nameof(CheckInPageModel));
        builder.Services.AddTransientWithShellRoute<CheckInScanPage, CheckInScanPageModel>(nameof(CheckInScanPageModel));
        builder.Services.AddTransientWithShellRoute<BadgePage, BadgePageModel>(nameof(BadgePageModel));
        builder.Services.AddTransientWithShellRoute<EmergencyPage, EmergencyPageModel>(nameof(EmergencyPageModel));
        builder.Services.AddTransientWithShellRoute<HallPassCompletedPage, HallPassCompletedPageModel>(nameof(HallPassCompletedPageModel));
        builder.Services.AddTransientWithShellRoute<HallPassPage, HallPassPageModel>(nameof(HallPassPageModel));
        builder.Services.AddTransientWithShellRoute<HallPassScanPage, HallPassScanPageModel>(nameof(HallPassScanPageModel));
        builder.Services.AddTransientWithShellRoute<HallPassScheduledPage, HallPassScheduledPageModel>(nameof(HallPassScheduledPageModel));
        builder.Services.AddTransientWithShellRoute<HomePage, HomePageModel>(nameof(HomePageModel));
        builder.Services.AddTransientWithShellRoute<LeaderboardGradePage, LeaderboardGradePageModel>(nameof(LeaderboardGradePageModel));
        builder.Services.AddTransientWithShellRoute<LeaderboardGroupPage, LeaderboardGroupPageModel>(nameof(LeaderboardGroupPageModel));
        builder.Services.AddTransientWithShellRoute<LeaderboardHousePage, LeaderboardHousePageModel>(nameof(LeaderboardHousePageModel));
        builder.Services.AddTransientWithShellRoute<LeaderboardIndividualPage, LeaderboardIndividualPageModel>(nameof(LeaderboardIndividualPageModel));
        builder.Services.AddTransientWithShellRoute<LeaderboardsPage, LeaderboardsPageModel>(nameof(LeaderboardsPageModel));
        // The route here is "LifelinePageModel", with a lower-case "l". It does not follow the
        // page name LifeLinePage, so navigation must use the model spelling.
        builder.Services.AddTransientWithShellRoute<LifeLinePage, LifelinePageModel>(nameof(LifelinePageModel));
        builder.Services.AddTransientWithShellRoute<MyIdPage, MyIdPageModel>(nameof(MyIdPageModel));
        builder.Services.AddTransientWithShellRoute<NewsItemPage, NewsItemPageModel>(nameof(NewsItemPageModel));
        builder.Services.AddTransientWithShellRoute<NotificationPage, NotificationPageModel>(nameof(NotificationPageModel));
        builder.Services.AddTransientWithShellRoute<NotificationsAllPage, NotificationsAllPageModel>(nameof(NotificationsAllPageModel));
        builder.Services.AddTransientWithShellRoute<NotificationsPage, NotificationsPageModel>(nameof(NotificationsPageModel));
        builder.Services.AddTransientWithShellRoute<PhotoPage, PhotoPageModel>(nameof(PhotoPageModel));
        builder.Services.AddTransientWithShellRoute<ProfilePage, ProfilePageModel>(nameof(ProfilePageModel));
        builder.Services.AddTransientWithShellRoute<SchoolDiscountPage, SchoolDiscountPageModel>(nameof(SchoolDiscountPageModel));
        builder.Services.AddTransientWithShellRoute<SchoolDiscountsPage, SchoolDiscountsPageModel>(nameof(SchoolDiscountsPageModel));
        builder.Services.AddTransientWithShellRoute<MyPollPage, MyPollPageModel>(nameof(MyPollPageModel));
        builder.Services.AddTransientWithShellRoute<MyPollsPage, MyPollsPageModel>(nameof(MyPollsPageModel));
        builder.Services.AddTransientWithShellRoute<MySurveyPage, MySurveyPageModel>(nameof(MySurveyPageModel));   
        builder.Services.AddTransientWithShellRoute<MySurveysPage, MySurveysPageModel>(nameof(MySurveysPageModel)); 
        builder.Services.AddTransientWithShellRoute<SchoolActivitiesPage, SchoolActivitiesPageModel>(nameof(SchoolActivitiesPageModel));
        builder.Services.AddTransientWithShellRoute<SchoolActivityPage, SchoolActivityPageModel>(nameof(SchoolActivityPageModel));
        builder.Services.AddTransientWithShellRoute<SchoolEventPage, SchoolEventPageModel>(nameof(SchoolEventPageModel));
        builder.Services.AddTransientWithShellRoute<SchoolEventsPage, SchoolEventsPageModel>(nameof(SchoolEventsPageModel));
        builder.Services.AddTransientWithShellRoute<SchoolEventsTodayPage, SchoolEventsTodayPageModel>(nameof(SchoolEventsTodayPageModel));
        builder.Services.AddTransientWithShellRoute<SchoolFlexSessionPage, SchoolFlexSessionPageModel>(nameof(SchoolFlexSessionPageModel));
        builder.Services.AddTransientWithShellRoute<SchoolFlexSessionsTodayPage, SchoolFlexSessionsTodayPageModel>(nameof(SchoolFlexSessionsTodayPageModel));
        builder.Services.AddTransientWithShellRoute<SchoolFlexSessionsUpcomingPage, SchoolFlexSessionsUpcomingPageModel>(nameof(SchoolFlexSessionsUpcomingPageModel));
        builder.Services.AddTransientWithShellRoute<SchoolInterventionPage, SchoolInterventionPageModel>(nameof(SchoolInterventionPageModel));
        builder.Services.AddTransientWithShellRoute<SchoolInterventionsPage, SchoolInterventionsPageModel>(nameof(SchoolInterventionsPageModel));
        builder.Services.AddTransientWithShellRoute<SchoolInterventionsTodayPage, SchoolInterventionsTodayPageModel>(nameof(SchoolInterventionsTodayPageModel));
        builder.Services.AddTransientWithShellRoute<FlexSessionSignUpDatePage, FlexSessionSignUpDatePageModel>(nameof(FlexSessionSignUpDatePageModel));
        builder.Services.AddTransientWithShellRoute<FlexSessionSignUpPage, FlexSessionSignUpPageModel>(nameof(FlexSessionSignUpPageModel));
        builder.Services.AddTransientWithShellRoute<FlexSessionSignUpReplacePage, FlexSessionSignUpReplacePageModel>(nameof(FlexSessionSignUpReplacePageModel));
        builder.Services.AddTransientWithShellRoute<FlexSessionsSignUpDatePage, FlexSessionsSignUpDatePageModel>(nameof(FlexSessionsSignUpDatePageModel));
        builder.Services.AddTransientWithShellRoute<FlexSessionsSignUpDatesPage, FlexSessionsSignUpDatesPageModel>(nameof(FlexSessionsSignUpDatesPageModel));
        builder.Services.AddTransientWithShellRoute<GroupListPage, GroupListPageModel>(nameof(GroupListPageModel));
        builder.Services.AddTransientWithShellRoute<HealthCheckPage, HealthCheckPageModel>(nameof(HealthCheckPageModel));
        builder.Services.AddTransientWithShellRoute<InterventionSignUpDatePage, InterventionSignUpDatePageModel>(nameof(InterventionSignUpDatePageModel));
        builder.Services.AddTransientWithShellRoute<InterventionSignUpPage, InterventionSignUpPageModel>(nameof(InterventionSignUpPageModel));
        builder.Services.AddTransientWithShellRoute<InterventionUpcomingSignUpsPage, InterventionUpcomingSignUpsPageModel>(nameof(InterventionUpcomingSignUpsPageModel));
        builder.Services.AddTransientWithShellRoute<MyActivitiesPage, MyActivitiesPageModel>(nameof(MyActivitiesPageModel));
        builder.Services.AddTransientWithShellRoute<MyActivitySignUpsPage, MyActivitySignUpsPageModel>(nameof(MyActivitySignUpsPageModel));
        builder.Services.AddTransientWithShellRoute<MyBehaviorsDetailPage, MyBehaviorsDetailPageModel>(nameof(MyBehaviorsDetailPageModel));
        builder.Services.AddTransientWithShellRoute<MyBehaviorsPage, MyBehaviorsPageModel>(nameof(MyBehaviorsPageModel));
        builder.Services.AddTransientWithShellRoute<MyBehaviorsViewPage, MyBehaviorsViewPageModel>(nameof(MyBehaviorsViewPageModel));
        builder.Services.AddTransientWithShellRoute<MyClassesPage, MyClassesPageModel>(nameof(MyClassesPageModel));
        builder.Services.AddTransientWithShellRoute<MyEventPage, MyEventPageModel>(nameof(MyEventPageModel));
        builder.Services.AddTransientWithShellRoute<MyEventsPage, MyEventsPageModel>(nameof(MyEventsPageModel));
        builder.Services.AddTransientWithShellRoute<MyFlexSessionAttendancePage, MyFlexSessionAttendancePageModel>(nameof(MyFlexSessionAttendancePageModel));
        builder.Services.AddTransientWithShellRoute<MyFlexSessionSignUpsPage, MyFlexSessionSignUpsPageModel>(nameof(MyFlexSessionSignUpsPageModel));
        builder.Services.AddTransientWithShellRoute<MyFlexSessionsPage, MyFlexSessionsPageModel>(nameof(MyFlexSessionsPageModel));
        builder.Services.AddTransientWithShellRoute<MyInterventionAttendancePage, MyInterventionAttendancePageModel>(nameof(MyInterventionAttendancePageModel));
        builder.Services.AddTransientWithShellRoute<MyInterventionSignUpsPage, MyInterventionSignUpsPageModel>(nameof(MyInterventionSignUpsPageModel));
        builder.Services.AddTransientWithShellRoute<MyInterventionsPage, MyInterventionsPageModel>(nameof(MyInterventionsPageModel));
        builder.Services.AddTransientWithShellRoute<MyPurchasesPage, MyPurchasesPageModel>(nameof(MyPurchasesPageModel));
        builder.Services.AddTransientWithShellRoute<MyTicketsPage, MyTicketsPageModel>(nameof(MyTicketsPageModel));
        builder.Services.AddTransientWithShellRoute<PeriodPointsPage, PeriodPointsPageModel>(nameof(PeriodPointsPageModel));
        builder.Services.AddTransientWithShellRoute<CountryListPage, CountryListPageModel>(nameof(CountryListPageModel));
        builder.Services.AddTransientWithShellRoute<RegistrationHelpPage, RegistrationHelpPageModel>(nameof(RegistrationHelpPageModel));
        builder.Services.AddTransientWithShellRoute<RegistrationPage, RegistrationPageModel>(nameof(RegistrationPageModel));
        builder.Services.AddTransientWithShellRoute<SchoolListPage, SchoolListPageModel>(nameof(SchoolListPageModel));
        builder.Services.AddTransientWithShellRoute<StateListPage, StateListPageModel>(nameof(StateListPageModel));
        builder.Services.AddTransientWithShellRoute<MyRedemptionsPage, MyRedemptionsPageModel>(nameof(MyRedemptionsPageModel));
        builder.Services.AddTransientWithShellRoute<MyRewardsPage, MyRewardsPageModel>(nameof(MyRewardsPageModel));
        builder.Services.AddTransientWithShellRoute<RedemptionPage, RedemptionPageModel>(nameof(RedemptionPageModel));
        builder.Services.AddTransientWithShellRoute<RewardPage, RewardPageModel>(nameof(RewardPageModel));
        builder.Services.AddTransientWithShellRoute<BeaconFinderHelpPage, BeaconFinderHelpPageModel>(nameof(BeaconFinderHelpPageModel));
        builder.Services.AddTransientWithShellRoute<BeaconFinderPage, BeaconFinderPageModel>(nameof(BeaconFinderPageModel));
        builder.Services.AddTransientWithShellRoute<FaqPage, FaqPageModel>(nameof(FaqPageModel));
        builder.Services.AddTransientWithShellRoute<HelpPage, HelpPageModel>(nameof(HelpPageModel));
        builder.Services.AddTransientWithShellRoute<SettingsPage, SettingsPageModel>(nameof(SettingsPageModel));

        return builder;
    }

    /// <summary>
    /// Singletons live for the whole app lifetime. Every page model that takes one of these gets
    /// the same instance, so any state held in them is shared across pages.
    /// </summary>
    static MauiAppBuilder RegisterAppServices(this MauiAppBuilder builder)
    {
        builder.Services.AddSingleton<IPageModelCoreMethods, PageModelCoreMethods>();
        builder.Services.AddSingleton<ISchoolService, SchoolService>();
        builder.Services.AddSingleton<IRegistrationService, RegistrationService>();
        builder.Services.AddSingleton<IAuthApiService, AuthApiService>();
        builder.Services.AddSingleton<IApiService, ApiService>();
        // A factory is used because DataStore is built from a path constant rather than from
        // container arguments. The store is created the first time IDataStore is resolved, not
        // here.
        builder.Services.AddSingleton<IDataStore>(serviceProvider => new DataStore(AppConstants.DatabasePath));
        builder.Services.AddSingleton<IClient, Client>();
        builder.Services.AddSingleton<IAuthClient, AuthClient>();
        builder.Services.AddSingleton<INetworkService, NetworkService>();
        builder.Services.AddSingleton<ICheckInService, CheckInService>();
        builder.Services.AddSingleton<IPermissionsService, PermissionsService>();
        builder.Services.AddSingleton<IPersonService, PersonService>();
        builder.Services.AddSingleton<IIpAddressManager, IpAddressManager>();
        builder.Services.AddSingleton<IBeaconRangingManager, BeaconRangingManager>();
        // Adds Shiny's beacon ranging services alongside the app's own IBeaconRangingManager
        // registration.
        builder.Services.AddBeaconRanging();
        builder.Services.AddSingleton<ILoggingService, LoggingService>();

        // The AutoMapper configuration is built eagerly at startup, outside the container. The
        // single resulting IMapper instance is registered, so every consumer shares the same
        // mapping configuration.
        Bootstrapper bootstrapper = new();
        var automapper = bootstrapper.Automapper();
        var mapper = automapper.CreateMapper();
        builder.Services.AddSingleton<AutoMapper.IMapper>(mapper);

        return builder;
    }
}
