namespace UXDivers.Mirimex.Licensing;

/// <summary>
/// Shows an alert over a page: DisplayAlert returns a handle to it, which ForceHideAlert is given
/// to close it where the platform allows.
/// </summary>
internal interface IAlertService
{
    object DisplayAlert(Page page, string title, string message, string cancel);

    void ForceHideAlert(object alert);
}

/// <summary>
/// Shows the alert through MAUI's own page alert, which the platform draws (a native dialog on a
/// phone). The handle is the alert's pending answer. MAUI gives no call that closes an open alert,
/// so ForceHideAlert leaves it to its button; the next alert shows over it.
/// </summary>
internal class AlertService : IAlertService
{
    public object DisplayAlert(Page page, string title, string message, string cancel)
    {
        return page.DisplayAlertAsync(title, message, cancel);
    }

    public void ForceHideAlert(object alert)
    {
    }
}

/// <summary>
/// Resolves the kit's services from the running MAUI app's container.
/// </summary>
internal static class ServiceHelper
{
    public static T GetService<T>()
    {
        var services = IPlatformApplication.Current?.Services
            ?? Application.Current?.Handler?.MauiContext?.Services
            ?? Application.Current?.Windows.FirstOrDefault()?.Handler?.MauiContext?.Services;
        return services == null ? default : (T)services.GetService(typeof(T));
    }
}
