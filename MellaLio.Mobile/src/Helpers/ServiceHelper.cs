using Microsoft.Extensions.DependencyInjection;
using Mopups.Pages;

namespace MellaLio.Mobile.Helpers;

/// <summary>
/// Static access to the app's service container, which MauiProgram hands over once the app is
/// built. Pages and page models that are not registered are still created through the container,
/// so their constructor arguments are resolved from it.
/// </summary>
public static class ServiceHelper
{
    public static IServiceProvider Services { get; private set; }

    public static void Initialize(IServiceProvider serviceProvider) => Services = serviceProvider;

    /// <summary>
    /// Returns null when the service is not registered.
    /// </summary>
    public static T GetService<T>() => Services.GetService<T>();

    public static T Resolve<T>() => Services.GetRequiredService<T>();

    public static Page GetPage(Type pageType) => (Page)Create(pageType);

    public static object GetViewModel(Type pageModelType) => Create(pageModelType);

    public static PopupPage GetPopupPage(Type popupPageType) => (PopupPage)Create(popupPageType);

    static object Create(Type type) => ActivatorUtilities.GetServiceOrCreateInstance(Services, type);
}
