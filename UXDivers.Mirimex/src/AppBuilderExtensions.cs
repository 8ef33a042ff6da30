using Microsoft.Extensions.DependencyInjection.Extensions;
using UXDivers.Mirimex.Licensing;

[assembly: XmlnsDefinition("http://uxdivers.com/mirimex", "UXDivers.Mirimex")]
[assembly: XmlnsDefinition("http://uxdivers.com/mirimex", "UXDivers.Mirimex.Animations")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("MellaLio.Mobile.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("KitExample")]

namespace UXDivers.Mirimex;

public static class AppBuilderExtensions
{
    /// <summary>
    /// Registers what the kit needs from the app's container: the alert service that shows the
    /// licence notice.
    /// </summary>
    public static MauiAppBuilder UseMirimex(this MauiAppBuilder builder)
    {
        builder.Services.TryAddSingleton<IAlertService, AlertService>();
        return builder;
    }
}
