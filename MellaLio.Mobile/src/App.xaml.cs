using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();
        // DialogsResources reads the theme's sizes from the application's resources, so it joins
        // them once they are in place.
        Resources.MergedDictionaries.Add(new DialogsResources());
        PageAppearing += OnPageAppearing;
    }

    /// <summary>
    /// A registered user starts in the tabs; anyone else in the registration flow.
    /// </summary>
    protected override Window CreateWindow(IActivationState activationState)
    {
        return new Window(Settings.IsLoggedIn ? new AppShell() : new UnauthenticatedAppShell());
    }

    /// <summary>
    /// Shell builds the tab roots and the registration root itself, so nothing pushes them through
    /// CoreMethods: their page models get Init and ViewIsAppearing here, on their first appearance.
    /// </summary>
    static void OnPageAppearing(object sender, Page page)
    {
        if (page.Parent is ShellContent && page.BindingContext is BasePageModel { IsInitialized: false } pageModel)
        {
            pageModel.Init(null);
            pageModel.ViewIsAppearing();
        }
    }
}
