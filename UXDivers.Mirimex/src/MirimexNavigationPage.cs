using Microsoft.Maui.Handlers;

namespace UXDivers.Mirimex;

/// <summary>
/// Navigation bar settings that a page declares for itself. The colours are applied through MAUI's
/// own bar colours: the Shell's colours for the page, and the NavigationPage's bar while the page
/// is shown in one.
/// </summary>
public class MirimexNavigationPage : NavigationPage
{
    public enum BarType
    {
        Bar,
        Light,
        Transparent
    }

    public static readonly BindableProperty BarTypeProperty = BindableProperty.CreateAttached("BarType", typeof(BarType), typeof(MirimexNavigationPage), BarType.Bar,
        propertyChanged: (b, o, n) => Apply(b as Page));

    public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.CreateAttached("BarBackgroundColor", typeof(Color), typeof(MirimexNavigationPage), null,
        propertyChanged: (b, o, n) => Apply(b as Page));

    public static readonly BindableProperty BarTextColorProperty = BindableProperty.CreateAttached("BarTextColor", typeof(Color), typeof(MirimexNavigationPage), null,
        propertyChanged: (b, o, n) => Apply(b as Page));

    public static BarType GetBarType(BindableObject view) => (BarType)view.GetValue(BarTypeProperty);

    public static void SetBarType(BindableObject view, BarType value) => view.SetValue(BarTypeProperty, value);

    public static Color GetBarBackgroundColor(BindableObject view) => (Color)view.GetValue(BarBackgroundColorProperty);

    public static void SetBarBackgroundColor(BindableObject view, Color value) => view.SetValue(BarBackgroundColorProperty, value);

    public static Color GetBarTextColor(BindableObject view) => (Color)view.GetValue(BarTextColorProperty);

    public static void SetBarTextColor(BindableObject view, Color value) => view.SetValue(BarTextColorProperty, value);

    /// <summary>
    /// A Transparent bar takes no colour of its own and casts no shadow over the page.
    /// </summary>
    internal static void Apply(Page page)
    {
        if (page == null)
            return;

        var transparent = GetBarType(page) == BarType.Transparent;
        var background = transparent ? Colors.Transparent : GetBarBackgroundColor(page);
        var text = GetBarTextColor(page);

        if (background != null)
            Shell.SetBackgroundColor(page, background);
        if (text != null)
        {
            Shell.SetTitleColor(page, text);
            Shell.SetForegroundColor(page, text);
        }
        if (page.IsSet(BarTypeProperty))
            Shell.SetNavBarHasShadow(page, !transparent);

        if (page.Parent is NavigationPage navigationPage && navigationPage.CurrentPage == page)
        {
            navigationPage.BarBackgroundColor = background;
            navigationPage.BarTextColor = text;
        }
    }
}

/// <summary>
/// The NavigationPage handler that the app registers: MAUI's navigation handler, which also gives
/// the bar the colours of the page on top as pages are pushed and popped.
/// </summary>
public class MirimexNavigationPageHandler : NavigationViewHandler
{
    public static readonly IPropertyMapper<IStackNavigationView, MirimexNavigationPageHandler> MirimexMapper =
        new PropertyMapper<IStackNavigationView, MirimexNavigationPageHandler>(Mapper);

    public static readonly CommandMapper<IStackNavigationView, MirimexNavigationPageHandler> MirimexCommandMapper =
        new CommandMapper<IStackNavigationView, MirimexNavigationPageHandler>(CommandMapper)
        {
            [nameof(IStackNavigation.RequestNavigation)] = MapRequestNavigation
        };

    public MirimexNavigationPageHandler() : base(MirimexMapper, MirimexCommandMapper)
    {
    }

    static void MapRequestNavigation(MirimexNavigationPageHandler handler, IStackNavigationView view, object args)
    {
        NavigationViewHandler.CommandMapper.GetCommand(nameof(IStackNavigation.RequestNavigation))?.Invoke(handler, view, args);
        if (view is NavigationPage navigationPage)
            MirimexNavigationPage.Apply(navigationPage.CurrentPage);
    }
}
