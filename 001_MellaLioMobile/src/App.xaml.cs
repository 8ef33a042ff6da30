using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();
    }

    /// <summary>
    /// A registered user starts in the tabs; anyone else in the registration flow.
    /// </summary>
    protected override Window CreateWindow(IActivationState activationState)
    {
        return new Window(Settings.IsLoggedIn ? new AppShell() : new UnauthenticatedAppShell());
    }
}
