// Stand-in for CommunityToolkit.Maui (no registry here serves it): the builder and service
// extensions, IPopupService and ToBlackOrWhite that the app calls.
using CommunityToolkit.Maui.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;

[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder)
        {
            builder.Services.AddSingleton<IPopupService, PopupService>();
            return builder;
        }
    }

    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the page and its model as transient and the Shell route to the page, so that
        /// Shell builds the page, and through its constructor the model, from the app's container.
        /// </summary>
        public static IServiceCollection AddTransientWithShellRoute<TPage, TViewModel>(this IServiceCollection services, string route)
            where TPage : NavigableElement where TViewModel : class
        {
            services.AddTransient<TPage>();
            services.AddTransient<TViewModel>();
            Routing.RegisterRoute(route, typeof(TPage));
            return services;
        }
    }

    class PopupService : IPopupService
    {
    }
}

namespace CommunityToolkit.Maui.Core
{
    /// <summary>The app only injects it; no member is called.</summary>
    public interface IPopupService
    {
    }
}

namespace CommunityToolkit.Maui.Core.Extensions
{
    public static class ColorConversionExtensions
    {
        /// <summary>White for a light colour, black for a dark one (perceived luminance).</summary>
        public static Color ToBlackOrWhite(this Color color)
        {
            var luminance = 0.299 * color.Red + 0.587 * color.Green + 0.114 * color.Blue;
            return luminance < 0.5 ? Colors.Black : Colors.White;
        }
    }
}

namespace CommunityToolkit.Maui.Extensions
{
    /// <summary>The app imports this namespace and uses nothing from it.</summary>
    static class NamespaceAnchor
    {
    }
}
