using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;

namespace MellaLio.Mobile.Tests;

[Collection("Device")]
public class ViewsTests
{
    /// <summary>
    /// Every page and popup is made as the app makes it (through its window's services, on the main
    /// thread, page model included) and every list template as a list makes it: each loads its XAML,
    /// with the app's resources, controls and converters.
    /// </summary>
    [Fact]
    public async Task EveryPagePopupAndTemplate_LoadsItsXaml()
    {
        using var phone = new Harness();
        var services = Application.Current.Handler.MauiContext.Services;
        var views = typeof(MauiProgram).Assembly.GetTypes()
            .Where(t => !t.IsAbstract && t.IsPublic && (typeof(Page).IsAssignableFrom(t) || typeof(ContentView).IsAssignableFrom(t)));

        var failures = await Application.Current.Dispatcher.DispatchAsync(() => views.Select(view =>
        {
            try
            {
                var made = typeof(Page).IsAssignableFrom(view) ? services.GetService(view) : Activator.CreateInstance(view);
                return made == null ? view.Name + ": not made" : null;
            }
            catch (Exception e)
            {
                return view.Name + ": " + (e.InnerException ?? e).Message;
            }
        }).Where(failure => failure != null).ToList());

        Assert.Empty(failures);
    }
}
