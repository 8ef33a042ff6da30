namespace MellaLio.Mobile;

/// <summary>
/// The shell for a device that is not registered: no tabs, rooted at the country list.
/// </summary>
public partial class UnauthenticatedAppShell : Shell
{
    public UnauthenticatedAppShell()
    {
        InitializeComponent();
    }
}
